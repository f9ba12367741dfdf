// Stand-in for the game's score and flag web server: an HTTP server on 127.0.0.1 that keeps the
// entries it is sent in memory. Host names are ignored and paths match without regard to case.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Leaderboard
{
    public class LeaderboardServer : IDisposable
    {
        /// <summary>The setting that names the country answered for ScoreModule=1.</summary>
        public const string CountrySetting = "LEADERBOARD_COUNTRY";
        static readonly byte[] blankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAQAAAAECAYAAACp8Z5+AAAADElEQVR42mNgoBwAAABEAAHpHptRAAAAAElFTkSuQmCC");
        readonly HttpListener listener = new HttpListener();
        readonly List<(string name, string country, int score)> entries = new List<(string, string, int)>();

        public string BaseUrl { get; }

        /// <summary>Starts on a free loopback port.</summary>
        public LeaderboardServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUrl = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(BaseUrl + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                var (status, body) = Answer(context.Request);
                context.Response.StatusCode = status;
                context.Response.OutputStream.Write(body);
                context.Response.Close();
            }
        }

        (int, byte[]) Answer(HttpListenerRequest request)
        {
            var path = request.Url.AbsolutePath.ToLowerInvariant();
            var query = request.QueryString;
            if (path == "/score/toptenscore.aspx")
                return (200, Encoding.UTF8.GetBytes(query["ScoreModule"] == "1" ? Environment.GetEnvironmentVariable(CountrySetting) ?? "Other"
                    : query["Name"] != null ? Submit(query["Name"], query["Country"], int.Parse(query["Score"]))
                    : TopTen(int.Parse(query["ecount"] ?? "10"))));
            if (path == "/countryflag/getflag.aspx")
                return (200, Encoding.UTF8.GetBytes("http://" + request.Url.Authority + "/flags/" + query["country"] + ".png"));
            if (path.StartsWith("/flags/") && path.EndsWith(".png"))
                return (200, blankPng);
            return (404, Array.Empty<byte>());
        }

        /// <summary>The top entries by score, highest first, each "name#country#score&lt;br/&gt;".</summary>
        string TopTen(int count)
        {
            lock (entries)
                return string.Concat(Ranked().Take(count).Select(e => e.name + "#" + e.country + "#" + e.score + "<br/>"));
        }

        /// <summary>Stores the entry; answers "topName#topCountry#topScore#rank&lt;br/&gt;", rank 0 outside the top ten.</summary>
        string Submit(string name, string country, int score)
        {
            lock (entries)
            {
                var entry = (name, country, score);
                entries.Add(entry);
                var ranked = Ranked();
                int place = ranked.IndexOf(entry) + 1;
                var top = ranked[0];
                return top.name + "#" + top.country + "#" + top.score + "#" + (place <= 10 ? place : 0) + "<br/>";
            }
        }

        List<(string name, string country, int score)> Ranked() => entries.OrderByDescending(e => e.score).ToList();

        public void Dispose() => listener.Close();
    }
}
