/*
 * Environment piece that takes doubled damage from "Flood" and halved damage from "Earthquake",
 * while a separate DirtHP counter, raised by AddHP, decides when Destroy removes it.
 */
using Godot;

public class CaveEntrance : EnviromentMaterial
{
    
    public int DirtHP = 0;
 
    public override void _Ready()
    {
        Weakness = "Flood";
        Strength = "Earthquake";
    }

    public override bool CheckForweakness(string weakness, int damage)
    {
        if (weakness == "Flood")
        {
           
            HP = HP - damage*2;
            GD.Print("weak");
            GD.Print(weakness);
            return true;
        }

        return false;
    }

    public override bool CheckForInmunity(string Strength, int damage)
    {
        if (Strength == "Earthquake")
        {
            // Integer division rounds down, so 5 damage removes 2 HP and 1 damage removes none.
            HP = HP - damage/2;
            GD.Print("strong");
            GD.Print(Strength);
            return true;
        }
        return false;
    }

    public void IsDirt()
    {
        
    }

    public override void Destroy()
    {
        // Removal here depends on DirtHP alone, and HP plays no part in it.
        if (DirtHP <= 0)
        {
            QueueFree();
        }
    }

    public void AddHP(int MaterialAmnt)
    {
        DirtHP += MaterialAmnt;
    }
   
    
   
}
