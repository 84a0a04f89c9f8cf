/*
 * Shows matching progress on a UI Text: an animated connecting message while the room count is
 * zero, otherwise current and maximum players, and loads the Game scene once the room is full.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PlayerNumText : MonoBehaviour
{
    [SerializeField]
    private MatchingManager matchingManager;

    private Text text;
    private int maxPlayerNum;
    private int nowPlayerNum;
    private int nowDotNum;

    // Use this for initialization
    void Start ()
    {
        text = GetComponent<Text>();
        text.text = "接続中";
    }
	
	// Update is called once per frame
	void Update () 
    {
        RenderText();
        // Checked every frame, so the load starts as soon as the count reaches the limit.
        if (matchingManager.NowPlayerNum == matchingManager.MaxPlayerNum)
        {
            GoToNextScene();
        }
	}

    void RenderText()
    {
        int nowPlayerNum = matchingManager.NowPlayerNum;

        if(nowPlayerNum == 0)
        {
            Connecting();
        }
        else
        {
            text.text = "現在この部屋には" + nowPlayerNum + "/" + matchingManager.MaxPlayerNum + "人います！";
        }
    }

    void Connecting()
    {
        // Every 30 frames the message gains one dot, cycling from zero to three dots before
        // starting over.
        if (Time.frameCount % 30 == 0)
        {
            text.text = "接続中";
            for (int i = 0; i < nowDotNum; ++i)
            {
                text.text += ".";
            }

            nowDotNum++;
            if (3 < nowDotNum) nowDotNum = 0;
        }
    }

    void GoToNextScene()
    {
        SceneManager.LoadScene("Game");
    }
}
