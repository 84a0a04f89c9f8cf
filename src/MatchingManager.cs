/*
 * Polls the room's player count each frame and exposes it with a fixed limit of two, reading zero
 * while outside a room.
 */
using UnityEngine;

public class MatchingManager : MonoBehaviour {

    private const int maxPlayerNum = 2;
    public int MaxPlayerNum { get { return maxPlayerNum; } }
    private int nowPlayerNum;
    public int NowPlayerNum { get { return nowPlayerNum; } }
 
   void Start()
    {
    }

    void Update () {

        if(PhotonNetwork.inRoom)
        {
            nowPlayerNum = PhotonServer.InRoomPlayerCount();
        }
        else
        {
            nowPlayerNum = 0;
        }
	}
}
