/*
 * Pins App.GetFormatedNumber's output: the long overload dot-groups 123456 but shortens millions
 * and billions, while the int overload already shortens thousands.
 */
using Xunit;

public class AppTests
{
	[Fact]
	public void FormatedNumberDotsSmallLongsAndShortensTheRest()
	{
		Assert.Equal("123.456", App.GetFormatedNumber(123456L));
		Assert.Equal("12.3M", App.GetFormatedNumber(12345678L));
		Assert.Equal("1.9B", App.GetFormatedNumber(1990000000L));
		Assert.Equal("2.5K", App.GetFormatedNumber(2500));
		Assert.Equal("999", App.GetFormatedNumber(999));
	}
}
