/*
 * Squirrel version of the pickup area. A Destroy-bearing body that enters becomes the candidate,
 * and holding Action credits it to the parent squirrel by marker method and frees it. Tree
 * handlers switch the squirrel between climbing (no jump, no gravity) and normal movement.
 */
using Godot;
using System;

public class SquirrelPickUp : Area2D
{
	private bool CanPickUp = false;
	private squirrel SquirrelPlayer = null;
	private Godot.Object CurrentlyCollidingWith;
	

	// Called when the node enters the scene tree for the first time.
	public override void _Ready()
	{

	}

	public void _on_Area2D_body_entered(Godot.Object Collidingbody)
	{
		if (Collidingbody.HasMethod("Destroy"))
		{
			CanPickUp = true;
			CurrentlyCollidingWith = Collidingbody;
		}

	}

	public void AddMaterial()
	{
		if (CanPickUp)
		{

			if (CurrentlyCollidingWith.HasMethod("IsWood"))
			{
				SquirrelPlayer.SetMaterial("Wood");
				CanPickUp = false;
				// CanPickUp is cleared before Free so later frames skip the deleted body.
				CurrentlyCollidingWith.Free();
			}
			else if (CurrentlyCollidingWith.HasMethod("IsRocks"))
			{

				SquirrelPlayer.SetMaterial("Rocks");
				CanPickUp = false;
				CurrentlyCollidingWith.Free();
			}
			else if (CurrentlyCollidingWith.HasMethod("IsDirt"))
			{

				SquirrelPlayer.SetMaterial("Dirt");
				CanPickUp = false;
				CurrentlyCollidingWith.Free();
			}
			else
			{
				CanPickUp = false;

			}
		}
	}

	public void _on_Area2D_body_exited(Godot.Object Collidingbody)
	{
		if (Collidingbody == CurrentlyCollidingWith)
			CanPickUp = false;
	}

	public override void _Process(float delta)
	{
		if (Input.IsActionPressed("Action"))
		{
			SquirrelPlayer = GetParent() as squirrel;
			AddMaterial();
		}

	}

	/// <summary>
	/// Only areas with IsTree turn on climbing; any other area just cancels a pending pickup.
	/// </summary>
	public void _treeClimbing(Godot.Object Colliding_Area)
	{
		if (Colliding_Area.HasMethod("IsTree"))
		{
			SquirrelPlayer = GetParent() as squirrel;
			SquirrelPlayer.canJump = false;
			SquirrelPlayer.canClimb = true;
			SquirrelPlayer.affectedByGravity = false;
			GD.Print("can Climb");

		}
		else CanPickUp = false;



	}
	/// <summary>
	/// Runs for any area it is connected to, with no tree check, restoring jump and gravity and
	/// turning climbing off.
	/// </summary>
	public void _UnableToClimb(Godot.Object Colliding_Area)
	{
		GD.Print("can not climb");
		SquirrelPlayer = GetParent() as squirrel;
		SquirrelPlayer.canJump = true;
		SquirrelPlayer.canClimb = false;
		SquirrelPlayer.affectedByGravity = true;
	}
}
