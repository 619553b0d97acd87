/*
 * Helpers around Godot's ENet peer that find local IPv4 addresses, validate IP and port strings,
 * and create or tear down a server or client on a SceneTree. Local addresses are looked up lazily
 * on first access to Localhost or LocalNetworkIPs, cached in static fields, and refreshed by
 * GetLocalIPs. Host and client setup both attach the peer to the tree and store it as metadata
 * under NETWORK_PEER_META, and TerminateConnection clears both before closing the peer.
 */
using Godot;
using System;
using System.Collections.Generic;

namespace GarraDor
{
	public static class KNetworking
	{
		public const string LogChannel = "GarraDor.Networking";

		/// <summary>
		/// Marks a missing address; "-1" fails the range check, so IsValidIPv4 rejects this value.
		/// </summary>
		public const string INVALID_IP = "-1.-1.-1.-1";
		public const int DEFAULT_PORT = 3074;
		public const int INVALID_PORT = -1;

		private static string _Localhost = null;
		private static string[] _LocalNetworkIPs = null;

		/// <summary> This machine's Localhost address ("127.xxx.xxx.xxx")</summary>
		public static string Localhost
		{
			get
			{
				// Null means the lookup has not run; after it runs the field stays non-null,
				// because a missing localhost is replaced by INVALID_IP.
				if ( _Localhost == null )
					GetLocalIPs();
				return _Localhost;
			}
		}
		/// <summary> All this machine's local network addresses ("192.xxx.x.xxx")</summary>
		public static string[] LocalNetworkIPs
		{
			get
			{
				if ( _LocalNetworkIPs == null )
					GetLocalIPs();
				return _LocalNetworkIPs;
			}
		}

		public const int DEFAULT_MAX_CLIENTS = 32;

		public const string NETWORK_PEER_META = "network_peer";

		public static void GetLocalIPs ()
		{
			KLog.Log( LogChannel, "Getting local IP addresses..." );

			Godot.Array localIPs = IP.GetLocalAddresses();
			// Best case, we'll have 1 address for Localhost and N for LAN

			List<string> localNetworkIPs = new List<string>();
			foreach ( string ipAddress in localIPs )
			{
				if ( IsValidIPv4( ipAddress ) )
				{
					// Any valid address that begins with "127" counts as localhost, and if several
					// match, the last one listed wins.
					if ( ipAddress.StartsWith( "127" ) )
					{
						_Localhost = ipAddress;
						KLog.Log( LogChannel, "\tGot localhost: \"{0}\"", _Localhost );
					}
					else
					{
						localNetworkIPs.Add( ipAddress );
						KLog.Log( LogChannel, "\tGot local network IP: \"{0}\"", ipAddress );
					}
				}
				else
				{
					KLog.Log( LogChannel, "\tIgnoring address \"{0}\"", ipAddress );
				}
			}

			_LocalNetworkIPs = localNetworkIPs.ToArray();

			if ( _Localhost == null )
			{
				KLog.Error( LogChannel, "Could not detect localhost!" );
				_Localhost = INVALID_IP;
			}
			if ( _LocalNetworkIPs.Length == 0 )
			{
				KLog.Error( LogChannel, "Could not detect any local network IPs!" );
				// An empty result is replaced by a one-element array holding INVALID_IP, so
				// callers get at least one entry.
				_LocalNetworkIPs = new string[] { INVALID_IP };
			}
		}
		public static void GetLocalIPs ( out string outLocalhost, out string[] outLocalNetworkIPs )
		{
			GetLocalIPs();
			outLocalhost = _Localhost;
			outLocalNetworkIPs = _LocalNetworkIPs;
		}

		/// <summary> Will only accept IPv4 for parsing compatibility reasons </summary>
		public static bool IsValidIPv4 ( string inIP )
		{
			if ( String.IsNullOrEmpty( inIP ) ) return false;

			// Split into 4 numbers as "xxx.xxx.xxx.xxx"
			string[] ipPieces = inIP.Split( '.' );
			if ( ipPieces.Length != 4 ) return false;

			// As each number, check that it's within the [0,255] range
			foreach ( string ipPiece in ipPieces )
			{
				int address;
				if ( Int32.TryParse( ipPiece, out address ) )
				{
					if ( address < 0 || address > 255 ) return false;
				}
				else
				{
					return false;
				}
			}

			return true;
		}

