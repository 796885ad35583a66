// Stand-in for the game studio's passcode server: answers GET /code?game=..&device=..&code=..
// with the rewards of the code from its JSON file, once per device, and an error for anything else.
// Usage: dotnet run --project stubs/CodeServer -- [port, default 5089] [codes file, default codes.json beside the program]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;

class Reward
{
    public int coins { get; set; }
    public int gems { get; set; }
    public string hat { get; set; } = "";
    public string toy { get; set; } = "";
}

static class Program
{
    static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 5089;
        string codesPath = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "codes.json");
        Dictionary<string, Reward> codes = new Dictionary<string, Reward>(
            JsonSerializer.Deserialize<Dictionary<string, Reward>>(File.ReadAllText(codesPath)),
            StringComparer.OrdinalIgnoreCase);
        HashSet<string> redeemed = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://localhost:" + port + "/");
        listener.Start();
        Console.WriteLine("Passcode server on http://localhost:" + port + "/ with " + codes.Count + " codes from " + codesPath);

        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            HttpListenerRequest request = context.Request;
            string code = request.QueryString["code"];
            Reward reward;
            object answer;
            if (request.HttpMethod == "GET" && request.Url.AbsolutePath == "/code" && code != null && codes.TryGetValue(code, out reward)
                && redeemed.Add(request.QueryString["device"] + "/" + code))
                answer = new { response = reward };
            else
                answer = new { error = new { code = 404, message = "Invalid code" } };
            Console.WriteLine(request.HttpMethod + " " + request.Url.PathAndQuery);

            byte[] body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(answer));
            context.Response.StatusCode = 200;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }
}
