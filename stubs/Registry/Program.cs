// Stand-in for the registration (server list) web service that the game posts to: stores, refreshes,
// expires and lists games and compares versions, answering plain text and printing each call.
// Usage: Registry PORT [CURRENT_VERSION]; it listens on 127.0.0.1, and the game reaches it through http_proxy.
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;

// Each accepted connection is served on its own task, which reads the request line and headers,
// takes a form body of Content-Length characters, picks the call from the last path segment and
// answers under a lock on the shared game table, keyed by the posted ip, before closing.
int port = int.Parse(args[0]);
string current = args.Length > 1 ? args[1] : "0.0.1";
string[] keys = { "ip", "port", "game", "version", "players" };
Dictionary<string, Dictionary<string, string>> games = new Dictionary<string, Dictionary<string, string>>();
Dictionary<string, DateTime> seen = new Dictionary<string, DateTime>();
TcpListener listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine("registry on 127.0.0.1:" + port + ", current version " + current);
while (true)
{
	TcpClient client = await listener.AcceptTcpClientAsync();
	_ = Task.Run(() => Serve(client));
}

void Serve(TcpClient client)
{
	using (client)
	{
		NetworkStream stream = client.GetStream();
		StreamReader reader = new StreamReader(stream, Encoding.ASCII);
		string request = reader.ReadLine() ?? string.Empty, header;
		int length = 0;
		while (!string.IsNullOrEmpty(header = reader.ReadLine()))
			if (header.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) length = int.Parse(header.Substring(15).Trim());
		char[] body = new char[length];
		for (int read = 0, n = 1; read < length && n > 0; read += n) n = reader.Read(body, read, length - read);
		Dictionary<string, string> form = new string(body).TrimEnd('\0').Split('&', StringSplitOptions.RemoveEmptyEntries)
			.Select(p => p.Split('=', 2)).ToDictionary(p => WebUtility.UrlDecode(p[0]), p => p.Length > 1 ? WebUtility.UrlDecode(p[1]) : string.Empty);
		string call = request.Split(' ').ElementAtOrDefault(1)?.Split('?')[0].Split('/').Last() ?? string.Empty;
		(string status, string answer) = Answer(call, form);
		Console.WriteLine(call + " " + string.Join("&", form.Where(p => p.Key != "auth").Select(p => p.Key + "=" + p.Value)) + " -> " + answer);
		byte[] bytes = Encoding.UTF8.GetBytes(answer);
		stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: text/plain\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n"));
		stream.Write(bytes);
	}
}

(string, string) Answer(string call, Dictionary<string, string> form)
{
	if (string.IsNullOrEmpty(form.GetValueOrDefault("auth"))) return ("403 Forbidden", "refused: no auth");
	lock (games)
	{
		// A game not kept alive for 60 seconds drops off the list.
		foreach (string ip in seen.Where(s => DateTime.UtcNow - s.Value > TimeSpan.FromSeconds(60)).Select(s => s.Key).ToList())
		{
			games.Remove(ip);
			seen.Remove(ip);
		}
		string address = form.GetValueOrDefault("ip", string.Empty);
		switch (call)
		{
			case "setServer.php":
				games[address] = keys.ToDictionary(k => k, k => form.GetValueOrDefault(k, string.Empty));
				seen[address] = DateTime.UtcNow;
				return ("200 OK", "succes");
			case "keepAlive.php":
				if (!games.ContainsKey(address)) return ("200 OK", "unknown server");
				games[address]["players"] = form.GetValueOrDefault("players", games[address]["players"]);
				seen[address] = DateTime.UtcNow;
				return ("200 OK", "succes");
			case "getServer.php":
				return ("200 OK", JsonSerializer.Serialize(games.Values));
			case "checkVersion.php":
				return ("200 OK", form.GetValueOrDefault("version") == current ? "true" : "false");
		}
	}
	return ("404 Not Found", "unknown call");
}
