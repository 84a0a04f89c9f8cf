/*
 * Drives the Photon connection from one object kept across scenes: Start connects, joining the
 * lobby tries a random room, failing that creates one, and joining a room stores the player count
 * as PlayerStatus.ID. Clearing the shared static isConnected flag through ServerConnectFlag(false)
 * makes the next Update disconnect and destroy this object. Connection failures load the main menu
 * scene.
 */
using UnityEngine;

public class PhotonServer : MonoBehaviour
{
    const string nextScene = "mainMenu";

    static bool isConnected = false;
    private void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
    }

    public static void ServerConnectFlag(bool isConnect)
    {
        isConnected = isConnect;
    }

    public static bool ConfirmMasterClient()
    {
        return PhotonNetwork.isMasterClient;
    }

    public static int InRoomPlayerCount()
    {
        // Outside a room this yields zero, which callers treat as still connecting.
        return PhotonNetwork.inRoom ? PhotonNetwork.room.PlayerCount : 0;
    }

    public static int ServerPlayerCount()
    {
        return PhotonNetwork.countOfPlayers;
    }

    public static int ServerRoomCount()
    {
        return PhotonNetwork.countOfRooms;
    }

    public void CreateRoom(string roomName, int playerCount, string password)
    {
		string tRoomName = roomName;
		// A password is folded into the name, so "Lobby" with "abc" becomes "Lobby_abc".
		if (! System.String.IsNullOrEmpty(password))
		{
			tRoomName += "_" + password;
		}

		// IsVisible is false exactly when a password changed the name; a player count above 255
		// wraps in the byte cast.
		PhotonNetwork.CreateRoom(tRoomName, new RoomOptions() { MaxPlayers = (byte)playerCount, IsVisible = tRoomName == roomName }, null);
    }

    public void RandomEnter()
    {
        PhotonNetwork.JoinRandomRoom();
    }

    public static void ShowAllRoom()
    {
        RoomInfo[] rooms = PhotonNetwork.GetRoomList();
        if (rooms.Length == 0)
        {
            Debug.LogWarning("Room Nothing!!");
        }
        else
        {
            foreach (RoomInfo room in rooms)
            {
            }
        }
    }

    private void ConnectServer()
    {
        PhotonNetwork.ConnectUsingSettings(null);
        // Set as soon as the request is made, so Update does not disconnect while the connection
        // is pending.
        isConnected = true;
        Debug.Log("Photon Connnect Process!!");
    }

    private void DisconnectServer()
    {
        PhotonNetwork.Disconnect();

        ServerFinalize();

        Debug.Log("Disconnect");
    }

    // Use this for initialization
    void Start()
    {
        ConnectServer();
        Debug.Log("Photon Connnect Process!!");
    }

    // Update is called once per frame
    void Update()
    {
        Debug.Log("update");
        Debug.Log(InRoomPlayerCount());
        Debug.Log(ServerPlayerCount());
        Debug.Log(ServerRoomCount());
        InRoomPlayerCount();

        if (!isConnected)
        {
            DisconnectServer();
        }
    }

    private void ServerFinalize()
    {
        // ローカルオブジェクト・タグを削除する
        Destroy(this.gameObject);
    }

    #region Photon Callback
    void OnConnectedToPhoton()
    {
        Debug.Log("your Photon Setting : is Checked <Auto-Join Lobby>");
    }
    void OnJoinedLobby()
    {
        PhotonNetwork.JoinRandomRoom();
        Debug.Log("Joined Lobby");
    }
    void OnFailedToConnectToPhoton()
    {
        Debug.Log("Confirm Your Photon Setting!!");

        Application.LoadLevel(nextScene);
    }

    void OnPhotonRandomJoinFailed()
    {
        // A null name lets the server pick one, so the failed random join falls back to a new
        // room.
        PhotonNetwork.CreateRoom(null);
    }

    void OnJoinedRoom()
    {
        isConnected = true;
        // The player count here includes this client, so the first to join gets ID 1 and the
        // second ID 2.
        Debug.Log("Joined Room!");

		//プレイヤーID取得
		PlayerStatus.ID = InRoomPlayerCount();
    }

    void OnConnectionFail()
    {
        Application.LoadLevel(nextScene);
    }

    void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        if (PhotonNetwork.isMasterClient)
        {
        }
    }
    void OnLeftRoom()
    {
        Debug.Log("Left Player!!");
    }
    #endregion Photon Callback
}
