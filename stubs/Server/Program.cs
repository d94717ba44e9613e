// Plain stand-in for the game server: start-up, arguments and the console (kick USERID, quit).
using System;
using System.IO;
using System.Threading;

namespace GameServerStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 10002;
            int http = 10080;
            string config = null;
            int roomSize = 2;
            for (int i = 0; i < args.Length; i++)
            {
                string value = i + 1 < args.Length ? args[i + 1] : null;
                switch (args[i])
                {
                    case "--port": port = int.Parse(value); i++; break;
                    case "--http": http = int.Parse(value); i++; break;
                    case "--config": config = value; i++; break;
                    case "--room-size": roomSize = int.Parse(value); i++; break;
                    default:
                        Console.Error.WriteLine("usage: Server [--port 10002] [--http 10080] [--config DIR] [--room-size 2]");
                        return 2;
                }
            }
            if (roomSize < 1)
            {
                Console.Error.WriteLine("--room-size must be at least 1");
                return 2;
            }
            config = Path.GetFullPath(config ?? FindConfig());
            if (!Directory.Exists(config))
            {
                Console.Error.WriteLine("config folder not found: " + config);
            }

            GameServer server = new GameServer(roomSize, config);
            try
            {
                server.Start(port, http);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("cannot listen: " + e.Message);
                return 1;
            }
            Console.WriteLine($"listening on 127.0.0.1:{port} (http 127.0.0.1:{http})");

            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                {
                    continue;
                }
                if (words[0] == "quit")
                {
                    return 0;
                }
                if (words[0] == "kick" && words.Length == 2 && long.TryParse(words[1], out long userId))
                {
                    Console.WriteLine(server.Kick(userId) ? $"kicked {userId}" : $"no session {userId}");
                    continue;
                }
                Console.WriteLine("commands: kick USERID, quit");
            }
            // stdin closed: keep serving until the process is stopped.
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        // The "config" folder of the current directory or the nearest parent that has one.
        private static string FindConfig()
        {
            for (DirectoryInfo dir = new DirectoryInfo(Directory.GetCurrentDirectory()); dir != null; dir = dir.Parent)
            {
                string candidate = Path.Combine(dir.FullName, "config");
                if (Directory.Exists(candidate))
                {
                    return candidate;
                }
            }
            return "config";
        }
    }
}
