// Stand-in for the game's reward server: a small HTTP server on 127.0.0.1 that answers the form
// posted to /GameData/GameReward.aspx (idx and gameid) with the reward waiting for that idx and
// game. Rewards come from a plain file, a line "IDX GAMEID AMOUNT" each; a paid reward leaves the
// file, so each is paid once and 0 is answered after.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Web;

public class RewardServer : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    readonly string rewardsFile;
    readonly object fileLock = new object();

    public RewardServer(string rewardsFile, int port)
    {
        this.rewardsFile = rewardsFile;
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        Task.Run(Serve);
    }

    public static void Main(string[] args)
    {
        using (new RewardServer(args[0], int.Parse(args[1])))
        {
            Console.WriteLine($"reward server on 127.0.0.1:{args[1]}, rewards from {args[0]}");
            Task.Delay(-1).Wait();
        }
    }

    async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await listener.GetContextAsync(); }
            catch (Exception) { return; }
            using (var response = context.Response)
            {
                if (context.Request.HttpMethod != "POST" || context.Request.Url.AbsolutePath != "/GameData/GameReward.aspx")
                {
                    response.StatusCode = 404;
                    continue;
                }
                var form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
                var body = System.Text.Encoding.UTF8.GetBytes(TakeReward(form["idx"], form["gameid"]).ToString());
                response.OutputStream.Write(body, 0, body.Length);
            }
        }
    }

    /// <summary>The reward waiting for the device and game, removed from the file; 0 if none.</summary>
    int TakeReward(string idx, string gameId)
    {
        lock (fileLock)
        {
            var lines = File.Exists(rewardsFile) ? File.ReadAllLines(rewardsFile).ToList() : new System.Collections.Generic.List<string>();
            int index = lines.FindIndex(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries) is var w && w.Length == 3 && w[0] == idx && w[1] == gameId);
            if (index < 0) return 0;
            int amount = int.Parse(lines[index].Split(' ', StringSplitOptions.RemoveEmptyEntries)[2]);
            lines.RemoveAt(index);
            File.WriteAllLines(rewardsFile, lines);
            return amount;
        }
    }

    public void Dispose() => listener.Close();
}
