// Stand-in for the Facebook SDK, a sign-in service that is not rebuilt: FB.Init answers at once,
// FB.Login signs in a local account whose id, name and email come from the settings FB_ID,
// FB_NAME and FB_EMAIL, and FB.API("/me...") answers that account as JSON. An empty FB_EMAIL is
// an account without an email (or that refused the email permission): /me then leaves it out.
using System;
using System.Collections.Generic;
using System.Text.Json;

public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isUnityShown);
public delegate void FacebookDelegate(FBResult result);

public enum HttpMethod { GET, POST, DELETE }

public class FBResult
{
	public string Error { get; private set; }
	public string Text { get; private set; }
	public FBResult(string text, string error) { Text = text; Error = error; }
}

public static class FB
{
	public static bool IsLoggedIn { get; private set; }
	public static string UserId { get; private set; } = string.Empty;
	public static string AccessToken { get; private set; } = string.Empty;

	static string Setting(string name, string fallback) { return Environment.GetEnvironmentVariable(name) ?? fallback; }

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity) { onInitComplete(); }

	public static void Login(string scope, FacebookDelegate callback)
	{
		IsLoggedIn = true;
		UserId = Setting("FB_ID", "100000000000001");
		AccessToken = "local-" + UserId;
		callback(new FBResult("{\"user_id\":\"" + UserId + "\"}", null));
	}

	public static void API(string query, HttpMethod method, FacebookDelegate callback)
	{
		if (!IsLoggedIn || !query.StartsWith("/me"))
		{
			callback(new FBResult(null, "not signed in"));
			return;
		}
		var me = new Dictionary<string, string> { { "id", UserId }, { "name", Setting("FB_NAME", "Facebook Player") }, { "email", Setting("FB_EMAIL", "player@example.com") } };
		if (me["email"] == "") me.Remove("email");
		callback(new FBResult(JsonSerializer.Serialize(me), null));
	}
}
