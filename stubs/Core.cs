// A plain stand-in for the Godot 3 engine (its Mono C# API), not the engine: GD, Input, resources and
// packed scenes (built by code that the host registers for a res:// path), and the value types.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Godot
{
	public static class GD
	{
		public static void Print(params object[] what)
		{
			Console.WriteLine(string.Concat(what));
		}

		public static void PrintErr(params object[] what)
		{
			Console.Error.WriteLine(string.Concat(what));
		}

		public static Resource Load(string path)
		{
			return ResourceLoader.Load(path);
		}
	}

	public static class Input
	{
		private static readonly HashSet<string> Pressed = new HashSet<string>();

		/// <summary>
		/// Any string serves as an action here and counts as pressed from ActionPress to
		/// ActionRelease, whereas Godot knows only the actions defined in the project's input map.
		/// </summary>
		public static bool IsActionPressed(string action)
		{
			return Pressed.Contains(action);
		}

		public static void ActionPress(string action)
		{
			Pressed.Add(action);
		}

		public static void ActionRelease(string action)
		{
			Pressed.Remove(action);
		}
	}

	public class Resource : Object
	{
	}

	public class PackedScene : Resource
	{
		private readonly Func<Node> _build;

		public PackedScene(Func<Node> build)
		{
			_build = build;
		}

		public Node Instance()
		{
			return _build();
		}
	}

	public static class ResourceLoader
	{
		private static readonly Dictionary<string, Resource> Resources = new Dictionary<string, Resource>();

		/// <summary>The host's part: what Load gives for this path.</summary>
		public static void Register(string path, Resource resource)
		{
			Resources[path] = resource;
		}

		/// <summary>
		/// Only registered paths load here and nothing is read from disk, unlike Godot, which loads
		/// the resource file found at the path.
		/// </summary>
		public static Resource Load(string path)
		{
			if (Resources.TryGetValue(path, out Resource resource))
				return resource;
			GD.PrintErr("Resource not found: " + path);
			return null;
		}
	}

	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public Vector2 Normalized()
		{
			float length = (float)Math.Sqrt(x * x + y * y);
			return length == 0 ? this : new Vector2(x / length, y / length);
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator *(Vector2 v, float scale) => new Vector2(v.x * scale, v.y * scale);

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0}, {1})", x, y);
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0}, {1}, {2}, {3})", r, g, b, a);
		}
	}

	public struct Rect2
	{
		public Vector2 Position;
		public Vector2 Size;

		public Rect2(Vector2 position, Vector2 size)
		{
			Position = position;
			Size = size;
		}
	}

	public class Array : IEnumerable
	{
		private readonly List<object> _items;

		public Array(IEnumerable items)
		{
			_items = items.Cast<object>().ToList();
		}

		public int Count => _items.Count;

		public IEnumerator GetEnumerator()
		{
			return _items.GetEnumerator();
		}
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class ExportAttribute : Attribute
	{
	}
}
