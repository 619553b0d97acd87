using Godot;

public class StartMenu : Godot.Control
{
	// Called when the node enters the scene tree for the first time.
	public override void _Ready()
	{

	}

	/// <summary>
	/// Only hides the menu; the node stays in the tree.
	/// </summary>
	private void _on_PlayButton_pressed()
	{
		Hide();
	}
}
