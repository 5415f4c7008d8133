using System;
using Xunit;

[Collection("game")]
public class LoginTests
{
	[Fact]
	public void GuestLoginShowsTheUserInTheMenu()
	{
		string screen = Game.AsNewGuest("show");
		Assert.Contains("scene 1", screen);
		Assert.Matches("MenuController/username: Guest \\d+", screen);
		Assert.Contains("MenuController/chip: 1.000.000", screen);
		Assert.Contains("MenuController/level: LEVEL : 1", screen);
		Assert.Contains("MenuController/winLose: WIN : 0 , LOSE : 0", screen);
	}
}
