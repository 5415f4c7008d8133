/*
 * Each test runs a script of commands through Game (with a new guest, the previous device, or a
 * fixed one) and gets back one text dump per "show", each starting with "scene N" and listing
 * widget paths with their values. Logged.During captures the log written while its action runs,
 * and server answers and errors that never reach the screen show up there. Splitting the dump on
 * "scene " separates the shows. The first piece is whatever came before the first show, so the
 * shows themselves start at index 1.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

[Collection("game")]
public class ShopTests
{
	/// <summary>
	/// Path prefix of the first chip row; later clones of the same row carry a "#n" suffix after
	/// "(Clone)".
	/// </summary>
	const string Row = "ShopController/contentParent/ShopChipItem(Clone)";
	/// <summary>
	/// Click command on the first tool row; callers append "/button" to press its buy button.
	/// </summary>
	const string Tool = "click ToolController/contentParent/ToolsItem(Clone)";

	[Fact]
	public void ShopListsWhatIsSoldForMoneyAndGoesBack()
	{
		// The second show comes after Back, so the same dump also holds the menu.
		string screen = Game.AsNewGuest("call MenuController.Shop", "wait 1", "show", "call ShopController.Back", "wait 1", "show");
		Assert.Contains(Row + "/name: Chips 800K", screen);
		Assert.Contains(Row + "/price: $0.99", screen);
		Assert.Contains(Row + "/image: Textures/Shop/Chips 800K", screen);
		Assert.Contains(Row + "#11/name: Gift Package", screen);
		// 12 goods and 4 currency packs; the goods bought with muffins are not sold here.
		Assert.Equal(16, Regex.Matches(screen, "ShopChipItem\\(Clone\\)(#\\d+)?/name").Count);
		// Comes from the show after Back: the menu is scene 1.
		Assert.Contains("scene 1", screen);
	}

	[Fact]
	public void BuyIsAnsweredUnpaidAndCreditsNothing()
	{
		// The purchase comes back unpaid, so it ends in a toast and no chips; the profile opened
		// afterwards confirms the balance.
		string screen = Game.AsNewGuest("call MenuController.Shop", "wait 1", "call ShopChipItem[6].Buy", "wait 0.5", "show",
			"call ShopController.Back", "wait 1", "call MenuController.Profile", "wait 1", "show");
		Assert.Contains("Toast/gameObject/text: Payment for Coin 16 was not completed", screen);
		// 1.000.000 is a new guest's starting balance, unchanged by the failed purchase.
		Assert.Contains("DetailProfileController/chip: 1.000.000", screen);
	}

	[Fact]
	public void ToolsListTheServersShopAndGoBackToTheShop()
	{
		// The tool list opened from the menu goes back to scene 7, the shop, not the menu.
		string screen = Game.AsNewGuest("call MenuController.TapTool", "wait 1", "show", "call ToolController.Back", "wait 1", "show");
		Assert.Contains("ToolsItem(Clone)/name: 500K Chips", screen);
		Assert.Contains("ToolsItem(Clone)/price: 10", screen);
		Assert.Contains("ToolsItem(Clone)#2/name: VIP Card", screen);
		Assert.Contains("ToolsItem(Clone)#2/price: 200", screen);
		// A new guest owns no coins, which the too-few-coins test relies on.
		Assert.Contains("ToolController/coin: 0", screen);
		Assert.Contains("scene 7", screen);
	}

	// The tests' own user with 16 coins (coins come only from a purchase).
	[Fact]
	public void BuyingAToolPaysCoinsCreditsItsChipsAndListsItInTheProfile()
	{
		// shows[1] is the tool screen after the purchase, shows[2] the profile's tools tab,
		// shows[3] its payment tab and shows[4] the plain profile tab.
		string[] shows = Game.As(ServerFixture.COINS, "call MenuController.TapTool", "wait 1", Tool + "/button", "wait 1", "show",
			"call ToolController.Back", "wait 1", "call ShopController.Back", "wait 1", "call MenuController.Profile", "wait 1",
			"call DetailProfileController.TapTools", "wait 1", "show", "call DetailProfileController.TapPayment", "wait 1", "show",
			"call DetailProfileController.TapProfile", "show").Split("scene ");
		Assert.Contains("Toast/gameObject/text: success buy tool", shows[1]);
		// 16 coins minus the tool's price of 10 leaves 6.
		Assert.Contains("ToolController/coin: 6", shows[1]);
		// 500K above the 1.000.000 balance that the unpaid-purchase test checks.
		Assert.Contains("DetailProfileController/chip: 1.500.000", shows[2]);
		Assert.Contains("toolsPanel/Tools User Item(Clone)/text: Chip Bag", shows[2]);
		// Each profile tab shows only its own panel; TapProfile hides both, which is why the last
		// dump has no "Panel" at all.
		Assert.DoesNotContain("paymentPanel", shows[2]);
		Assert.Contains("paymentPanel/Payment Item(Clone)/name: COIN", shows[3]);
		Assert.Contains("paymentPanel/Payment Item(Clone)/message: 500K Chips for 10 coins", shows[3]);
		Assert.DoesNotContain("toolsPanel", shows[3]);
		Assert.DoesNotContain("Panel", shows[4]);
	}

	[Fact]
	public void TooFewCoinsGetsTheServersErrorAndBuysNothing()
	{
		string screen = null;
		// The guest has 0 coins against a price of 10, so the server's refusal only reaches the
		// log.
		string log = Logged.During(() => screen = Game.AsNewGuest("call MenuController.TapTool", "wait 1", Tool + "/button", "wait 1", "show",
			"call ToolController.Back", "wait 1", "call ShopController.Back", "wait 1", "call MenuController.Profile", "wait 1",
			"call DetailProfileController.TapTools", "wait 1", "show"));
		Assert.Contains("\"not enough coins\"", log);
		Assert.DoesNotContain("success buy tool", screen);
		Assert.Contains("ToolController/coin: 0", screen);
		Assert.Contains("DetailProfileController/chip: 1.000.000", screen);
		Assert.DoesNotContain("Tools User Item", screen);
	}
}
