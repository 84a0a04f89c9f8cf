// Stand-in for the Photon Cloud: players, rooms, matching and relay for the PUN stand-in, on 127.0.0.1:PHOTON_PORT.
using System.Net;
using System.Net.Sockets;

int port = int.Parse(Environment.GetEnvironmentVariable("PHOTON_PORT") ?? "5055");
var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine($"Photon Cloud stand-in listening on 127.0.0.1:{port}");
var players = new List<Player>();
var rooms = new List<Room>();
int lastId = 0;
while (true)
{
    var client = listener.AcceptTcpClient();
    new Thread(() => Serve(client)).Start();
}

void Serve(TcpClient client)
{
    Player p;
    lock (players)
    {
        p = new Player(++lastId, new StreamWriter(client.GetStream()) { AutoFlush = true });
        players.Add(p);
        p.Send("hello", p.Id);
        Lobby();
    }
    try
    {
        var reader = new StreamReader(client.GetStream());
        for (string line; (line = reader.ReadLine()) != null;)
            lock (players) Handle(p, line);
    }
    catch (IOException) { }
    lock (players)
    {
        Leave(p);
        players.Remove(p);
        Lobby();
    }
    client.Close();
}

void Handle(Player p, string line)
{
    string[] f = line.Split('\t');
    if (f[0] == "random" && p.Room == null)
    {
        var room = rooms.FirstOrDefault(r => r.Visible && (r.Max == 0 || r.Players.Count < r.Max));
        if (room != null) Join(p, room);
        else p.Send("joinfail");
    }
    else if (f[0] == "create" && p.Room == null)
    {
        string name = f[1] == "" ? Guid.NewGuid().ToString() : f[1];
        // A name already in use gets no reply here, whereas Photon's server answers with an error
        // that PUN passes to OnPhotonCreateRoomFailed.
        if (rooms.All(r => r.Name != name))
        {
            var room = new Room(name, int.Parse(f[2]), f[3] == "True");
            rooms.Add(room);
            Join(p, room);
        }
    }
    else if (f[0] == "rpc" || f[0] == "inst")
    {
        foreach (var other in p.Room?.Players ?? [])
            if (other != p) other.Send(line);
    }
}

void Join(Player p, Room room)
{
    room.Players.Add(p);
    p.Room = room;
    Tell(room);
    foreach (var other in room.Players)
        if (other != p) other.Send("player", p.Id);
    Lobby();
}

void Leave(Player p)
{
    var room = p.Room;
    if (room == null) return;
    room.Players.Remove(p);
    p.Room = null;
    if (room.Players.Count == 0) rooms.Remove(room);
    else Tell(room);
}

// The first in is the master client.
void Tell(Room room)
{
    foreach (var player in room.Players)
        player.Send("room", room.Name, room.Players.Count, room.Max, player == room.Players[0] ? 1 : 0);
}

void Lobby()
{
    string line = string.Join("\t", rooms.Where(r => r.Visible).Select(r => $"{r.Name}\t{r.Players.Count}\t{r.Max}").Prepend(players.Count + "").Prepend("lobby"));
    foreach (var player in players)
        player.Send(line);
}

record Room(string Name, int Max, bool Visible)
{
    public List<Player> Players = new();
}

class Player(int id, StreamWriter writer)
{
    public int Id = id;
    public Room Room;

    public void Send(params object[] fields)
    {
        try { writer.WriteLine(string.Join("\t", fields)); }
        catch (IOException) { }
    }
}
