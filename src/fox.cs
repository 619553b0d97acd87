/*
 * A ground player that can drop into caves. It repeats Player movement but chooses the run or
 * default animation, jumps on the "jump" action, and flips its sprite by Direction. Each frame on
 * the floor, goInCave moves it down into or up out of a tunnel while CanEnter, set by the pickup
 * area's cave handlers, allows it. SetMaterial counts picked-up materials per type.
 */
using Godot;

public class fox : Player
{
	[Export]
	public int WoodAmnt = 0;
	[Export]
	public int RockAmnt = 0;
	[Export]
	public int DirtAmnt = 0;

	public bool CanEnter = false;
	public bool InCave = false;

	public void SetMaterial(string Material)
	{
		if(Material == "Wood")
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

	public override void _PhysicsProcess(float delta)
	{

		velocity = new Vector2();
		velocity.y += gravity;
	

	// The else-if chain means right wins when both keys are held.
	if (Input.IsActionPressed("ui_right"))
		{
			AnimatedSprite anim = (AnimatedSprite)GetNode("AnimatedSprite");
			anim.Animation = "run";

			Direction = false;
			velocity.x += 1;
		}

		else if (Input.IsActionPressed("ui_left"))
		{
			AnimatedSprite anim = (AnimatedSprite)GetNode("AnimatedSprite");
			anim.Animation = "run";

			Direction = true;
			velocity.x -= 1;
		}

		else {
			AnimatedSprite anim = (AnimatedSprite)GetNode("AnimatedSprite");
			anim.Animation = "default";


	}


		if (Input.IsActionPressed("jump") && canJump && IsOnFloor())
		{
			
			velocity = this.jumpForce;
		}

		velocity *= speed;


		if (affectedByGravity)
		{
			MoveAndSlide(new Vector2(0, 1) * gravity * delta, new Vector2(0, -1));
		}


		velocity = MoveAndSlide(velocity, new Vector2(0, -1));



	}

	public override void _Ready()
	{
		base._Ready();

		// Multiplied by speed later, so with speed 200 a jump becomes (0, -3000).
		jumpForce = new Vector2(0, -15);
		affectedByGravity = false;
		canFly = false;
		canJump = true;
	}

	public override void _Process(float delta)
	{
		base._Process(delta);

		if (Direction)
		{

			AnimatedSprite sprite = (AnimatedSprite)GetNode("AnimatedSprite");
			sprite.FlipH = false;

		}
		if(!Direction)
		{

			AnimatedSprite sprite = (AnimatedSprite)GetNode("AnimatedSprite");
			sprite.FlipH = true;
			
		}
		// Cave travel is only checked while standing on the floor.
		if (IsOnFloor())
		{ goInCave();}
		
	}

	public void goInCave()
	{
		// Both checks run in one call. Entering sets InCave, so holding down and up together moves
		// in and straight back out in the same frame.
		if (CanEnter && !InCave && Input.IsActionPressed("ui_down"))
		{
			GD.Print("going into tunnel");
			Vector2 newPosition = new Vector2();
			newPosition.x = GlobalPosition.x;
			// Entering moves down 100 and leaving moves up 200, so a round trip ends 100 above the
			// start.
			newPosition.y = GlobalPosition.y + 100;
			SetGlobalPosition(newPosition);
			InCave = true;
		}

		if (CanEnter && InCave && Input.IsActionPressed("ui_up"))
		{
			GD.Print("going out of tunnel");
			Vector2 newPosition = new Vector2();
			newPosition.x = GlobalPosition.x;
			newPosition.y = GlobalPosition.y - 200;
			SetGlobalPosition(newPosition);
			InCave = false;
		}

	}

}
