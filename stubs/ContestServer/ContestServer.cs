/*
 * Stand-in for the contest server, which cannot be had here. Started as
 *     dotnet run --project stubs/ContestServer -- PORT TEAMID:TOKEN ...
 * it listens on http://127.0.0.1:PORT/ and checks requests against the teams it was given:
 * - GET <any path>/check?type=auth&...&teamId=..&teamToken=.. answers 200 for a known pair, else 401.
 * - POST <any path>/result with the game's JSON body answers 200 when the team is known and the hash
 *   is the SHA-256, in lowercase hex, of "contestId,leagueId,[teamId,teamToken,point],", and prints
 *   the accepted team and point. Anything else gets 400.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

public class ContestServer
{
    readonly HttpListener listener = new HttpListener();
    readonly Dictionary<string, string> teams = new Dictionary<string, string>();
    readonly TextWriter log;

    public ContestServer(int port, IEnumerable<string> pairs, TextWriter log)
    {
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        foreach (string pair in pairs)
        {
            string[] p = pair.Split(new[] { ':' }, 2);
            teams[p[0]] = p[1];
        }
        this.log = log;
    }

    public static void Main(string[] args)
    {
        new ContestServer(int.Parse(args[0]), args.Skip(1), Console.Out).Start();
        Console.WriteLine("Contest server stand-in on http://127.0.0.1:" + args[0] + "/ with " + (args.Length - 1) + " team(s)");
        Thread.Sleep(Timeout.Infinite);
    }

    public void Start()
    {
        listener.Start();
        new Thread(() =>
        {
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                context.Response.StatusCode = Answer(context.Request);
                context.Response.Close();
            }
        }) { IsBackground = true }.Start();
    }

    int Answer(HttpListenerRequest request)
    {
        string path = request.Url.AbsolutePath;
        if (request.HttpMethod == "GET" && path.EndsWith("/check") && request.QueryString["type"] == "auth")
        {
            return Known(request.QueryString["teamId"], request.QueryString["teamToken"]) ? 200 : 401;
        }
        if (request.HttpMethod != "POST" || !path.EndsWith("/result"))
        {
            return 400;
        }
        try
        {
            JObject body = JObject.Parse(new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd());
            JToken result = body["gameResult"][0];
            string teamId = (string)result["teamId"], teamToken = (string)result["teamToken"];
            int point = (int)result["point"];
            string hashed = body["contestId"] + "," + body["leagueId"] + ",[" + teamId + "," + teamToken + "," + point + "],";
            string hash = string.Concat(SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(hashed)).Select(b => b.ToString("x2")));
            if (!Known(teamId, teamToken) || hash != (string)body["hash"])
            {
                return 400;
            }
            log.WriteLine("accepted team " + teamId + " point " + point);
            return 200;
        }
        catch (Exception)
        {
            return 400;
        }
    }

    bool Known(string teamId, string teamToken)
    {
        string token;
        return teamId != null && teams.TryGetValue(teamId, out token) && token == teamToken;
    }
}
