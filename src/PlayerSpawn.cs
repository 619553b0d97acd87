using Godot;



/// <summary>
/// Spawns the character chosen in CharactersButton; IDs 0, 1 and 2 are squirrel, bird and fox.
/// </summary>
public class PlayerSpawn : Node2D
{
	/*
	 * This is used to spawn (Instance) the Character onto the map.
	 * The Button "CharactersButON" calls function _on_CharactersButton_item_selected()
	 * so I can check which characters is currently selected and change _currentCharacterInstance with the new selected character.
	 */
	
	private PackedScene Fox = GD.Load("res://characters/fox.tscn")as PackedScene;
	private PackedScene Bird = GD.Load("res://characters/bird.tscn") as PackedScene;
	private PackedScene Squirrel = GD.Load("res://characters/squirrel.tscn") as PackedScene;
	private Node charInst;

	// Called when the node enters the scene tree for the first time.
	public override void _Ready()
	{
		// Starts as the squirrel, matching item 0.
		charInst = Squirrel.Instance();
		AddChild(charInst);
	}

	private void _on_CharactersButton_item_selected(int id)
	{
		if (id == 0)
		{
			// Each branch frees the previous instance before making the new one.
			RemoveChild(charInst);
			charInst.Free();
			charInst = Squirrel.Instance();
			AddChild(charInst);



		}
		if (id == 1)
		{
			RemoveChild(charInst);
			charInst.Free();
			charInst = Bird.Instance();
			AddChild(charInst);
		}
		if (id == 2)
		{
			RemoveChild(charInst);
			charInst.Free();
			charInst = Fox.Instance();
			AddChild(charInst);

		}
		
	}


}
