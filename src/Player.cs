/*
 * Base class for the controllable animals. Each physics frame, _PhysicsProcess rebuilds velocity
 * from gravity and arrow input, scales it by speed and moves with MoveAndSlide, using up as the
 * floor normal. The shelter and disaster signal handlers set flags that _Process turns into death.
 * bird and fox set canJump, jumpForce and affectedByGravity in their own _Ready.
 */
using Godot;
using System;

public class Player : KinematicBody2D
{
	[Export]
	public int speed = 200;
	public Vector2 velocity = new Vector2();
	public bool canFly;
	public bool canJump;
	public bool isOverlappingDisaster ;
	public bool isSheltered;
	public bool isAlive;
	public bool Direction = true;
	public bool affectedByGravity;
	public float gravity = 1;
	public Vector2 jumpForce;

	// Called when the node enters the scene tree for the first time.
	public override void _Ready()
	{
		isOverlappingDisaster = false;
		isSheltered = false;
		isAlive = true;
	}

	public override void _PhysicsProcess(float delta)
	{
		// Velocity is rebuilt every frame. With gravity 1 and speed 200, a body with no input
		// moves down at 200 per second.
		velocity = new Vector2();
		velocity.y += gravity;
		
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

		if (Input.IsActionPressed("ui_up") && canJump && IsOnFloor())
		{
			// A jump replaces the whole vector, dropping both horizontal input and gravity for
			// that frame.
			velocity = this.jumpForce;
		}

		velocity *= speed;


		if (affectedByGravity)
		{
			MoveAndSlide(new Vector2(0, 1) * gravity * delta, new Vector2(0, -1));
		}


		velocity = MoveAndSlide(velocity, new Vector2(0, -1));
	}

	public override void _Process(float delta)
	{
		// Death latches here: after _Ready, nothing shown sets isAlive back to true.
		if (isOverlappingDisaster && !isSheltered)
		{

			isAlive = false;

		}

		if (isAlive)
		{

			GD.Print("Player is sheltered: " + isSheltered);

		}

		if(!isAlive)
		{
			Hide();
			
			GD.Print("Player dead");
		}
	}

	public void _OnShelterBodyEntered(Godot.Object body)
	{
		isSheltered = true;
	}

	public void _OnShelterBodyExited(Godot.Object body)
	{
		isSheltered = false;
	}

	public void _OnFireBodyEntered(Godot.Object body)
	{
		// Entering unsheltered kills at once. If sheltered, _Process kills as soon as the shelter
		// is left while still overlapping.
		isOverlappingDisaster = true;

		if (!isSheltered)
		{
			isAlive = false;
		}
	}

	public void _OnFireBodyExited(Godot.Object body)
	{
		isOverlappingDisaster = false;
	}

	public void _OnFloodBodyEntered(Godot.Object body)
	{
		isOverlappingDisaster = true;

		if (!isSheltered)
		{
			isAlive = false;
		}
	}
	
	public void _OnFloodBodyExited(Godot.Object body)
	{
		isOverlappingDisaster = false;
	}
	
	public void _OnTornadoBodyEntered(Godot.Object body)
	{
		isOverlappingDisaster = true;

		if (!isSheltered)
		{
			isAlive = false;
		}

	}
	public void _OnTornadoBodyExited(Godot.Object body)
	{
		isOverlappingDisaster = false;

	}

}
