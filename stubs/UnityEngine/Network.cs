// Stand-in for the game engine's legacy networking, over TCP: events and RPCs reach the scripts on the
// main thread at the start of a frame. UNITY_IP is this peer's address, UNITY_EXTERNAL_IP the public one.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum RPCMode { Server, Others, All }
	public enum NetworkDisconnection { LostConnection, Disconnected }
	public enum NetworkConnectionError
	{
		NoError, RSAPublicKeyMismatch, InvalidPassword, ConnectionFailed, TooManyConnectedPlayers, ConnectionBanned,
		AlreadyConnectedToServer, AlreadyConnectedToAnotherServer, CreateSocketOrThreadFailure, IncorrectParameters,
		EmptyConnectTarget, InternalDirectConnectFailed, NATTargetNotConnected, NATTargetConnectionLost, NATPunchthroughFailed
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class RPC : Attribute { }

	public struct NetworkPlayer
	{
		public string ipAddress { get; private set; }
		public string externalIP { get; private set; }
		internal NetworkPlayer(string ipAddress, string externalIP) : this() { this.ipAddress = ipAddress; this.externalIP = externalIP; }
		/// <summary>
		/// Gives the address here, whereas the engine's NetworkPlayer.ToString gives the player's
		/// index number.
		/// </summary>
		public override string ToString() { return ipAddress; }
	}

	public class NetworkView : Behaviour
	{
		/// <summary>Runs the [RPC] method on the object of this view's name: here too with All, on the other peers with All and Others.</summary>
		public void RPC(string name, RPCMode mode, params object[] args) { Network.Send(null, gameObject.name, name, mode, args); }
	}

	public static class Network
	{
		internal class Peer
		{
			public TcpClient tcp;
			public BinaryReader reader;
			public BinaryWriter writer;
			public NetworkPlayer player;
			public bool bye;
			public void Write(Action<BinaryWriter> write)
			{
				lock (this) try { write(writer); writer.Flush(); } catch (Exception) { }
			}
		}

		static readonly ConcurrentQueue<Action> inbox = new ConcurrentQueue<Action>();
		static readonly List<Peer> peers = new List<Peer>();
		static TcpListener listener;
		static TcpClient connecting;
		static int maxConnections;

		public static bool isServer { get; private set; }
		public static bool isClient { get; private set; }
		public static NetworkPlayer player
		{
			get { return new NetworkPlayer(Setting("UNITY_IP", "127.0.0.1"), Setting("UNITY_EXTERNAL_IP", "UNASSIGNED_SYSTEM_ADDRESS")); }
		}
		static string Setting(string name, string fallback) { return Environment.GetEnvironmentVariable(name) ?? fallback; }

		/// <summary>
		/// useNat is ignored here. A port that cannot be bound throws from Start instead of being
		/// returned as an error value, as the engine does.
		/// </summary>
		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
		{
			listener = new TcpListener(IPAddress.Any, listenPort);
			listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
			listener.Start();
			maxConnections = connections;
			isServer = true;
			TcpListener l = listener;
			new Thread(() =>
			{
				try { while (true) { TcpClient c = l.AcceptTcpClient(); inbox.Enqueue(() => Accept(c)); } }
				catch (Exception) { }
			}) { IsBackground = true }.Start();
			inbox.Enqueue(() => Engine.Broadcast("OnServerInitialized"));
			return NetworkConnectionError.NoError;
		}

		static void Accept(TcpClient c)
		{
			Peer p = Open(c, ((IPEndPoint)c.Client.RemoteEndPoint).Address.ToString());
			bool full = !isServer || peers.Count >= maxConnections;
			p.Write(w => w.Write(full ? "full" : "welcome"));
			if (full) { c.Close(); return; }
			Listen(p);
			Engine.Broadcast("OnPlayerConnected", p.player);
		}

		static Peer Open(TcpClient c, string address)
		{
			NetworkStream s = c.GetStream();
			return new Peer { tcp = c, reader = new BinaryReader(s), writer = new BinaryWriter(s), player = new NetworkPlayer(address, address) };
		}

		public static NetworkConnectionError Connect(string IP, int remotePort)
		{
			TcpClient c = new TcpClient(new IPEndPoint(IPAddress.Parse(player.ipAddress), 0));
			connecting = c;
			Task.Run(async () =>
			{
				Peer p = null;
				string answer = null;
				try
				{
					await c.ConnectAsync(IP, remotePort);
					p = Open(c, IP);
					answer = p.reader.ReadString();
				}
				catch (Exception) { }
				inbox.Enqueue(() =>
				{
					if (connecting != c) { c.Close(); return; }
					connecting = null;
					if (answer != "welcome")
					{
						c.Close();
						Engine.Broadcast("OnFailedToConnect", answer == "full" ? NetworkConnectionError.TooManyConnectedPlayers : NetworkConnectionError.ConnectionFailed);
						return;
					}
					isClient = true;
					Listen(p);
					Engine.Broadcast("OnConnectedToServer");
				});
			});
			return NetworkConnectionError.NoError;
		}

		static void Listen(Peer p)
		{
			peers.Add(p);
			new Thread(() =>
			{
				try
				{
					while (true)
					{
						string view = p.reader.ReadString();
						if (view == "bye") { p.bye = true; continue; }
						string method = p.reader.ReadString();
						RPCMode mode = (RPCMode)p.reader.ReadInt32();
						object[] args = new object[p.reader.ReadInt32()];
						for (int i = 0; i < args.Length; i++) args[i] = ReadArg(p.reader);
						inbox.Enqueue(() => { if (peers.Contains(p)) Send(p, view, method, mode, args); });
					}
				}
				catch (Exception) { }
				inbox.Enqueue(() => Lost(p));
			}) { IsBackground = true }.Start();
		}

		static void Lost(Peer p)
		{
			if (!peers.Remove(p)) return;
			p.tcp.Close();
			if (isServer) { Engine.Broadcast("OnPlayerDisconnected", p.player); return; }
			isClient = false;
			Engine.Broadcast("OnDisconnectedFromServer", p.bye ? NetworkDisconnection.Disconnected : NetworkDisconnection.LostConnection);
		}

		/// <summary>Closes every connection; this peer gets OnDisconnectedFromServer next frame, while isServer still holds.</summary>
		public static void Disconnect()
		{
			connecting = null;
			foreach (Peer p in peers)
			{
				p.Write(w => w.Write("bye"));
				p.tcp.Close();
			}
			peers.Clear();
			if (listener != null) listener.Stop();
			listener = null;
			if (!isServer && !isClient) return;
			inbox.Enqueue(() =>
			{
				Engine.Broadcast("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
				isServer = isClient = false;
			});
		}

		internal static void Poll()
		{
			Action a;
			while (inbox.TryDequeue(out a)) a();
		}

		// An RPC from a peer runs here and, on the server, goes on to the other peers.
		internal static void Send(Peer from, string view, string method, RPCMode mode, object[] args)
		{
			if (from != null || mode == RPCMode.All) Run(view, method, args);
			// On the server, a relayed RPC goes on to every other peer whatever its mode, so
			// Server mode also reaches the other clients. In the engine, Server mode runs on the
			// server only.
			foreach (Peer p in peers.Where(p => p != from && (from == null || isServer)))
				p.Write(w =>
				{
					w.Write(view);
					w.Write(method);
					w.Write((int)mode);
					w.Write(args.Length);
					foreach (object arg in args) WriteArg(w, arg);
				});
		}

		static void Run(string view, string method, object[] args)
		{
			GameObject g = Engine.FindAny(view);
			if (!g) return;
			foreach (Component c in g.components.ToList())
			{
				MethodInfo m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (m == null || !m.IsDefined(typeof(RPC), true)) continue;
				ParameterInfo[] ps = m.GetParameters();
				Engine.Invoke(m, c, ps.Select((p, i) => i < args.Length ? args[i] : p.DefaultValue).ToArray());
			}
		}

		static void WriteArg(BinaryWriter w, object arg)
		{
			// Only strings, ints, floats, bools and Vector3 can be sent. Any other argument fails
			// the cast to Vector3, whereas the engine can also send quaternions, players and view
			// IDs.
			if (arg is string) { w.Write('s'); w.Write((string)arg); }
			else if (arg is int) { w.Write('i'); w.Write((int)arg); }
			else if (arg is float) { w.Write('f'); w.Write((float)arg); }
			else if (arg is bool) { w.Write('b'); w.Write((bool)arg); }
			else { Vector3 v = (Vector3)arg; w.Write('v'); w.Write(v.x); w.Write(v.y); w.Write(v.z); }
		}

		static object ReadArg(BinaryReader r)
		{
			switch (r.ReadChar())
			{
				case 's': return r.ReadString();
				case 'i': return r.ReadInt32();
				case 'f': return r.ReadSingle();
				case 'b': return r.ReadBoolean();
				default: return new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
			}
		}
	}
}
