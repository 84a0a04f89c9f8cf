// Does Unity's part: 60 frames a second, typed keys as Input (one a frame), and a text screen.
using System.Collections.Concurrent;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

Scenes.Register();
UnityEngine.SceneManagement.SceneManager.LoadScene("Matching");
Engine.Frame();

// Without Enter in a terminal.
var keys = new ConcurrentQueue<char>();
new Thread(() =>
{
    for (int c; (c = Console.IsInputRedirected ? Console.In.Read() : Console.ReadKey(true).KeyChar) >= 0;)
        keys.Enqueue((char)c);
}) { IsBackground = true }.Start();

var clock = Stopwatch.StartNew();
string shown = null;
long printed = -30;
for (long frame = 1; ; frame++, clock.Restart())
{
    if (keys.TryDequeue(out char key))
    {
        if (key == 'w') Input.held.Add(KeyCode.W);
        if (key == 's') Input.held.Add(KeyCode.S);
        if (key == ' ') Input.pressed.Add(KeyCode.Space);
        if (key == 'a') Input.mouseX = -1;
        if (key == 'd') Input.mouseX = 1;
    }
    Engine.Frame();
    string screen = string.Join(" | ", new[] { Engine.Scene }
        .Concat(Object.FindObjectsOfType<Text>().Select(t => t.text))
        .Concat(Object.FindObjectsOfType<TakeCheese>().Select(p => $"{p.gameObject.name} {p.transform.position} {Math.Atan2(p.transform.forward.x, p.transform.forward.z) * 180 / Math.PI:F0}°"))
        .Concat(Object.FindObjectsOfType<Cheese>().Select(c => $"{c.gameObject.name} {c.transform.position}")));
    // When it changed, at most twice a second.
    if (screen != shown && frame >= printed + 30)
    {
        Console.WriteLine(shown = screen);
        printed = frame;
    }
    // As Unity's frame rate, without catching up.
    Thread.Sleep(Math.Max(0, 1000 / 60 - (int)clock.ElapsedMilliseconds));
}
