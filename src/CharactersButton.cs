using Godot;

/// <summary>
/// Item IDs 0, 1 and 2 are what PlayerSpawn matches when a character is picked.
/// </summary>
public class CharactersButton : OptionButton
{
	// Called when the node enters the scene tree for the first time.
	public override void _Ready()
	{
		
		AddItem("Squirrel", 0);
		AddItem("Bird", 1);
		AddItem("Fox", 2);
		
	}
}
