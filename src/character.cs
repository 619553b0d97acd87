/*
 * A RigidBody2D steered by the arrow keys. Each physics frame it sums the input directions,
 * normalizes them so diagonals are not faster, scales by speed and applies the result with
 * SetAxisVelocity.
 */
using Godot;



public class character : RigidBody2D
{
	[Export]
	
	public int speed = 10;
	private Vector2 velocity = new Vector2();

	// Called when the node enters the scene tree for the first time.
	public override void _Ready()
	{
	}
		

	public override void _PhysicsProcess(float delta)
	{
		velocity = new Vector2();
		
		if (Input.IsActionPressed("ui_right"))
		{
			velocity.x += 1;
		}

		if (Input.IsActionPressed("ui_left"))
		{
			velocity.x -= 1;
		}

		if (Input.IsActionPressed("ui_up"))
		{
			velocity.y -= 1;
		}

		if (Input.IsActionPressed("ui_down"))
		{
			velocity.y += 1;
		}

		// Right plus up gives (1, -1), which normalizes to about (0.71, -0.71) and times 10
		// becomes about (7.1, -7.1).
		velocity = velocity.Normalized() * speed;

		SetAxisVelocity(velocity);
	}
	
}
