using UnityEngine;
using UnityEngine.UI;

public class TimerUI : MonoBehaviour 
{
	[SerializeField] private TimeManager timeManager;
	[SerializeField] private Text timeText;

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Shows whole seconds, e.g. "Timer : 119".
		timeText.text = "Timer : " + timeManager.RemainingTimer();
	}
}
