// The start: does the Godot 3 engine's part for the game's scripts. It builds the main scene and the
// character and material scenes in code, the way their .tscn files would, and runs frames from commands
// read on standard input, one a line, until "quit" or the end of input.
using System;
using System.Collections;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using Godot;

/// <summary>The scenes, built in code the way their .tscn files would be.</summary>
public static class Scenes
{
	public static void Register()
	{
		Register("res://characters/squirrel.tscn", () => With(new squirrel(), new Sprite(), new SquirrelPickUp()));
		Register("res://characters/bird.tscn", () => With(new bird(), new AnimatedSprite(), new BirdPickUp()));
		Register("res://characters/fox.tscn", () => With(new fox(), new AnimatedSprite(), new PickUp()));
		Register("res://FenreRio/Materials/Wood.tscn", () => new Wood());
		Register("res://FenreRio/Materials/Rocks.tscn", () => new Rocks());
		Register("res://FenreRio/Materials/Dirt.tscn", () => new Dirt());
	}

	public static Node2D Main()
	{
		// Registered first, so that a Load of these paths from any node below finds its builder.
		Register();
		// The two StaticBody2D nodes give the floor lines at y 500 and 600; positions are local to
		// Main, which stays at the origin, so they are also global.
		return With(new Node2D { Name = "Main" },
			At(new StaticBody2D { Name = "Ground" }, 0, 500),
			At(new StaticBody2D { Name = "CaveFloor" }, 0, 600),
			At(new Wood(), 200, 500),
			At(new Rocks(), 250, 500),
			At(new Dirt(), 350, 500),
			At(new CaveEntrance(), 600, 500),
			At(new TreeTrigger { Name = "Tree" }, 300, 500),
			At(new CaveTrigger { Name = "Cave" }, 600, 500),
			At(new character(), 800, 300),
			new MaterialSpawn(),
			At(new PlayerSpawn(), 100, 500),
			With(new StartMenu(), new Button { Name = "PlayButton" }, new CharactersButton()),
			ConnectionWindow());
	}

	public static ConnectionWindow ConnectionWindow()
	{
		return With(new ConnectionWindow(),
			new TextEdit { Name = "HostAddresses" },
			new LineEdit { Name = "ClientAddress" },
			new LineEdit { Name = "PortField" },
			new Button { Name = "HostButton", Text = "Host" },
			new Button { Name = "JoinButton", Text = "Join" },
			new Label { Name = "StatusLabel" });
	}

	private static void Register(string path, Func<Node> build)
	{
		ResourceLoader.Register(path, new PackedScene(build));
	}

	private static T With<T>(T node, params Node[] children) where T : Node
	{
		foreach (Node child in children)
			node.AddChild(child);
		return node;
	}

	private static T At<T>(T node, float x, float y) where T : Node2D
	{
		node.Position = new Vector2(x, y);
		return node;
	}
}

/// <summary>The engine's part: a scene tree holding the main scene, and the commands that drive it.</summary>
public class Host
{
	private const BindingFlags AnyMember = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
	public readonly SceneTree Tree = new SceneTree();
	public readonly Node Main;
	private readonly bool _paced;

	/// <summary>
	/// Adding main to the root puts it in the tree, which runs _Ready once on each node, children
	/// before parents.
	/// </summary>
	public Host(Node main, bool paced = false)
	{
		Main = main;
		_paced = paced;
		Tree.Root.AddChild(main);
	}

	/// <summary>
	/// When paced, frame n is held until n*1000/60 ms after the start, in whole milliseconds: frame
	/// 3 waits until 50 ms, and a late frame sleeps 0, so later frames catch up.
	/// </summary>
	public void Step(int frames)
	{
		Stopwatch clock = Stopwatch.StartNew();
		for (int frame = 1; frame <= frames; frame++)
		{
			Tree.Frame();
			if (_paced)
				Thread.Sleep(Math.Max(0, (int)(frame * 1000 / 60 - clock.ElapsedMilliseconds)));
		}
	}

	public void Run(string line)
	{
		// An empty line would make words[0] throw, so Program skips blank lines; a missing
		// argument throws IndexOutOfRangeException, which Program prints as an error.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (words[0])
		{
			case "press": Input.ActionPress(words[1]); break;
			case "release": Input.ActionRelease(words[1]); break;
			case "step": Step(words.Length > 1 ? int.Parse(words[1]) : 1); break;
			case "call": Print(Call(Main.GetNode(words[1]), words[2], words.Skip(3).ToArray())); break;
			case "get": Print(Value(Main.GetNode(words[1]), words[2])); break;
			case "tree": PrintTree(Main, ""); break;
			default: Console.WriteLine("Unknown command: " + words[0]); break;
		}
	}

	/// <summary>What a signal connection or typing does: each argument is converted to its parameter's type.</summary>
	public object Call(Node node, string method, string[] args)
	{
		// The method is chosen by name and argument count only; with no match First throws, and
		// among overloads with the same count the first one reflection lists is taken.
		MethodInfo info = node.GetType().GetMethods(AnyMember).First(m => m.Name == method && m.GetParameters().Length == args.Length);
		// A parameter of a Godot.Object type takes the node at that path under Main; any other is
		// converted with the invariant culture, so "-1" becomes int -1 for AddHP.
		object[] values = info.GetParameters().Select((p, i) => typeof(Godot.Object).IsAssignableFrom(p.ParameterType)
			? Main.GetNode(args[i])
			: Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
		return info.Invoke(node, values);
	}

	/// <summary>A field or property of any visibility.</summary>
	public static object Value(object target, string member)
	{
		// A field wins over a property of the same name; with neither, GetProperty gives null and
		// the call throws NullReferenceException.
		FieldInfo field = target.GetType().GetField(member, AnyMember);
		return field != null ? field.GetValue(target) : target.GetType().GetProperty(member, AnyMember).GetValue(target);
	}

	private static void Print(object value)
	{
		// A string is enumerable too, so it is excluded to keep it whole; other collections print
		// joined by commas, and null, which a void method gives, prints nothing.
		if (value is IEnumerable items && !(value is string))
			value = string.Join(", ", items.Cast<object>());
		if (value != null)
			Console.WriteLine(Convert.ToString(value, CultureInfo.InvariantCulture));
	}

	private static void PrintTree(Node node, string indent)
	{
		Console.WriteLine(indent + node.Name + " (" + node.GetType().Name + ")");
		foreach (Node child in node.GetChildren())
			PrintTree(child, indent + "  ");
	}
}

public static class Program
{
	public static void Main()
	{
		Host host = new Host(Scenes.Main(), true);
		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			if (line.Trim() == "")
				continue;
			try
			{
				host.Run(line);
			}
			catch (Exception e)
			{
				// Reflection wraps what an invoked method throws in TargetInvocationException, so
				// the inner message is the useful one.
				Console.WriteLine("Error: " + (e.InnerException ?? e).Message);
			}
		}
	}
}
