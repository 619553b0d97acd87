/*
 * Lets a bird pick up materials. A body with a Destroy method that enters the area becomes the
 * pickup candidate. While Action is held, each frame casts the parent to bird and calls
 * AddMaterial, which credits one unit by the body's marker method and frees the body. Leaving the
 * area clears the flag only for the remembered body.
 */
using Godot;
using System;

public class BirdPickUp : Area2D
{
	private bool CanPickUp = false;
	private bird PlayerBird = null;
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
				PlayerBird.SetMaterial("Wood");
				CanPickUp = false;
				// Free deletes the body immediately, so CanPickUp is cleared first; otherwise a
				// later frame would reach the freed object.
				CurrentlyCollidingWith.Free();
			}
			else if (CurrentlyCollidingWith.HasMethod("IsRocks"))
			{

				PlayerBird.SetMaterial("Rocks");
				CanPickUp = false;
				CurrentlyCollidingWith.Free();
			}
			else if (CurrentlyCollidingWith.HasMethod("IsDirt"))
			{

				PlayerBird.SetMaterial("Dirt");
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
			PlayerBird = GetParent() as bird;
			AddMaterial();
		}

	}



}
