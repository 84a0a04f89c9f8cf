using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test at a time (the engine is static), each with its own Cloud; a second player is the example.
public class GameTests : IDisposable
{
    readonly StringWriter log = new();
    readonly List<Process> processes = new();

    public GameTests()
    {
        // Port 0 makes the OS pick a free port; the listener is stopped again so the Cloud process
        // can bind it, and started processes inherit PHOTON_PORT.
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        Environment.SetEnvironmentVariable("PHOTON_PORT", ((IPEndPoint)free.LocalEndpoint).Port.ToString());
        free.Stop();
        Console.SetError(log);
        PlayerStatus.ID = 0;
        Scenes.Register();
        // Waits for the server's first line, printed once it listens, so the game's connect is not
        // refused.
        Start("PhotonCloud").StandardOutput.ReadLine();
    }

    public void Dispose()
    {
        processes.ForEach(p => p.Kill(true));
        PhotonNetwork.Disconnect();
        Time.deltaTime = 1 / 60f;
        // This also reaches the PhotonMono handler kept by DontDestroyOnLoad, which a scene load
        // would leave; once destroyed it tests false, so the next ConnectUsingSettings makes a new
        // one.
        foreach (var script in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
            UnityEngine.Object.Destroy(script.gameObject);
        SceneManager.LoadScene("mainMenu");
        Engine.Frame();
    }

    Process Start(string program)
    {
        var process = Process.Start(new ProcessStartInfo("dotnet", program + ".dll")
        {
            WorkingDirectory = AppContext.BaseDirectory,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        });
        processes.Add(process);
        _ = process.StandardError.ReadToEndAsync();
        return process;
    }

    static void Until(Func<bool> condition)
    {
        var clock = Stopwatch.StartNew();
        while (!condition())
        {
            // Fails the test after 20 seconds; Sleep(1) gives the network threads time between
            // frames.
            Assert.True(clock.Elapsed.TotalSeconds < 20, "timed out");
            Engine.Frame();
            Thread.Sleep(1);
        }
    }

    static void Frames(int count, KeyCode? held = null)
    {
        for (int i = 0; i < count; i++)
        {
            if (held != null) Input.held.Add(held.Value);
            Engine.Frame();
        }
    }

    static string Text(string name) => GameObject.Find(name)?.GetComponent<Text>().text;

    static void Joined()
    {
        SceneManager.LoadScene("Matching");
        Until(() => PhotonNetwork.inRoom);
    }

    // In a room of one, ID 1 gives the Cat.
    static Transform Alone()
    {
        Joined();
        SceneManager.LoadScene("Game");
        Until(() => GameObject.Find("Cat") != null);
        return GameObject.Find("Cat").transform;
    }

    void TwoInGame()
    {
        Joined();
        Start("Example");
        Until(() => Engine.Scene == "Game");
    }

    [Fact]
    public void Connecting_CreatesARoomWhenNoneIsFree_AndTheNextPlayerJoinsIt()
    {
        Joined();
        Assert.Equal(1, PlayerStatus.ID);
        Assert.DoesNotContain("Exception", log.ToString());
        Start("Example");
        Until(() => PhotonServer.InRoomPlayerCount() == 2);
    }

    [Fact]
    public void MatchingScreen_ShowsTheCount_ThenLoadsGameAtTwo()
    {
        SceneManager.LoadScene("Matching");
        Until(() => Text("PlayerNumText") == "現在この部屋には1/2人います！");
        Start("Example");
        Until(() => Engine.Scene == "Game");
    }

    [Fact]
    public void ConnectingText_StepsThroughThreeDotsEvery30Frames()
    {
        // Built without PhotonServer, so nothing connects and the text stays in its connecting
        // animation; 150 frames at one step per 30 frames show the four dot counts and the wrap
        // back to none.
        var matchingManager = new GameObject("MatchingManager").AddComponent<MatchingManager>();
        var text = new GameObject("PlayerNumText").AddComponent<Text>();
        Scenes.Set(text.gameObject.AddComponent<PlayerNumText>(), "matchingManager", matchingManager);
        var shown = new List<string>();
        for (int i = 0; i < 150; i++)
        {
            Engine.Frame();
            if (shown.LastOrDefault() != text.text) shown.Add(text.text);
        }
        Assert.Equal(new[] { "接続中", "接続中.", "接続中..", "接続中...", "接続中" }, shown);
    }

    [Fact]
    public void Spawning_GivesID1TheRabbit_ID2TheCat_AndTheOthersCopyNoCameraNorController()
    {
        TwoInGame();
        // The Cat here is the example's copy; the wait lasts until it has no PlayerController,
        // while the local Rabbit keeps its own.
        Until(() => GameObject.Find("Cat") is { } cat && cat.GetComponent<PlayerController>() == null);
        Assert.NotNull(GameObject.Find("Rabbit").GetComponent<PlayerController>());
        Assert.Null(GameObject.Find("Cat").GetComponentInChildren<Camera>());
    }

    [Fact]
    public void Timer_SetTo120ByEachClient_CountsDownOnceEvery60Frames()
    {
        TwoInGame();
        Frames(1);
        Assert.Equal("Timer : 119", Text("TimerText"));
        // The other's SyncTimer arrives; one message a frame.
        Thread.Sleep(3000);
        // Ten frames handle the queued messages one by one and the example's 120 resets the
        // display; 10 + 49 = 59 frames stay at 120, and the 60th turns it to 119.
        Frames(10);
        Assert.Equal("Timer : 120", Text("TimerText"));
        Frames(49);
        Assert.Equal("Timer : 120", Text("TimerText"));
        Frames(1);
        Assert.Equal("Timer : 119", Text("TimerText"));
        // At 1/30 s a frame, 31 frames make about 1.03 s, one more second, so 118.
        Time.deltaTime = 1 / 30f;
        Frames(31);
        Assert.Equal("Timer : 118", Text("TimerText"));
    }

    [Fact]
    public void Moving_WForward_SBack_MouseXTurns()
    {
        var cat = Alone();
        // One W frame moves 0.1 forward in z; three S frames then move 0.3 back, 0.1 - 0.3 = -0.2.
        Frames(1, KeyCode.W);
        Assert.Equal(0.1f, cat.position.z, 3);
        Frames(3, KeyCode.S);
        Assert.Equal(-0.2f, cat.position.z, 3);
        // Mouse X of 1 for one frame turns by 200/60 degrees, so forward.x is the sine of about
        // 3.3 degrees.
        Input.mouseX = 1;
        Frames(1);
        Assert.Equal(MathF.Sin(200f / 60 * MathF.PI / 180), cat.forward.x, 3);
    }

    [Fact]
    public void Speed_HeldAtMinimumAndMaximum_AndSlowedWithNoKey()
    {
        var animator = Alone().gameObject.GetComponentInChildren<Animator>();
        // W drives MoveSpeed down to the minimum -0.3 within five frames; one frame with no key
        // leaves -0.09, 0.3 of it, and ten S frames reach the maximum 0.3.
        Frames(5, KeyCode.W);
        Assert.Equal(-0.3f, animator.GetFloat("MoveSpeed"));
        Frames(1);
        Assert.Equal(-0.09f, animator.GetFloat("MoveSpeed"), 4);
        Frames(10, KeyCode.S);
        Assert.Equal(0.3f, animator.GetFloat("MoveSpeed"));
    }

    [Fact]
    public void Cheese_TakenInFront_FollowsThePlayer_PutDownInFrontAtItsStartHeight()
    {
        var cat = Alone();
        var cheese = GameObject.Find("Cheese1").transform;
        // Cheese1 at (0, 0, 2) is 0.8 ahead of the cat in z, so Space takes it.
        cat.position = new Vector3(0, 0.5f, 1.2f);
        Input.pressed.Add(KeyCode.Space);
        Frames(1);
        Assert.Same(cat, cheese.parent);
        // The held cheese moves with its parent: one W frame adds 0.1, so 2.0 + 0.1 = 2.1.
        Frames(1, KeyCode.W);
        Assert.Equal(2.1f, cheese.position.z, 3);
        Input.pressed.Add(KeyCode.Space);
        Frames(1);
        Assert.Null(cheese.parent);
        // Put down 0.9 in front of the cat and back at y 0, the StartPosY that Cheese.Start
        // recorded.
        Assert.Equal(cat.position.z + 0.9f, cheese.position.z, 3);
        Assert.Equal(0f, cheese.position.y, 3);
    }

    [Fact]
    public void Cheese_OutOfRangeOrOutsideTheCone_IsNotTaken_AndATaggedObjectWithoutTheScriptWarns()
    {
        var cat = Alone();
        cat.position = new Vector3(10, 0, 10);
        // From the cat at (10, 0, 10): Far is 1.5 ahead, Behind 0.5 behind, Aside 0.3 ahead but
        // 0.8 to the side, about 69 degrees off forward.
        var cheeses = new[] { Cheese("Far", 10, 11.5f), Cheese("Behind", 10, 9.5f), Cheese("Aside", 10.8f, 10.3f) };
        new GameObject("Plain") { tag = "Cheese" }.transform.position = new Vector3(10, 0, 10.5f);
        Frames(1);
        Input.pressed.Add(KeyCode.Space);
        Frames(1);
        Assert.All(cheeses, c => Assert.Null(c.transform.parent));
        Assert.Contains("Plaindoesn't set Cheese script", log.ToString());
    }

    static Cheese Cheese(string name, float x, float z)
    {
        var cheese = new GameObject(name) { tag = "Cheese" };
        cheese.transform.position = new Vector3(x, 0, z);
        return cheese.AddComponent<Cheese>();
    }

    [Fact]
    public void RoomCalls_ListTheRooms_CountPlayersAndRooms_EnterARandomRoom()
    {
        PhotonNetwork.ConnectUsingSettings("test");
        Until(() => PhotonServer.ServerPlayerCount() == 1);
        PhotonServer.ShowAllRoom();
        Assert.Contains("Room Nothing!!", log.ToString());
        Start("Example");
        Until(() => PhotonServer.ServerRoomCount() == 1);
        var server = new GameObject("PhotonServer").AddComponent<PhotonServer>();
        server.RandomEnter();
        Until(() => PhotonNetwork.inRoom);
        Assert.Equal(2, PhotonServer.InRoomPlayerCount());
        Assert.Equal(2, PhotonServer.ServerPlayerCount());
        Assert.False(PhotonServer.ConfirmMasterClient());
    }

    [Fact]
    public void CreateRoom_AddsThePasswordToTheNameWhenGiven()
    {
        foreach (var (password, name) in new[] { ("abc", "room_abc"), (null, "room") })
        {
            PhotonNetwork.ConnectUsingSettings("test");
            new GameObject("PhotonServer").AddComponent<PhotonServer>().CreateRoom("room", 3, password);
            Until(() => PhotonNetwork.inRoom);
            Assert.Equal(name, PhotonNetwork.room.Name);
            Assert.Equal(3, PhotonNetwork.room.MaxPlayers);
            // The lobby line the server sends after the join needs time to arrive and a frame to
            // dispatch; a room with a password must be missing from it.
            Thread.Sleep(500);
            Frames(2);
            Assert.Equal(password == null, PhotonNetwork.GetRoomList().Any());
            PhotonNetwork.Disconnect();
        }
    }

    [Fact]
    public void ServerConnectFlagFalse_LeavesTheRoom_AndDestroysPhotonServer()
    {
        Joined();
        PhotonServer.ServerConnectFlag(false);
        Frames(1);
        Assert.False(PhotonNetwork.inRoom);
        Assert.Contains("Left Player!!", log.ToString());
        Assert.Null(GameObject.Find("PhotonServer"));
    }

    [Fact]
    public void LosingTheServer_OrHavingNone_LoadsMainMenu()
    {
        Joined();
        // processes[0] is the Cloud; its closed socket queues null, which with a nonzero playerId
        // gives OnConnectionFail.
        processes[0].Kill();
        Until(() => Engine.Scene == "mainMenu");
        // The earlier null also cleared peer, so a new connect is tried; refused before any hello,
        // playerId is still 0 and Dispatch sends OnFailedToConnectToPhoton.
        SceneManager.LoadScene("Matching");
        Frames(1);
        Until(() => Engine.Scene == "mainMenu");
    }
}
