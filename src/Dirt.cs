/*
 * A dirt material. A "Flood" hit removes double damage, and an "Earthquake" hit removes half,
 * using integer division (5 becomes 2). Destroy queues the node for deletion once HP is at or
 * below zero, and IsDirt is an empty marker the pickup areas look for.
 */
using Godot;



public class Dirt : EnviromentMaterial
{

	public override void _Ready()
	{
		Weakness = "Flood";
		Strength = "Earthquake";
	}



	public override bool CheckForweakness(string weakness, int damage)
	{
		if (weakness == "Flood")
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
		if (Strength == "Earthquake")
		{
			HP -= damage / 2;
			GD.Print("strong");
			GD.Print(Strength);
			return true;
		}
		else return false;
	}

	public void IsDirt()
	{
	}

	public override void Destroy()

	{
		if (HP <= 0)
		{ QueueFree(); }
	}



}
