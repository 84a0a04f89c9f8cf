using UnityEngine;

public class GameManager : MonoBehaviour
{
	private int turn;	//何ターン目か
	private const string instancePrefabCatName   = "Prefab/Cat";
	private const string instancePrefabRabbitName= "Prefab/Rabbit";
	private string[] instanceList = new string[] { instancePrefabCatName , instancePrefabRabbitName };

	// Use this for initialization
	void Awake () 
	{

	}
	void Start () 
	{
		// With two players, ID 1 gives index 1 (Rabbit) and ID 2 gives index 0 (Cat), so each
		// client spawns a different prefab.
		int playerIndex = ( PlayerStatus.ID + turn ) % PhotonServer.InRoomPlayerCount();
		PhotonNetwork.Instantiate( instanceList[playerIndex], Vector3.zero, Quaternion.identity, 0);//モデル生成
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
