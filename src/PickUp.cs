/*
 * Fox version of the pickup area. A body with Destroy that enters becomes the candidate. Holding
 * Action casts the parent to fox and calls AddMaterial, which credits Wood, Rocks or Dirt by
 * marker method and frees the body. Two more handlers set or clear the fox's CanEnter flag when an
 * area with IsCave enters or leaves.
 */
using Godot;
using System;

public class PickUp : Area2D
{
	private bool CanPickUp = false;
	private fox PlayerFox = null;
	private CaveEntrance CX = null;
	private Godot.Object CurrentlyCollidingWith;
	

	// Called when the node enters the scene tree for the first time.
	public override void _Ready()
	{

	}

	public void _on_Area2D_body_entered(Godot.Object Collidingbody)
	{
		// Only bodies with Destroy can be picked up.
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
				PlayerFox.SetMaterial("Wood");
				CanPickUp = false;
				// CanPickUp is cleared before Free so no later frame reaches the deleted body.
				CurrentlyCollidingWith.Free();
			}
			else if (CurrentlyCollidingWith.HasMethod("IsRocks"))
			{

				PlayerFox.SetMaterial("Rocks");
				CanPickUp = false;
				CurrentlyCollidingWith.Free();
			}
			else if (CurrentlyCollidingWith.HasMethod("IsDirt"))
			{

				PlayerFox.SetMaterial("Dirt");
				CanPickUp = false;
				CurrentlyCollidingWith.Free();
			}
			else { 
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
			PlayerFox = GetParent() as fox;
			AddMaterial();
		}

	}
	/// <summary>
	/// A non-cave area also clears CanPickUp, so overlapping some other area cancels a pending
	/// pickup.
	/// </summary>
	public void _CaveEntrance(Godot.Object Colliding_Area)
	{
		if (Colliding_Area.HasMethod("IsCave"))
		{
			GD.Print("cave Collision");
			PlayerFox = GetParent() as fox;

			GD.Print("can Enter");
			PlayerFox.CanEnter = true;
			
		}
		else CanPickUp = false;


	}
	/// <summary>
	/// Clears CanEnter so that goInCave stops moving the fox once it leaves the cave area.
	/// </summary>
	public void _FarFromCave(Godot.Object Colliding_Area)
	{
		if (Colliding_Area.HasMethod("IsCave"))
		{
			PlayerFox = GetParent() as fox;
			GD.Print("FarFromCave");
			PlayerFox.CanEnter = false;
		}
		else CanPickUp = false;
	}
}
