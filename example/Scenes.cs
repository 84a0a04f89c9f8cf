// Does Unity's part: the scenes and prefabs, built in code (Unity keeps them as asset files).
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    public static void Register()
    {
        PhotonNetwork.PrefabPool = new Prefabs();
        // Each scene is an action that Engine.Frame runs after removing the objects not kept by
        // DontDestroyOnLoad; the key is the name given to SceneManager.LoadScene.
        Engine.Scenes["Matching"] = () =>
        {
            new GameObject("PhotonServer").AddComponent<PhotonServer>();
            var matchingManager = new GameObject("MatchingManager").AddComponent<MatchingManager>();
            var text = new GameObject("PlayerNumText").AddComponent<Text>();
            // Set looks the private field up by its exact name, so renaming matchingManager in
            // PlayerNumText makes GetField return null and this line throw.
            Set(text.gameObject.AddComponent<PlayerNumText>(), "matchingManager", matchingManager);
        };
        Engine.Scenes["Game"] = () =>
        {
            new GameObject("GameManager").AddComponent<GameManager>();
            // The fixed view id 1 is the same on every client, so a relayed TimeManager RPC finds
            // the peer's TimeManager; player views get playerId * 1000 + n, at least 1001.
            var view = new GameObject("TimeManager").AddComponent<PhotonView>();
            view.viewID = 1;
            var timeManager = view.gameObject.AddComponent<TimeManager>();
            Set(timeManager, "MyPhotonView", view);
            var text = new GameObject("TimerText").AddComponent<Text>();
            var timerUI = text.gameObject.AddComponent<TimerUI>();
            Set(timerUI, "timeManager", timeManager);
            Set(timerUI, "timeText", text);
            for (int i = 0; i < 3; i++)
            {
                // The tag is what GameObject.FindGameObjectsWithTag matches; i = 0, 1, 2 gives x =
                // -2, 0, 2 at z = 2, so Cheese1 sits at (0, 0, 2).
                var cheese = new GameObject("Cheese" + i) { tag = "Cheese" };
                cheese.transform.position = new Vector3(i * 2 - 2, 0, 2);
                cheese.AddComponent<Cheese>();
            }
        };
        Engine.Scenes["mainMenu"] = () => { };
    }

    // Sets a [SerializeField] field, as Unity's serializer does.
    public static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    class Prefabs : IPunPrefabPool
    {
        public GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation)
        {
            // Named after the id without its "Prefab/" prefix, e.g. "Prefab/Cat" gives "Cat", the
            // name the tests look for; an id shorter than the prefix throws.
            var root = new GameObject(prefabId.Substring("Prefab/".Length));
            root.transform.position = position;
            root.transform.rotation = rotation;
            var view = root.AddComponent<PhotonView>();
            var rigid = root.AddComponent<Rigidbody>();
            var camera = new GameObject("Main Camera").AddComponent<Camera>();
            camera.transform.parent = root.transform;
            camera.transform.localPosition = new Vector3(0, 2, -4);
            var model = new GameObject("Model");
            model.transform.parent = root.transform;
            model.AddComponent<Animator>();
            var controller = root.AddComponent<PlayerController>();
            controller.minimumSpeed = -0.3f;
            controller.maximumSpeed = 0.3f;
            Set(controller, "myPV", view);
            Set(controller, "myView", camera);
            Set(controller, "myRigid", rigid);
            root.AddComponent<TakeCheese>();
            return root;
        }

        /// <summary>
        /// Object.Destroy only queues the object; it is removed at the end of the current
        /// Engine.Frame.
        /// </summary>
        public void Destroy(GameObject gameObject) => UnityEngine.Object.Destroy(gameObject);
    }
}
