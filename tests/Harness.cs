using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the server stand-in once for every test, on a free port of this machine, with the
// shipped seed and the tests' own users.
public class ServerFixture : IDisposable
{
	// Coins and VIP status come only from a purchase, which the store stand-in never completes, so
	// the tests that need them bring these users: one with 16 coins, one VIP with a friend (U0002).
	public const string COINS = "02:00:00:00:00:10", VIP = "02:00:00:00:00:11";

	readonly Process server;

	public ServerFixture()
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Server.dll")) { RedirectStandardOutput = true, RedirectStandardError = true };
		start.Environment["SERVER_PORT"] = port.ToString();
		var seed = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")), null, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip });
		seed["users"].AsArray().Add(new JsonObject { ["USER_ID"] = "U0010", ["USER_NAME"] = "Coin Tester", ["MAC_ADDRESS"] = COINS, ["USER_MONEY"] = 16 });
		seed["users"].AsArray().Add(new JsonObject { ["USER_ID"] = "U0011", ["USER_NAME"] = "Club Host", ["MAC_ADDRESS"] = VIP, ["USER_STATUS"] = "VIP" });
		seed["friends"].AsArray().Add(new JsonObject { ["USER_ID"] = "U0011", ["USER_FRIEND_ID"] = "U0002", ["FRIEND_STATUS"] = 1 });
		start.Environment["SERVER_DATA"] = Path.GetTempFileName();
		File.WriteAllText(start.Environment["SERVER_DATA"], seed.ToJsonString());
		server = Process.Start(start);
		server.ErrorDataReceived += (s, e) => { };
		server.BeginErrorReadLine();
		server.StandardOutput.ReadLine();
		Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:" + port);
		Environment.SetEnvironmentVariable("GAME_DATA", Directory.CreateTempSubdirectory("game-data").FullName);
	}

	public void Dispose() { server.Kill(); }
}

[CollectionDefinition("game")]
public class GameCollection : ICollectionFixture<ServerFixture> { }

// Runs the program as its start does, on a console script, and gives back what it printed.
public static class Game
{
	public static string Run(int scene, params string[] commands)
	{
		PhotonNetwork.room = null;
		var output = new StringWriter();
		Player.output = output;
		Player.Run(Program.scenes, scene, new StringReader(string.Join("\n", commands)));
		return output.ToString();
	}

	// A new device, so a new guest; the script then runs from the Menu.
	public static string AsNewGuest(params string[] commands)
	{
		return As("02:" + Guid.NewGuid().ToString("N").Substring(0, 10), commands);
	}

	// Logs in from the device with this MAC address; the script then runs from the Menu.
	public static string As(string mac, params string[] commands)
	{
		Environment.SetEnvironmentVariable("DEVICE_MAC", mac);
		return AsGuest(commands);
	}

	// Asks the server stand-in directly, for what no screen shows or no second player can do here:
	// a POST of the fields given as name, value pairs, or a GET without fields.
	public static byte[] Server(string path, params string[] fields)
	{
		var form = new List<KeyValuePair<string, string>>();
		for (int i = 0; i < fields.Length; i += 2) form.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
		using var http = new HttpClient();
		string url = Environment.GetEnvironmentVariable("GAME_SERVER") + "/" + path;
		var reply = (form.Count > 0 ? http.PostAsync(url, new FormUrlEncodedContent(form)) : http.GetAsync(url)).Result;
		return reply.EnsureSuccessStatusCode().Content.ReadAsByteArrayAsync().Result;
	}

	// The logged-in user as the server stand-in keeps it.
	public static JsonNode ServerUser()
	{
		return JsonNode.Parse(Server("api/user/get_user_by_id", "user_id", App.userId));
	}

	public static string AsGuest(params string[] commands)
	{
		string[] login = { "call LoginController.LoginGuest", "wait 2" };
		return Run(0, Concat(login, commands));
	}

	static string[] Concat(string[] a, string[] b)
	{
		string[] all = new string[a.Length + b.Length];
		a.CopyTo(all, 0);
		b.CopyTo(all, a.Length);
		return all;
	}
}

// What Debug.Log wrote (standard error) while the script ran.
static class Logged
{
	public static string During(Action run)
	{
		TextWriter old = Console.Error;
		var log = new StringWriter();
		Console.SetError(log);
		try { run(); } finally { Console.SetError(old); }
		return log.ToString();
	}
}
