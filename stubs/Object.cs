// A plain stand-in for the Godot 3 engine (its Mono C# API), not the engine: Object, Node, Viewport and
// SceneTree, with signals called by name, the node tree, _Ready and the frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Godot
{
	public class Object : IDisposable
	{
		private const BindingFlags AnyMethod = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		private readonly List<(string Signal, Object Target, string Method)> _connections = new List<(string, Object, string)>();
		private readonly Dictionary<string, object> _meta = new Dictionary<string, object>();

		/// <summary>
		/// The same connection can be added twice here and then runs twice on each emit, whereas
		/// Godot refuses a duplicate connection with an error.
		/// </summary>
		public void Connect(string signal, Object target, string method)
		{
			_connections.Add((signal, target, method));
		}

		public void EmitSignal(string signal, params object[] args)
		{
			foreach (var connection in _connections.Where(c => c.Signal == signal).ToList())
			{
				connection.Target.GetType().GetMethods(AnyMethod)
					.First(m => m.Name == connection.Method && m.GetParameters().Length == args.Length)
					.Invoke(connection.Target, args);
			}
		}

		public bool HasMethod(string method)
		{
			return GetType().GetMethods(AnyMethod).Any(m => m.Name == method);
		}

		public void SetMeta(string name, object value)
		{
			_meta[name] = value;
		}

		public virtual void Free()
		{
			Dispose();
		}

		public void Dispose()
		{
			Dispose(true);
		}

		protected virtual void Dispose(bool disposing)
		{
		}
	}

	public class Node : Object
	{
		private readonly List<Node> _children = new List<Node>();
		private Node _parent;
		private bool _ready;
		internal bool Freed;

		public Node()
		{
			Name = GetType().Name;
		}

		public string Name { get; set; }

		public void AddChild(Node node)
		{
			string name = node.Name;
			for (int number = 2; _children.Any(c => c.Name == node.Name); number++)
				node.Name = name + number;
			node._parent = this;
			_children.Add(node);
			if (GetTree() != null)
				node.EnterTree();
		}

		public void RemoveChild(Node node)
		{
			if (!_children.Remove(node))
			{
				GD.PrintErr("Cannot remove child node " + node.Name + " as it is not a child of " + Name + ".");
				return;
			}
			node._parent = null;
		}

		public Array GetChildren()
		{
			return new Array(_children);
		}

		public int GetChildCount()
		{
			return _children.Count;
		}

		public Node GetParent()
		{
			return _parent;
		}

		/// <summary>
		/// Only child names separated by '/' are followed here; Godot also takes ".." and absolute
		/// paths.
		/// </summary>
		public Node GetNode(string path)
		{
			Node node = this;
			foreach (string name in path.Split('/'))
			{
				node = node?._children.FirstOrDefault(c => c.Name == name);
			}
			if (node == null)
				GD.PrintErr("Node not found: " + path + " (relative to " + Name + ")");
			return node;
		}

		public SceneTree GetTree()
		{
			Node top = this;
			while (top._parent != null)
				top = top._parent;
			return (top as Viewport)?.Tree;
		}

		public Viewport GetViewport()
		{
			return GetTree()?.Root;
		}

		public void QueueFree()
		{
			SceneTree tree = GetTree();
			if (tree == null)
				Free();
			else
				tree.Queued.Add(this);
		}

		public override void Free()
		{
			if (Freed)
				return;
			Freed = true;
			_parent?.RemoveChild(this);
			foreach (Node child in _children.ToList())
				child.Free();
			base.Free();
		}

		public virtual void _Ready()
		{
		}

		public virtual void _Process(float delta)
		{
		}

		public virtual void _PhysicsProcess(float delta)
		{
		}

		internal IEnumerable<Node> Subtree()
		{
			return _children.SelectMany(c => c.Subtree()).Prepend(this);
		}

		private void EnterTree()
		{
			foreach (Node child in _children.ToList())
				child.EnterTree();
			if (_ready)
				return;
			_ready = true;
			_Ready();
		}
	}

	public class Viewport : Node
	{
		internal SceneTree Tree;

		public Rect2 GetVisibleRect()
		{
			// Fixed at 1024 by 600 here, where Godot reports the viewport's real visible area.
			return new Rect2(new Vector2(0, 0), new Vector2(1024, 600));
		}
	}

	public class SceneTree : Object
	{
		/// <summary>
		/// Every _Process and _PhysicsProcess call gets this fixed sixtieth of a second here, while
		/// Godot passes _Process the real time since the last frame.
		/// </summary>
		public const float Delta = 1f / 60;
		internal readonly HashSet<Node> Queued = new HashSet<Node>();
		private NetworkedMultiplayerPeer _networkPeer;

		public SceneTree()
		{
			Root = new Viewport { Name = "root", Tree = this };
		}

		public Viewport Root { get; }

		/// <summary>One frame of the engine's main loop.</summary>
		public void Frame()
		{
			List<Node> nodes = Root.Subtree().ToList();
			foreach (Node node in nodes.Where(InTree))
				node._PhysicsProcess(Delta);
			foreach (RigidBody2D body in nodes.OfType<RigidBody2D>().Where(InTree))
				body.Position += body.LinearVelocity * Delta;
			foreach (Node node in nodes.Where(InTree))
				node._Process(Delta);
			_networkPeer?.Poll(this);
			foreach (Node node in Queued.ToList())
				node.Free();
			Queued.Clear();
		}

		public void SetNetworkPeer(NetworkedMultiplayerPeer peer)
		{
			_networkPeer = peer;
		}

		public NetworkedMultiplayerPeer GetNetworkPeer()
		{
			return _networkPeer;
		}

		public bool IsNetworkServer()
		{
			return _networkPeer is NetworkedMultiplayerENet peer && peer.IsServer;
		}

		private bool InTree(Node node)
		{
			return !node.Freed && node.GetTree() == this;
		}
	}
}
