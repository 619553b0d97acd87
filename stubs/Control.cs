// A plain stand-in for the Godot 3 engine (its Mono C# API), not the engine: the UI controls, which hold
// their text, items and colours and draw nothing.
using System.Collections.Generic;

namespace Godot
{
	public class Control : CanvasItem
	{
		private readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();

		public void AddColorOverride(string name, Color color)
		{
			_colors[name] = color;
		}

		public Color GetColor(string name)
		{
			return _colors.TryGetValue(name, out Color color) ? color : default;
		}
	}

	public class Button : Control
	{
		public string Text { get; set; } = "";
		public void SetText(string text) => Text = text;
		public string GetText() => Text;
	}

	public class OptionButton : Button
	{
		public List<(string Label, int Id)> Items { get; } = new List<(string, int)>();

		public void AddItem(string label, int id)
		{
			Items.Add((label, id));
		}
	}

	public class Label : Control
	{
		public string Text { get; set; } = "";
		public void SetText(string text) => Text = text;
		public string GetText() => Text;
	}

	public class LineEdit : Control
	{
		public string Text { get; set; } = "";
		public void SetText(string text) => Text = text;
		public string GetText() => Text;
	}

	public class TextEdit : Control
	{
		private bool _selected;

		public string Text { get; set; } = "";

		public void SelectAll()
		{
			_selected = true;
		}

		/// <summary>Replaces the selection, else appends.</summary>
		public void InsertTextAtCursor(string text)
		{
			Text = _selected ? text : Text + text;
			_selected = false;
		}
	}
}
