using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

[Collection("game")]
public class LoginTests
{
	// A second start with the same MAC address is the same user.
	[Fact]
	public void GuestLoginShowsTheUserInTheMenu()
	{
		string screen = Game.AsNewGuest("show"), second = Game.AsGuest("show");
		Assert.Contains("scene 1", screen);
		string name = Regex.Match(screen, "MenuController/username: Guest \\d+\n").Value;
		Assert.NotEmpty(name);
		Assert.Contains(name, second);
		Assert.Contains("MenuController/chip: 1.000.000", screen);
		Assert.Contains("MenuController/level: LEVEL : 1", screen);
		Assert.Contains("MenuController/winLose: WIN : 0 , LOSE : 0", screen);
	}

	// The server refuses the unknown account; the code then posts create_user and logs in again.
	[Fact]
	public void FacebookLoginCreatesTheAccountThenShowsItsName()
	{
		Environment.SetEnvironmentVariable("FB_ID", "7" + DateTime.Now.Ticks);
		Environment.SetEnvironmentVariable("FB_NAME", "Face Tester");
		string screen = Game.Run(0, "call LoginController.LoginFacebook", "wait 3", "show");
		Assert.Contains("scene 1", screen);
		Assert.Contains("MenuController/username: Face Tester", screen);

		// An account without an email (an empty FB_EMAIL, left out of /me) signs up too.
		Environment.SetEnvironmentVariable("FB_ID", "8" + DateTime.Now.Ticks);
		Environment.SetEnvironmentVariable("FB_EMAIL", "");
		screen = Game.Run(0, "call LoginController.LoginFacebook", "wait 3", "show");
		Environment.SetEnvironmentVariable("FB_EMAIL", null);
		Assert.Contains("scene 1", screen);

		// A server that answers a page that is not JSON: the login closes its loading panel.
		var free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		string server = Environment.GetEnvironmentVariable("GAME_SERVER"), page = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		var http = new HttpListener();
		http.Prefixes.Add(page + "/");
		http.Start();
		System.Threading.Tasks.Task.Run(() => { while (true) http.GetContext().Response.Close(Encoding.UTF8.GetBytes("<html>error</html>"), false); });
		Environment.SetEnvironmentVariable("GAME_SERVER", page);
		Game.Run(0, "call LoginController.LoginFacebook", "wait 3");
		Environment.SetEnvironmentVariable("GAME_SERVER", server);
		http.Close();
		Assert.False(Loading.self.IsActive());
	}

	[Fact]
	public void LanguageChosenBeforeLoginLocalisesTheMenu()
	{
		string screen = Game.Run(0, "call LoginController.SetLanguage 1", "call LoginController.LoginGuest", "wait 2", "show");
		App.language = 0;
		Assert.Matches("level: TINGKATAN : \\d+", screen);
		Assert.Matches("winLose: MENANG : \\d+ , KALAH : \\d+", screen);
	}

	[Fact]
	public void SettingAndSupportOpenTheirScenesAndSettingReturnsToLogin()
	{
		string setting = Game.Run(0, "call LoginController.Setting", "wait 1", "show", "call SettingController.Back", "wait 1", "show");
		Assert.StartsWith("scene 4", setting);
		Assert.Contains("\nscene 0", setting);
		Assert.StartsWith("scene 12", Game.Run(0, "call LoginController.Support", "wait 1", "show"));
	}
}
