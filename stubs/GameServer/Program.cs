// Stand-in for the game's servers: starts the HTTP API and the Photon server on loopback.
// Arguments: --port N (HTTP), --photon-port N, --data DIR. Otherwise GAME_SERVER, PHOTON_SERVER and GAME_SERVER_DATA.
using System;
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

public static class Program
{
    public static void Main(string[] args)
    {
        int httpPort = new Uri(Environment.GetEnvironmentVariable("GAME_SERVER") ?? "http://127.0.0.1:5080").Port;
        int photonPort = new Uri("tcp://" + (Environment.GetEnvironmentVariable("PHOTON_SERVER") ?? "127.0.0.1:5055")).Port;
        string dataDir = Environment.GetEnvironmentVariable("GAME_SERVER_DATA") ?? Path.Combine("data", "server");
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--port")
            {
                httpPort = int.Parse(args[i + 1]);
            }
            else if (args[i] == "--photon-port")
            {
                photonPort = int.Parse(args[i + 1]);
            }
            else if (args[i] == "--data")
            {
                dataDir = args[i + 1];
            }
            else
            {
                Console.WriteLine("unknown argument " + args[i] + " (use --port N, --photon-port N, --data DIR)");
                return;
            }
        }

        GameServer.Store.Load(Path.GetFullPath(dataDir));
        Console.WriteLine("[Server] data folder " + GameServer.Store.DataDir);

        WebApplicationBuilder builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        builder.WebHost.UseUrls("http://127.0.0.1:" + httpPort);
        WebApplication app = builder.Build();
        GameServer.HttpApi.UseRequestLog(app);
        GameServer.HttpApi.Map(app);

        GameServer.RoomPlugins.Register("RankingFightPlugin", () => new GameServer.RankingFightPlugin());
        GameServer.RoomPlugins.Register("PropsFightPlugin", () => new GameServer.PropsFightPlugin());
        GameServer.RoomPlugins.Register("FriendFightPlugin", () => new GameServer.FriendFightPlugin());
        GameServer.PhotonServer.Start(photonPort);
        app.Start();
        Console.WriteLine("[Server] HTTP on http://127.0.0.1:" + httpPort + ", Photon on 127.0.0.1:" + photonPort);
        app.WaitForShutdown();
    }
}
