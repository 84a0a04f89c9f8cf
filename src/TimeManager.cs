using UnityEngine;

public class TimeManager : MonoBehaviour
{
	private int timer;
	private float timerFrame = 0;
    private const int fps = 60;	//フレームレート
	private const int timeLimit = 120;	//制限時間

	[SerializeField] private PhotonView MyPhotonView;

	// Use this for initialization
	void Start()
	{
        // Sent to all, this client included, so every running instance starts at 120.
        MyPhotonView.RPC("SyncTimer", PhotonTargets.All, timeLimit);
	}

	// Update is called once per frame
	void Update()
	{
		// timerFrame starts at 0, so the first frame already takes 120 to 119; it runs on
		// Time.deltaTime, counted in 60ths of a second.
		if (timerFrame <= 0)//60で約1秒
        {
            timer--;
            timerFrame += fps;
        }

		timerFrame -= Time.deltaTime * fps;
	}

	public int RemainingTimer(){return timer;}

    [PunRPC]
    private void SyncTimer(int value)
    {
        timer = value;
    }
}
