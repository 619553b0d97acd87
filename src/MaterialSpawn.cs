/*
 * On each timer timeout, spawns one random rock, wood or dirt scene as a child at y = 100 and a
 * random x across the visible viewport width.
 */
using Godot;
using System;

public class MaterialSpawn : Node2D
{
	private Node MatInst;

	private static PackedScene Wood = ResourceLoader.Load("res://FenreRio/Materials/Wood.tscn") as PackedScene;
	private static PackedScene Dirt = ResourceLoader.Load("res://FenreRio/Materials/Dirt.tscn") as PackedScene;
	private static PackedScene Rock = ResourceLoader.Load("res://FenreRio/Materials/Rocks.tscn") as PackedScene;


	private Random rnd = new Random();
	/// <summary>
	/// The static scenes load before instance fields are initialised, so this array sees their
	/// loaded values.
	/// </summary>
	private PackedScene[] MaterialTypes = new PackedScene[] {Rock, Wood, Dirt};
	
	

		// Called when the node enters the scene tree for the first time.
		public override void _Ready()
	{
		
	}

	private void _on_Material_Spawn_timeout()
	{
		// Next's upper bound is exclusive, so with three entries the index is 0, 1 or 2. A
		// 1024-pixel-wide view gives x from 0 to 1023.
		int rndindex = rnd.Next(0,MaterialTypes.Length);
		int randomX = rnd.Next(0, (int)GetViewport().GetVisibleRect().Size.x);
		
		EnviromentMaterial internalInstance = MaterialTypes[rndindex].Instance() as EnviromentMaterial;
		AddChild(internalInstance);
		internalInstance.SetPosition(new Vector2(randomX, 100));
	}
}
