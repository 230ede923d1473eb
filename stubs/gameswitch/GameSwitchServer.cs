// Stand-in for the game-switch server that the boot asks (StackBall_GameLoder.SendGet): a plain HTTP
// server on this machine (127.0.0.1, a free port) that answers GET /api/get_game_switch?game=<id> with
// {"data":"<switch>"}, the switch its setting gives that game ("0" for a game it has no setting for);
// any other request: 404. The setting lists games and switches: "<id>=<switch>[,<id>=<switch>...]".
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public sealed class GameSwitchServer : IDisposable
{
    readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
    readonly Dictionary<string, string> switches = new Dictionary<string, string>();

    /// <summary>The server's address, e.g. http://127.0.0.1:40123.</summary>
    public string Address { get; }

    public GameSwitchServer(string setting)
    {
        foreach (string pair in setting.Split(',', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] kv = pair.Split('=', 2);
            switches[kv[0].Trim()] = kv[1].Trim();
        }
        listener.Start();
        Address = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
        Task.Run(Serve);
    }

    async Task Serve()
    {
        while (true)
        {
            TcpClient client;
            try { client = await listener.AcceptTcpClientAsync(); }
            catch (ObjectDisposedException) { return; }
            catch (SocketException) { return; }
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                string[] request = ((await reader.ReadLineAsync()) ?? "").Split(' ');
                while (!string.IsNullOrEmpty(await reader.ReadLineAsync())) { }
                byte[] answer = Answer(request.Length == 3 ? request : null, out string status);
                byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: application/json\r\nContent-Length: "
                    + answer.Length + "\r\nConnection: close\r\n\r\n");
                await stream.WriteAsync(head);
                await stream.WriteAsync(answer);
            }
        }
    }

    byte[] Answer(string[] request, out string status)
    {
        status = "404 Not Found";
        if (request == null || request[0] != "GET") return new byte[0];
        Uri uri = new Uri(new Uri("http://127.0.0.1/"), request[1]);
        if (uri.AbsolutePath != "/api/get_game_switch") return new byte[0];
        string game = System.Web.HttpUtility.ParseQueryString(uri.Query)["game"] ?? "";
        status = "200 OK";
        return Encoding.UTF8.GetBytes("{\"data\":\"" + (switches.TryGetValue(game, out string value) ? value : "0") + "\"}");
    }

    public void Dispose() { listener.Stop(); }
}
