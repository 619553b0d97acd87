// A plain stand-in for the Godot 3 engine (its Mono C# API), not the engine: 2D nodes and a flat physics,
// where each StaticBody2D is a floor line across the whole width at its global y.
using System.Linq;

namespace Godot
{
	public class CanvasItem : Node
	{
		public bool Visible { get; set; } = true;

		public void Hide()
		{
			Visible = false;
		}
	}

	public class Node2D : CanvasItem
	{
		public Vector2 Position { get; set; }

		public Vector2 GlobalPosition
		{
			get { return GetParent() is Node2D parent ? parent.GlobalPosition + Position : Position; }
			set { Position = GetParent() is Node2D parent ? value - parent.GlobalPosition : value; }
		}

		public void SetPosition(Vector2 position)
		{
			Position = position;
		}

		public void SetGlobalPosition(Vector2 position)
		{
			GlobalPosition = position;
		}
	}

	public class Area2D : Node2D
	{
	}

	public class StaticBody2D : Node2D
	{
	}

	public class KinematicBody2D : Node2D
	{
		private bool _onFloor;

		public bool IsOnFloor()
		{
			return _onFloor;
		}

		/// <summary>Moves by linearVelocity for one frame; a move down stops on the first floor line it would cross.</summary>
		public Vector2 MoveAndSlide(Vector2 linearVelocity, Vector2 floorNormal)
		{
			Vector2 from = GlobalPosition;
			Vector2 to = from + linearVelocity * SceneTree.Delta;
			float[] floors = GetTree().Root.Subtree().OfType<StaticBody2D>()
				.Select(b => b.GlobalPosition.y).Where(y => from.y <= y && y < to.y).ToArray();
			_onFloor = floors.Length > 0;
			if (_onFloor)
			{
				to.y = floors.Min();
				linearVelocity.y = 0;
			}
			GlobalPosition = to;
			return linearVelocity;
		}
	}

	public class RigidBody2D : Node2D
	{
		public Vector2 LinearVelocity { get; set; }

		/// <summary>Replaces the part of the velocity along the axis by the given vector.</summary>
		public void SetAxisVelocity(Vector2 axisVelocity)
		{
			Vector2 axis = axisVelocity.Normalized();
			Vector2 velocity = LinearVelocity;
			LinearVelocity = velocity - axis * (axis.x * velocity.x + axis.y * velocity.y) + axisVelocity;
		}
	}

	public class Sprite : Node2D
	{
		public bool FlipH { get; set; }
	}

	public class AnimatedSprite : Node2D
	{
		public bool FlipH { get; set; }
		public string Animation { get; set; } = "default";
	}
}
