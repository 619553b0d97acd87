/*
 * Damageable scene object that sorts each hit as weak (double), strong (half) or neutral (full) by
 * comparing its type with the exported Weakness and Strength, then subtracts from HP. Each frame,
 * _Process applies 5 "Fire" damage while the FireDamage action is held and then calls Destroy,
 * which frees the node once HP is zero or below. Subclasses can override the checks and Destroy.
 */
using Godot;
using GarraDor;

public class EnviromentMaterial : Node2D
{
        [Export]protected int HP = 200;
        [Export]protected string Weakness = "";
        [Export]protected string Strength = "";

        public virtual void RecieveDamage(string DMGType, int DamageAmnt)
        {
                // The && short-circuits, so a true weakness check skips the strength check and one
                // hit applies only one modifier.
                if (CheckForweakness(DMGType, DamageAmnt) == false && CheckForInmunity(DMGType, DamageAmnt) == false)
                {
                        GD.Print("neutral");
                        RecieveNormalDamage(DamageAmnt);
                }
        }
       
       public virtual bool CheckForweakness(string weakness, int damage)
       {
               if (weakness == Weakness)
               {
                       HP = HP - damage*2;
                       GD.Print("weak");

                       GD.Print(weakness);
                       return true;
               }

              
                       return false;
       }

        public virtual bool CheckForInmunity(string Strength, int damage)
        {
                if (Strength == this.Strength)
                {
                       
                        // Integer division rounds down, so 5 damage removes 2 HP and 1 damage
                        // removes none.
                        HP = HP - damage / 2;
                        GD.Print("strong");
                        GD.Print(Strength);
                        return true;
                }
                
                return false;
        }

        public virtual void RecieveNormalDamage(int Damage)
        {
                HP = HP - Damage;
        }

        public virtual void Destroy()
        {
                if (HP <= 0)
                {
                        QueueFree();
                }
        }
       
        
        
        public override void _Ready()
        {
        }


        public override void _Process(float delta)
        {
                if (Input.IsActionPressed("FireDamage"))
                {
                      RecieveDamage("Fire",5);
                      GD.Print(HP);
                }

                // This runs every frame, so a node whose HP dropped this frame is queued for
                // freeing in the same frame.
                Destroy();

        }

        public int GetHP()
        {
                return HP;
        }
        public void SetHp(int input)
        {
                HP = input;
        }
}
