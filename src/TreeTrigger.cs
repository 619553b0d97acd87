using Godot;


public class TreeTrigger : Node2D
{
	// Called when the node enters the scene tree for the first time.
	public override void _Ready()
	{

	}

	/// <summary>
	/// Empty on purpose: SquirrelPickUp detects trees by checking for a method with this name.
	/// </summary>
	public void IsTree()
	{

	}
}
