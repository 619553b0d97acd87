/*
 * A rock material. An "Earthquake" hit removes double damage, and a "Fire" hit removes half, using
 * integer division (7 becomes 3). Destroy queues the node for deletion at zero or negative HP, and
 * IsRocks marks it for pickup.
 */
using Godot;



public class Rocks : EnviromentMaterial
{

	public override void _Ready()
	{
		Weakness = "Eathquake";
		Strength = "Fire";
	}



	public override bool CheckForweakness(string weakness, int damage)
	{
		if (weakness == "Earthquake")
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
		if (Strength == "Fire")
		{
			HP -= damage / 2;
			GD.Print("strong");
			GD.Print(Strength);
			return true;
		}
		else return false;
	}

	public void IsRocks()
	{
	}

	public override void Destroy()

	{
		if (HP <= 0)
		{ QueueFree(); }
	}



}
