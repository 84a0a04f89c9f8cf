using UnityEngine;

public class PlayerStatus : MonoBehaviour
{
	/// <summary>
	/// Room player count at the moment of joining; GameManager uses it to choose the prefab.
	/// </summary>
	public static int ID;//プレイヤーID

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
