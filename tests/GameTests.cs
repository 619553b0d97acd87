/*
 * Drives the main scene through Host the way commands on standard input would, with press, call
 * and step, and checks what the game's scripts do to positions, counts, hit points and the tree.
 * Each test builds a fresh tree with NewGame, but Input and ResourceLoader are static and shared,
 * so held actions are released first and the tests run one at a time. Frames count at 60 a second,
 * so 30 frames is half a second.
 */
using System;
using System.Linq;
using Godot;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	/// <summary>The main scene in a tree of its own, with no action held.</summary>
	internal static Host NewGame()
	{
		foreach (string action in new[] { "ui_left", "ui_right", "ui_up", "ui_down", "jump", "Action", "FireDamage" })
			Input.ActionRelease(action);
		return new Host(Scenes.Main());
	}

	private static Player Choose(Host game, int id)
	{
		game.Run("call PlayerSpawn _on_CharactersButton_item_selected " + id);
		return (Player)game.Main.GetNode("PlayerSpawn").GetChildren().Cast<Node>().Single();
	}

	private static void Hold(Host game, string action, int frames)
	{
		game.Run("press " + action);
		game.Step(frames);
		game.Run("release " + action);
	}

	[Fact]
	public void PlayHidesTheStartMenuAndTheListHoldsTheThreeCharacters()
	{
		Host game = NewGame();
		game.Run("call StartMenu _on_PlayButton_pressed");
		Assert.False(((StartMenu)game.Main.GetNode("StartMenu")).Visible);
		Assert.Equal(new[] { ("Squirrel", 0), ("Bird", 1), ("Fox", 2) }, ((OptionButton)game.Main.GetNode("StartMenu/CharactersButton")).Items);
	}

	[Fact]
	public void ChoosingACharacterReplacesTheOneUnderPlayerSpawn()
	{
		Host game = NewGame();
		Node spawn = game.Main.GetNode("PlayerSpawn");
		Node before = (Node)Assert.Single(spawn.GetChildren().Cast<Node>());
		// Ids run 1, 2, 0 so each kind replaces a different one; each new character lands at the
		// spawn's (100, 500) and the old one is detached.
		foreach ((int id, Type type) in new[] { (1, typeof(bird)), (2, typeof(fox)), (0, typeof(squirrel)) })
		{
			game.Run("call PlayerSpawn _on_CharactersButton_item_selected " + id);
			Node2D now = (Node2D)Assert.Single(spawn.GetChildren().Cast<Node>());
			Assert.IsType(type, now);
			Assert.Equal(new Vector2(100, 500), now.GlobalPosition);
			Assert.Null(before.GetParent());
			before = now;
		}
	}

	[Fact]
	public void RunnersMoveRightOnTheGroundAndLandAfterAJump()
	{
		foreach (int id in new[] { 0, 2 })
		{
			Host game = NewGame();
			Player animal = Choose(game, id);
			// From x 100, half a second of right reaches 200, so both runners move at 200 px a
			// second; y 500 is the Ground floor line.
			Hold(game, "ui_right", 30);
			Assert.Equal(200, animal.GlobalPosition.x, 2);
			Assert.Equal(500, animal.GlobalPosition.y);
			Assert.True(animal.IsOnFloor());

			// One frame of jump lifts the animal off the floor, and 60 more frames bring it back
			// down onto y 500.
			Hold(game, "jump", 1);
			Assert.True(animal.GlobalPosition.y < 500);
			Assert.False(animal.IsOnFloor());
			game.Step(60);
			Assert.Equal(500, animal.GlobalPosition.y);
			Assert.True(animal.IsOnFloor());
		}
	}

	[Fact]
	public void BirdFliesUntilItsTimeRunsOutThenFallsAndCanFlyAgainOnLanding()
	{
		Host game = NewGame();
		bird animal = (bird)Choose(game, 1);
		// Half a second of up lifts the bird from 500 to 400, which is 200 px a second; after 190
		// frames in the air it can no longer fly and sinks.
		Hold(game, "ui_up", 30);
		Assert.Equal(400, animal.GlobalPosition.y, 3);

		game.Step(160);
		Assert.False(animal.canFly);
		float y = animal.GlobalPosition.y;
		game.Step(10);
		Assert.True(animal.GlobalPosition.y > y);

		Hold(game, "ui_down", 60);
		Assert.Equal(500, animal.GlobalPosition.y);
		Assert.True(animal.canFly);
		Assert.Equal(0, animal.timeInAir);
	}

	[Fact]
	public void SquirrelClimbsATreeWithoutGravityUntilItLeaves()
	{
		Host game = NewGame();
		squirrel animal = (squirrel)game.Main.GetNode("PlayerSpawn/squirrel");
		// Calls the climb handler directly, as a signal would; the squirrel rises 200 px in 30
		// frames and then stays at 300, with no gravity.
		game.Run("call PlayerSpawn/squirrel/SquirrelPickUp _treeClimbing Tree");
		Hold(game, "ui_up", 30);
		Assert.Equal(300, animal.GlobalPosition.y, 3);
		game.Step(30);
		Assert.Equal(300, animal.GlobalPosition.y, 3);

		game.Run("call PlayerSpawn/squirrel/SquirrelPickUp _UnableToClimb Tree");
		// Once it can no longer climb, 90 frames of falling bring it back to the ground at 500.
		game.Step(90);
		Assert.Equal(500, animal.GlobalPosition.y);
	}

	[Fact]
	public void FoxGoesIntoTheCaveAndComesOut()
	{
		Host game = NewGame();
		fox animal = (fox)Choose(game, 2);
		game.Step(1);
		game.Run("call PlayerSpawn/fox/PickUp _CaveEntrance Cave");
		// One frame of down takes the fox to the CaveFloor line at 600, and one frame of up brings
		// it out to 400, above the ground at 500.
		Hold(game, "ui_down", 1);
		Assert.Equal(600, animal.GlobalPosition.y);
		game.Step(5);
		Hold(game, "ui_up", 1);
		Assert.Equal(400, animal.GlobalPosition.y);
		Assert.False(animal.InCave);
	}

	[Fact]
	public void EachPickUpCountsTheMaterialItTouchesAndFreesIt()
	{
		foreach ((int id, string area) in new[] { (0, "SquirrelPickUp"), (1, "BirdPickUp"), (2, "PickUp") })
		{
			Host game = NewGame();
			Player animal = Choose(game, id);
			string pickUp = "PlayerSpawn/" + animal.Name + "/" + area;
			Node wood = game.Main.GetNode("Wood"), rocks = game.Main.GetNode("Rocks");

			// Wood is entered and left again before Action, so it stays; Rocks is still touched,
			// so it is counted once and freed.
			game.Run("call " + pickUp + " _on_Area2D_body_entered Wood");
			game.Run("call " + pickUp + " _on_Area2D_body_exited Wood");
			Hold(game, "Action", 1);
			Assert.Same(game.Main, wood.GetParent());

			game.Run("call " + pickUp + " _on_Area2D_body_entered Rocks");
			Hold(game, "Action", 1);
			Assert.Null(rocks.GetParent());
			Assert.Equal(new object[] { 0, 1, 0 }, new[] { "WoodAmnt", "RockAmnt", "DirtAmnt" }.Select(m => Host.Value(animal, m)));
		}
	}

	[Fact]
	public void FireKillsAFoxUnlessItIsSheltered()
	{
		foreach (bool sheltered in new[] { false, true })
		{
			Host game = NewGame();
			fox animal = (fox)Choose(game, 2);
			if (sheltered)
				game.Run("call PlayerSpawn/fox _OnShelterBodyEntered PlayerSpawn/fox");
			// With the shelter entered first, fire leaves the fox visible; without it, the fox is
			// hidden after one frame.
			game.Run("call PlayerSpawn/fox _OnFireBodyEntered PlayerSpawn/fox");
			game.Step(1);
			Assert.Equal(sheltered, animal.Visible);
		}
	}

	[Fact]
	public void FireDamagesEachMaterialByItsKindAndFreesItAtZero()
	{
		Host game = NewGame();
		EnviromentMaterial[] materials = new[] { "Wood", "Rocks", "Dirt" }.Select(n => (EnviromentMaterial)game.Main.GetNode(n)).ToArray();
		// After 19 frames of fire the three stand at 10, 162 and 105; the 20th frame frees Wood
		// and leaves Rocks.
		Hold(game, "FireDamage", 19);
		Assert.Equal(new[] { 10, 162, 105 }, materials.Select(m => m.GetHP()));
		Hold(game, "FireDamage", 1);
		Assert.Null(materials[0].GetParent());
		Assert.Same(game.Main, materials[1].GetParent());
	}

	[Fact]
	public void FloodAndEarthquakeGoByEachMaterialsWeaknessAndStrength()
	{
		Host game = NewGame();
		// A 10 point Earthquake then takes 10 from Wood, 20 from Rocks, and 5 from Dirt and
		// CaveEntrance, by the asserted differences.
		foreach ((string name, int afterFlood, int afterQuake) in new[] { ("Wood", 195, 185), ("Rocks", 190, 170), ("Dirt", 180, 175), ("CaveEntrance", 180, 175) })
		{
			game.Run("call " + name + " RecieveDamage Flood 10");
			Assert.Equal(afterFlood, ((EnviromentMaterial)game.Main.GetNode(name)).GetHP());
			game.Run("call " + name + " RecieveDamage Earthquake 10");
			Assert.Equal(afterQuake, ((EnviromentMaterial)game.Main.GetNode(name)).GetHP());
		}
	}

	[Fact]
	public void CaveEntranceStaysOnlyWhileItHasDirt()
	{
		Host game = NewGame();
		Node entrance = game.Main.GetNode("CaveEntrance");
		game.Run("call CaveEntrance AddHP 1");
		game.Step(1);
		Assert.Same(game.Main, entrance.GetParent());
		game.Run("call CaveEntrance AddHP -1");
		game.Step(1);
		Assert.Null(entrance.GetParent());
	}

	[Fact]
	public void MaterialSpawnDropsAMaterialAtHeight100WithinTheView()
	{
		Host game = NewGame();
		game.Run("call MaterialSpawn _on_Material_Spawn_timeout");
		Node2D spawned = Assert.IsAssignableFrom<EnviromentMaterial>(Assert.Single(game.Main.GetNode("MaterialSpawn").GetChildren().Cast<Node>()));
		Assert.Contains(spawned.GetType(), new[] { typeof(Wood), typeof(Rocks), typeof(Dirt) });
		Assert.Equal(100, spawned.Position.y);
		// 0 to 1024 is the viewport's visible width.
		Assert.InRange(spawned.Position.x, 0, 1024);
	}

	[Fact]
	public void CharacterMovesWithTheArrowsAtOneSpeedOnADiagonalToo()
	{
		// 60 frames of right move the character 10 px; left and up together move it 7.071 px on
		// each axis, which is 10 divided by the square root of 2, so the diagonal is no faster.
		foreach ((string[] keys, float dx, float dy) in new[] { (new[] { "ui_right" }, 10f, 0f), (new[] { "ui_left", "ui_up" }, -7.071f, -7.071f) })
		{
			Host game = NewGame();
			foreach (string key in keys)
				game.Run("press " + key);
			game.Step(60);
			Vector2 moved = ((Node2D)game.Main.GetNode("character")).Position - new Vector2(800, 300);
			Assert.Equal(dx, moved.x, 2);
			Assert.Equal(dy, moved.y, 2);
		}
	}
}
