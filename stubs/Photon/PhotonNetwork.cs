// Stand-in for PUN classic's client and its network peer; its server is stubs/PhotonCloud.
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using ExitGames.Client.Photon;
using UnityEngine;

public static class PhotonNetwork
{
	internal static PhotonPeer peer;
	static PhotonHandler handler;
	static int playerId, lastViewId;
	static RoomInfo[] rooms = new RoomInfo[0];

	public static IPunPrefabPool PrefabPool;
	public static Room room { get; private set; }
	public static bool inRoom => room != null;
	public static bool isMasterClient { get; private set; }
	public static int countOfPlayers { get; private set; }
	public static int countOfRooms => rooms.Length;

	public static void ConnectUsingSettings(string gameVersion)
	{
		if (peer != null) return;
		if (!handler) handler = new GameObject("PhotonMono").AddComponent<PhotonHandler>();
		playerId = countOfPlayers = 0;
		rooms = new RoomInfo[0];
		peer = new PhotonPeer(int.Parse(System.Environment.GetEnvironmentVariable("PHOTON_PORT") ?? "5055"));
	}

	public static void Disconnect()
	{
		peer?.Close();
		peer = null;
		if (room == null) return;
		room = null;
		SendMonoMessage("OnLeftRoom", null);
	}

	public static void CreateRoom(string roomName) => CreateRoom(roomName, null, null);

	// A null name lets the server choose one; MaxPlayers 0 means no limit.
	public static void CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		peer?.Send("create", roomName ?? "", roomOptions?.MaxPlayers ?? 0, roomOptions?.IsVisible ?? true);
	}

	public static void JoinRandomRoom() => peer?.Send("random");
	public static RoomInfo[] GetRoomList() => rooms;

	// Created on the others in the room with the same view id.
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
	{
		int id = playerId * 1000 + ++lastViewId;
		peer?.Send("inst", prefabName, id, position.x, position.y, position.z, rotation.x, rotation.y, rotation.z, rotation.w);
		return Create(prefabName, id, position, rotation, true);
	}

	static GameObject Create(string prefabName, int id, Vector3 position, Quaternion rotation, bool mine)
	{
		// Unlike PUN, which loads from Resources when PrefabPool is null, this needs a pool set;
		// the group argument is ignored.
		GameObject obj = PrefabPool.Instantiate(prefabName, position, rotation);
		PhotonView view = obj.GetComponent<PhotonView>();
		view.viewID = id;
		view.isMine = mine;
		return obj;
	}

	// Any visibility; with a target, only its [PunRPC] methods.
	internal static void SendMonoMessage(string method, GameObject target, params object[] args)
	{
		foreach (MonoBehaviour mb in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
		{
			MethodInfo m = mb.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m == null || target != null && (mb.gameObject != target || !m.IsDefined(typeof(PunRPC), false))) continue;
			m.Invoke(mb, m.GetParameters().Select((p, i) => System.Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray());
		}
	}

	static T Info<T>(string[] f, int i) where T : RoomInfo, new() => new T { Name = f[i], PlayerCount = int.Parse(f[i + 1]), MaxPlayers = byte.Parse(f[i + 2]) };
	static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	static void Dispatch(string line)
	{
		if (line == null)
		{
			peer = null;
			room = null;
			SendMonoMessage(playerId == 0 ? "OnFailedToConnectToPhoton" : "OnConnectionFail", null);
			return;
		}
		string[] f = line.Split('\t');
		switch (f[0])
		{
			case "hello":
				playerId = int.Parse(f[1]);
				SendMonoMessage("OnConnectedToPhoton", null);
				SendMonoMessage("OnJoinedLobby", null);
				break;
			case "lobby":
				countOfPlayers = int.Parse(f[1]);
				rooms = Enumerable.Range(0, (f.Length - 2) / 3).Select(i => Info<RoomInfo>(f, 2 + 3 * i)).ToArray();
				break;
			case "room":
				bool joined = room == null;
				room = Info<Room>(f, 1);
				isMasterClient = f[4] == "1";
				if (joined) SendMonoMessage("OnJoinedRoom", null);
				break;
			case "player":
				// The player passed here is empty; PUN's carries the newcomer's ID and properties.
				SendMonoMessage("OnPhotonPlayerConnected", null, new PhotonPlayer());
				break;
			case "joinfail":
				SendMonoMessage("OnPhotonRandomJoinFailed", null);
				break;
			case "inst":
				Create(f[1], int.Parse(f[2]), new Vector3(F(f[3]), F(f[4]), F(f[5])), new Quaternion(F(f[6]), F(f[7]), F(f[8]), F(f[9])), false);
				break;
			case "rpc":
				foreach (PhotonView view in UnityEngine.Object.FindObjectsOfType<PhotonView>())
					if (view.viewID == int.Parse(f[1])) SendMonoMessage(f[2], view.gameObject, f.Skip(3).ToArray());
				break;
		}
	}

	// One message a frame, before the scripts update, so a scene loaded on a room change is in place for the next.
	[DefaultExecutionOrder(-1)]
	class PhotonHandler : MonoBehaviour
	{
		void Awake() => DontDestroyOnLoad(gameObject);

		void Update()
		{
			// PUN's handler dispatches until its incoming queue is empty; here any further message
			// waits for the next frame.
			if (peer != null && peer.Received.TryDequeue(out string line)) Dispatch(line);
		}
	}
}

public class PhotonView : MonoBehaviour
{
	public int viewID;
	public bool isMine;

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		PhotonNetwork.SendMonoMessage(methodName, gameObject, parameters);
		PhotonNetwork.peer?.Send(new object[] { "rpc", viewID, methodName }.Concat(parameters).ToArray());
	}
}

public class RoomInfo
{
	public string Name;
	public int PlayerCount;
	public byte MaxPlayers;
}

public class Room : RoomInfo { }
public class RoomOptions { public byte MaxPlayers; public bool IsVisible = true; }
public class TypedLobby { }
public class PhotonPlayer { }
public class PhotonStream { }
public class PhotonMessageInfo { }
public class PunRPC : System.Attribute { }
public enum PhotonTargets { All }

namespace ExitGames.Client.Photon
{
	public class PhotonPeer
	{
		readonly TcpClient client = new TcpClient();
		readonly StreamWriter writer;

		// Lines, then null once refused or closed.
		public readonly ConcurrentQueue<string> Received = new ConcurrentQueue<string>();

		public PhotonPeer(int port)
		{
			try
			{
				client.Connect("127.0.0.1", port);
				writer = new StreamWriter(client.GetStream()) { AutoFlush = true };
			}
			catch (SocketException) { }
			new Thread(Read) { IsBackground = true }.Start();
		}

		void Read()
		{
			try
			{
				for (StreamReader reader = new StreamReader(client.GetStream()); !reader.EndOfStream;)
					Received.Enqueue(reader.ReadLine());
			}
			catch (System.Exception) { }
			Received.Enqueue(null);
		}

		public void Send(params object[] fields)
		{
			try { writer?.WriteLine(string.Join("\t", fields.Select(f => System.Convert.ToString(f, CultureInfo.InvariantCulture)))); }
			catch (IOException) { }
		}

		public void Close() => client.Close();
	}
}
