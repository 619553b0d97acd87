/*
 * Player character that counts collected materials by name, flips its sprite each frame to face
 * its direction, and moves from input during physics steps. Each step rebuilds velocity from zero.
 * When canClimb is set, up and down input replaces falling. The result is scaled by speed and
 * passed to MoveAndSlide with an up-normal, so that IsOnFloor can gate jumps.
 */
using Godot;
using GarraDor;

public class squirrel : Player
{
    [Export] public int WoodAmnt = 0;
    [Export] public int RockAmnt = 0;
    [Export] public int DirtAmnt = 0;

    public bool canClimb = false;
   
    public void SetMaterial(string Material)
    {
        // Names are matched exactly, and any other string changes no count.
        if (Material == "Wood")
        {
            WoodAmnt++;
            GD.Print("wood");
            GD.Print(WoodAmnt);
        }

        if (Material == "Rocks")
        {
            GD.Print("Rocks");
            RockAmnt++;
            GD.Print(RockAmnt);
        }

        if (Material == "Dirt")
        {
            GD.Print("Dirts");
            DirtAmnt++;
            GD.Print(DirtAmnt);
        }
    }
    public override void _Ready()
    {
        base._Ready();
        jumpForce = new Vector2(0, -30);
        affectedByGravity = true;
        canFly = false;
        canJump = true;
    }
    
    public override void _Process(float delta)
    {
        base._Process(delta);
        if (Direction == true)
        {
            Sprite DirSprite = (Sprite) GetNode("Sprite");
            DirSprite.FlipH = false;
        }
        
        if(Direction == false)
        {
                  
            Sprite DirSprite = (Sprite) GetNode("Sprite");
            DirSprite.FlipH = true;
        }
   
    }

    public override void _PhysicsProcess(float delta)
    {
        velocity = new Vector2();
        if (canClimb == true)
        {
            
            velocity.y = 0;
        }
        if(canClimb == false)

        {
            GD.Print("falling"); 
            velocity.y += gravity;
        }

        if (Input.IsActionPressed("ui_right"))
            {
                Direction = false;

                velocity.x += 1;
            }

        if (Input.IsActionPressed("ui_left"))
        {
           
            Direction = true;

            velocity.x -= 1;
        }

        if (Input.IsActionPressed("ui_up") && canClimb == true)
        {
                velocity.y -= 2;
        }
        
        if(Input.IsActionPressed("jump") && canJump == true && IsOnFloor() == true)
        {
           
            // A jump replaces the whole velocity and drops horizontal input for that step, giving
            // (0, -30) before the speed scaling below.
            velocity = jumpForce;
        }

        
        if(Input.IsActionPressed("ui_down") && canClimb == true)
        {
            velocity.y += 1;
        }
        
        
            velocity *= speed;
    
        if (affectedByGravity == true)
        {
            // When gravity applies, an extra MoveAndSlide call with a velocity of (0, gravity *
            // delta) runs before the main velocity call below.
            MoveAndSlide((new Vector2(0, 1) * gravity) * delta, new Vector2(0, -1));
        }
 
        MoveAndSlide(velocity, new Vector2(0, -1));
    }
}
