/*
 * A flying player that replaces Player movement with four-way input scaled by speed. While it is
 * off the floor, timeInAir grows by delta. Past maxTimeInAir, flight is disabled and a constant
 * downward slide starts; touching the floor resets both. SetMaterial keeps per-type counters fed
 * by the pickup area.
 */
using Godot;



public class bird : Player
{
	//this is the time the chractere can stay in the air;
	[Export]
	public float timeInAir = 0;
	[Export]
	public float maxTimeInAir = 3;

	[Export]
	private int WoodAmnt = 0;
	[Export]
	private int RockAmnt = 0;
	[Export]
	private int DirtAmnt = 0;

	public void SetMaterial(string Material)
	{
		if (Material == "Wood")
		{
			WoodAmnt = WoodAmnt + 1;
			GD.Print("wood");
			GD.Print(WoodAmnt);
		}
		if (Material == "Rocks")
		{
			GD.Print("Rocks");
			RockAmnt = RockAmnt + 1;
			GD.Print(RockAmnt);

		}
		if (Material == "Dirt")
		{
			GD.Print("Dirts");
			DirtAmnt = DirtAmnt + 1;
			GD.Print(DirtAmnt);

		}


	}

	public override void _Ready()
	{
		base._Ready();
		jumpForce = new Vector2(0, 0);
		affectedByGravity = false;
		canFly = true;
		canJump = false;

	}

	public override void _PhysicsProcess(float delta)
	{
		
		// Looked up every frame; the child must be named AnimatedSprite, or the cast fails.
		AnimatedSprite anim = (AnimatedSprite)GetNode("AnimatedSprite");

		velocity = new Vector2();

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

		if (Input.IsActionPressed("ui_up") && canFly)
		{
			
			velocity.y -= 1;
			anim.Animation = "flying";
			
		}

		if (Input.IsActionPressed("ui_down"))
		{
			
			velocity.y += 1;

		}

		velocity *= speed;

		if (affectedByGravity)
		{
			// This fall is a fixed 50 per second, independent of Player.gravity and speed.
			MoveAndSlide(new Vector2(0, 1) * 50, new Vector2(0, -1));
		}

		MoveAndSlide(velocity, new Vector2(0, -1));

		// Checked after moving, so with maxTimeInAir 3, flight stops on the first frame where
		// timeInAir exceeds 3 seconds.
		if (timeInAir > maxTimeInAir)
		{
			affectedByGravity = true;
			canFly = false;
			
		}
		if (!IsOnFloor())
		{
            timeInAir = timeInAir + delta;
			anim.Animation = "flying";
		}

		// Landing resets the flight budget, so a bird that touches ground can fly for another full
		// maxTimeInAir.
		if (IsOnFloor())
		{
			anim.Animation = "default";
			affectedByGravity = false;
			canFly = true;
			timeInAir = 0;
		}

	}

	public override void _Process(float delta)
	{
		base._Process(delta);
		
		if (Direction)
		{

			AnimatedSprite sprite = (AnimatedSprite)GetNode("AnimatedSprite");
			sprite.FlipH = false;
			
		}
		if (!Direction)
		{

			AnimatedSprite sprite = (AnimatedSprite)GetNode("AnimatedSprite");
			sprite.FlipH = true;

		}
	}

	
}
