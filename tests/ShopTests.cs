using System;
using System.Text.RegularExpressions;
using Xunit;

[Collection("game")]
public class ShopTests
{
	const string Row = "ShopController/contentParent/ShopChipItem(Clone)";
	const string Tool = "click ToolController/contentParent/ToolsItem(Clone)";

	[Fact]
	public void ShopListsWhatIsSoldForMoneyAndGoesBack()
	{
		string screen = Game.AsNewGuest("call MenuController.Shop", "wait 1", "show", "call ShopController.Back", "wait 1", "show");
		Assert.Contains(Row + "/name: Chips 800K", screen);
		Assert.Contains(Row + "/price: $0.99", screen);
		Assert.Contains(Row + "/image: Textures/Shop/Chips 800K", screen);
		Assert.Contains(Row + "#11/name: Gift Package", screen);
		// 12 goods and 4 currency packs; the goods bought with muffins are not sold here.
		Assert.Equal(16, Regex.Matches(screen, "ShopChipItem\\(Clone\\)(#\\d+)?/name").Count);
		Assert.Contains("scene 1", screen);
	}

	[Fact]
	public void BuyIsAnsweredUnpaidAndCreditsNothing()
	{
		string screen = Game.AsNewGuest("call MenuController.Shop", "wait 1", "call ShopChipItem[6].Buy", "wait 0.5", "show",
			"call ShopController.Back", "wait 1", "call MenuController.Profile", "wait 1", "show");
		Assert.Contains("Toast/gameObject/text: Payment for Coin 16 was not completed", screen);
		Assert.Contains("DetailProfileController/chip: 1.000.000", screen);
	}

	[Fact]
	public void ToolsListTheServersShopAndGoBackToTheShop()
	{
		string screen = Game.AsNewGuest("call MenuController.TapTool", "wait 1", "show", "call ToolController.Back", "wait 1", "show");
		Assert.Contains("ToolsItem(Clone)/name: 500K Chips", screen);
		Assert.Contains("ToolsItem(Clone)/price: 10", screen);
		Assert.Contains("ToolsItem(Clone)#2/name: VIP Card", screen);
		Assert.Contains("ToolsItem(Clone)#2/price: 200", screen);
		Assert.Contains("ToolController/coin: 50", screen);
		Assert.Contains("scene 7", screen);
	}

	[Fact]
	public void BuyingAToolPaysCoinsCreditsItsChipsAndKeepsIt()
	{
		string screen = Game.AsNewGuest("call MenuController.TapTool", "wait 1", Tool + "/button", "wait 1", "show",
			"call ToolController.Back", "wait 1", "call ShopController.Back", "wait 1", "call MenuController.Profile", "wait 1",
			"call DetailProfileController.TapTools", "wait 1", "show");
		Assert.Contains("Toast/gameObject/text: success buy tool", screen);
		Assert.Contains("ToolController/coin: 40", screen);
		Assert.Contains("DetailProfileController/chip: 1.500.000", screen);
		Assert.Contains("toolsPanel/Tools User Item(Clone)/text: Chip Bag", screen);
	}

	[Fact]
	public void TooFewCoinsGetsTheServersErrorAndBuysNothing()
	{
		string screen = null;
		string log = Logged.During(() => screen = Game.AsNewGuest("call MenuController.TapTool", "wait 1", Tool + "#2/button", "wait 1", "show",
			"call ToolController.Back", "wait 1", "call ShopController.Back", "wait 1", "call MenuController.Profile", "wait 1",
			"call DetailProfileController.TapTools", "wait 1", "show"));
		Assert.Contains("\"not enough coins\"", log);
		Assert.DoesNotContain("success buy tool", screen);
		Assert.Contains("ToolController/coin: 50", screen);
		Assert.DoesNotContain("Tools User Item", screen);
	}
}