		public static bool IsValidPort ( string inPort, out int outPortNumber )
		{
			outPortNumber = INVALID_PORT;
			if ( String.IsNullOrEmpty( inPort ) )
			{
				return false;
			}
			else
			{
				int port;
				if ( Int32.TryParse( inPort, out port ) )
				{
					if ( IsValidPort( port ) )
					{
						outPortNumber = port;
						return true;
					}
					else
					{
						return false;
					}
				}
				else
				{
					return false;
				}
			}
		}

		public static bool IsValidPort ( int inPort )
		{
			// Accepts 0 through 65535, so "70000" parses but fails here, and outPortNumber stays
			// INVALID_PORT.
			return inPort >= 0 && inPort <= UInt16.MaxValue;
		}

		public static NetworkedMultiplayerPeer InitializeHost ( SceneTree inSceneTree, int inPort = DEFAULT_PORT, int inMaxClients = DEFAULT_MAX_CLIENTS )
		{
			if ( !KLog.AssertNotNull( inSceneTree, LogChannel, "KNetwork.InitializeHost requires a SceneTree to be specified so it can attach the connection!" ) )
				return null;

			KLog.Log( LogChannel, "Initializing network server on localhost \"{0}:{1}\" (MaxClients: [{2}])", Localhost, inPort, inMaxClients );

			NetworkedMultiplayerENet peer = new NetworkedMultiplayerENet();
			// CreateServer reports failure through its Error return value, and on any value other
			// than Ok the tree is left untouched and null is returned.
			Error error = peer.CreateServer( inPort, inMaxClients );
			if ( error != Error.Ok )
			{
				KLog.Error( LogChannel, "Could not create network server on port [{0}] ({1})", inPort, error );
				return null;
			}

			inSceneTree.SetNetworkPeer( peer );
			// Storing the peer as metadata as well lets it be read back with
			// GetMeta(NETWORK_PEER_META).
			inSceneTree.SetMeta( NETWORK_PEER_META, peer );

			return peer;
		}

		public static NetworkedMultiplayerPeer InitializeClient ( SceneTree inSceneTree, string inIPAddress = null, int inPort = DEFAULT_PORT )
		{
			if ( !KLog.AssertNotNull( inSceneTree, LogChannel, "KNetwork.InitializeClient requires a SceneTree to be specified so it can attach the connection!" ) )
				return null;

			// A null address falls back to this machine's localhost, which runs the lazy IP lookup
			// on first use.
			if ( inIPAddress == null )
				inIPAddress = Localhost;

			KLog.Log( LogChannel, "Initializing client connection to address \"{0}:{1}\"", inIPAddress, inPort );

			NetworkedMultiplayerENet peer = new NetworkedMultiplayerENet();
			peer.CreateClient( inIPAddress, inPort );

			inSceneTree.SetNetworkPeer( peer );
			inSceneTree.SetMeta( NETWORK_PEER_META, peer );

			return peer;
		}

		public static void TerminateConnection ( SceneTree inSceneTree )
		{
			if ( !KLog.AssertNotNull( inSceneTree, LogChannel, "KNetwork.TerminateConnection requires a SceneTree to be specified so it can access the connection!" ) )
				return;

			KLog.Log( LogChannel, "Terminating network connection" );

			// The cast gives null when no peer is set or the peer is not ENet; then ?. skips
			// CloseConnection, but the tree and metadata are still cleared.
			NetworkedMultiplayerENet peer = inSceneTree.GetNetworkPeer() as NetworkedMultiplayerENet;
			inSceneTree.SetNetworkPeer( null );
			inSceneTree.SetMeta( NETWORK_PEER_META, null );
			peer?.CloseConnection();
		}
	}
}
