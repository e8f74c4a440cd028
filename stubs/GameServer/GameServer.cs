// Stand-in for the online game server: a small HTTP/1.1 loop on 127.0.0.1 answering from a Store.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public sealed class GameServer : IDisposable
{
	readonly TcpListener listener;
	readonly Store store = new Store();

	GameServer(int port)
	{
		listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Port = ((IPEndPoint)listener.LocalEndpoint).Port;
		Task.Run(AcceptLoop);
	}

	// The port it listens on (the one chosen by the system when started on port 0).
	public int Port { get; }

	// Starts listening on 127.0.0.1:port; port 0 picks a free one. Dispose stops it.
	public static GameServer Start(int port)
	{
		return new GameServer(port);
	}

	public void Dispose()
	{
		listener.Stop();
	}

	async Task AcceptLoop()
	{
		while (true)
		{
			TcpClient client;
			try
			{
				client = await listener.AcceptTcpClientAsync().ConfigureAwait(false);
			}
			catch (Exception)
			{
				return;
			}
			_ = Task.Run(() => Serve(client));
		}
	}

	void Serve(TcpClient client)
	{
		using (client)
		{
			try
			{
				NetworkStream stream = client.GetStream();
				string head;
				byte[] body;
				if (!ReadRequest(stream, out head, out body))
				{
					return;
				}
				string[] lines = head.Split("\r\n");
				string[] requestLine = lines[0].Split(' ');
				string target = requestLine.Length > 1 ? requestLine[1] : "/";
				int q = target.IndexOf('?');
				string path = q < 0 ? target : target.Substring(0, q);
				Dictionary<string, string> fields = new Dictionary<string, string>();
				if (q >= 0)
				{
					ParseFields(target.Substring(q + 1), fields);
				}
				ParseFields(Encoding.UTF8.GetString(body), fields);
				int status;
				string answer = store.Handle(path, fields, out status);
				byte[] content = Encoding.UTF8.GetBytes(answer);
				string reason = status == 200 ? "OK" : "Not Found";
				string header = "HTTP/1.1 " + status + " " + reason + "\r\n"
					+ "Content-Type: " + (status == 200 ? "application/json" : "text/plain") + "; charset=utf-8\r\n"
					+ "Content-Length: " + content.Length + "\r\n"
					+ "Connection: close\r\n\r\n";
				byte[] headerBytes = Encoding.ASCII.GetBytes(header);
				stream.Write(headerBytes, 0, headerBytes.Length);
				stream.Write(content, 0, content.Length);
				stream.Flush();
			}
			catch (IOException)
			{
			}
		}
	}

	// Reads the request line and headers, then a body of Content-Length bytes.
	static bool ReadRequest(Stream stream, out string head, out byte[] body)
	{
		head = null;
		body = new byte[0];
		MemoryStream received = new MemoryStream();
		byte[] buffer = new byte[4096];
		int headEnd = -1;
		while (headEnd < 0)
		{
			int n = stream.Read(buffer, 0, buffer.Length);
			if (n <= 0)
			{
				return false;
			}
			received.Write(buffer, 0, n);
			headEnd = IndexOfBlankLine(received.GetBuffer(), (int)received.Length);
		}
		byte[] all = received.ToArray();
		head = Encoding.ASCII.GetString(all, 0, headEnd);
		int length = 0;
		foreach (string line in head.Split("\r\n"))
		{
			int colon = line.IndexOf(':');
			if (colon > 0 && line.Substring(0, colon).Trim().Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
			{
				length = int.Parse(line.Substring(colon + 1).Trim());
			}
		}
		body = new byte[length];
		int have = Math.Min(length, all.Length - (headEnd + 4));
		Array.Copy(all, headEnd + 4, body, 0, have);
		while (have < length)
		{
			int n = stream.Read(body, have, length - have);
			if (n <= 0)
			{
				return false;
			}
			have += n;
		}
		return true;
	}

	static int IndexOfBlankLine(byte[] data, int count)
	{
		for (int i = 0; i + 3 < count; i++)
		{
			if (data[i] == '\r' && data[i + 1] == '\n' && data[i + 2] == '\r' && data[i + 3] == '\n')
			{
				return i;
			}
		}
		return -1;
	}

	static void ParseFields(string encoded, Dictionary<string, string> fields)
	{
		foreach (string pair in encoded.Split('&', StringSplitOptions.RemoveEmptyEntries))
		{
			int eq = pair.IndexOf('=');
			string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
			string value = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
			fields[key] = value;
		}
	}
}
