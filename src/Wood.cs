/*
 * A wood material. A "Fire" hit removes double damage, and a "Flood" hit removes half, using
 * integer division (3 becomes 1). Destroy queues deletion at HP zero or below, and IsWood marks it
 * for pickup.
 */
using Godot;


public class Wood : EnviromentMaterial
{


	public override void _Ready()
	{
		Weakness = "Fire";
		Strength = "Flood";
	}



	public override bool CheckForweakness(string weakness, int damage)
	{
		if (weakness == "Fire")
		{
			HP -= damage * 2;
			GD.Print("weak");
			GD.Print(weakness);
			return true;
		}
		else return false;
	}

	public override bool CheckForInmunity(string Strength, int damage)
	{
		if (Strength == "Flood")
		{
			HP -= damage / 2;
			GD.Print("strong");
			GD.Print(Strength);
			return true;
		}
		else return false;
	}

	public void IsWood()
	{
	}

	public override void Destroy()

	{
		if (HP <= 0)
		{ QueueFree(); }
	}



}
