/*
 * Finds a child node by name and type under an owner, can optionally search deeper, and logs the
 * result with the path where the node was found. Direct children are checked first. Only if none
 * of them matches does the search descend, in order, into each child that has children of its own.
 * These recursive calls run with logging off and share one StringBuilder that collects the path.
 */
using Godot;
using System.Collections.Generic;
using System.Text;

namespace GarraDor
{
	public static class KNodes
	{
		public const string LogChannel = "GarraDor.Nodes";

		public static T GetNode<T> ( Node inOwner, string inNodeName, bool inRecursive = false, string inLogChannel = LogChannel, StringBuilder inRecursedPath = null ) where T : Node
		{
			if ( inOwner == null )
			{
				KLog.Error( LogChannel, "GetNode<{0}>(inNodeName: \"{1}\") given a null inOwner!", typeof( T ).Name, inNodeName );
				return null;
			}

			if ( inLogChannel != null && inRecursedPath == null ) inRecursedPath = new StringBuilder();

			// First, get reference to children, whether direct or recursively
			T requestedNode = null;

			Array children = inOwner.GetChildren();
			List<Node> childrenWithChildren = new List<Node>(children.Count);

			foreach ( Node child in children )
			{
				if ( child.Name.Equals( inNodeName ) )
				{
					// A name match of the wrong type casts to null, so the loop continues, and
					// that child is never searched deeper.
					requestedNode = child as T;
					if ( requestedNode != null )
					{
						break;
					}
				}
				else if ( child.GetChildCount() > 0 )
				{
					childrenWithChildren.Add( child );
				}
			}

			// Once we've searched direct children, search recursively if enabled
			if ( requestedNode == null && inRecursive )
			{
				foreach ( Node child in childrenWithChildren )
				{
					requestedNode = GetNode<T>( child, inNodeName, true, null, inRecursedPath );
					if ( requestedNode != null )
					{
						break;
					}
				}
			}

			// Each level that found the node prepends its own name on the way back up; for
			// example, Root holding Level holding Enemy gives "Root/Level/", which the log
			// completes as "Root/Level/Enemy".
			if ( requestedNode != null && inRecursedPath != null ) inRecursedPath.Insert( 0, inOwner.Name + "/" );

			// Finally, log what was found or not found, if the log channel is set
			if ( inLogChannel != null )
			{
				if ( requestedNode != null )
				{
					KLog.Log( inLogChannel, "Found <{0}> Node \"{1}\" (full path: \"{2}{1}\")", typeof( T ), inNodeName, inRecursedPath );
				}
				else
				{
					KLog.Error( inLogChannel, "Could not find <{0}> Node \"{1}\" as a child of Node \"{2}\"!", typeof( T ), inNodeName, inOwner.Name );
				}
			}

			return requestedNode;
		}
	}
}
