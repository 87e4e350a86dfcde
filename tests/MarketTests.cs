/*
 * Drives the menu's market through typed commands: purchases, equipping and tab changes are sent
 * to named items. The tests then check the printed view, SavesController and PlayerPrefs.
 * OpenMarket starts a game, optionally on a given preferences file, sets the fruit count and opens
 * the market. A file path lets the save survive a second TestGame.Start. The store's answer is
 * chosen through AppStoreBinding.answersPaid, and network reachability through Host.Reachability.
 */
using System.IO;
using SmoothMoves;
using UnityEngine;
using Xunit;

public class MarketTests
{
	// The menu up with this much fruit and the market open.
	static void OpenMarket(int fruit, string prefs = null)
	{
		TestGame.Start(prefs);
		SavesController.me.fruitsCount = fruit;
		TestGame.Type("send MainMenu_Controller ShowMarket", "wait 0.5");
	}

	// Whether the child of that name of an object up is active.
	static bool Active(string parent, string child)
	{
		foreach (Transform t in GameObject.Find(parent).transform)
			if (t.name == child) return t.gameObject.active;
		throw new System.Exception("no " + parent + "/" + child);
	}

	static string RiderBody()
	{
		// The Body bone of the menu rider, whose texture shows the worn outfit.
		return GameObject.Find("CharacterMenu").GetComponent<BoneAnimation>().GetBone("Body").texture;
	}

	[Fact]
	public void AnOutfitBoughtWithFruitIsWornAloneInItsCategoryAndKeptOnTheNextLaunch()
	{
		string file = Path.GetTempFileName();
		try
		{
			OpenMarket(1000, file);
			string shown = TestGame.Type("send Item_Outfit_4 PurchaseItem", "send Item_Outfit_4 EquipItem", "show");
			// Outfit 4 costs 200, so 1000 leaves 800 in both the market's and the menu's label.
			Assert.Contains("label Market.mLabel_TotalCollect: 800", shown);
			Assert.Contains("label MainMenu_Controller.mLabel_Collect: 800", shown);
			Assert.Contains("label Item_Outfit_4.mLabel_ItemNameLight: overalls", shown);
			Assert.Equal(new[] { 1, 0, 0, 0, 1, 0, 1, 0, 0 }, SavesController.me.equippedItems); // the shirt is taken off
			Assert.Equal("body_1", RiderBody());
			// Saving and then starting again on the same file must give back the fruit, the
			// purchase and the worn body texture.
			PlayerPrefs.Save();

			TestGame.Start(file);
			Assert.Equal(800, SavesController.me.fruitsCount);
			Assert.Equal(1, SavesController.me.purchasedItems[4]);
			Assert.Equal("body_1", RiderBody());
		}
		finally
		{
			File.Delete(file);
		}
	}

	[Fact]
	public void AnAnimalExperienceAndUpgradesTierByTierAreBoughtWithFruit()
	{
		OpenMarket(2000);
		// Animal 2 and experience pack 1 together cost 2000 − 1300 = 700, and the pack adds 5
		// experience.
		string shown = TestGame.Type("send Market ChangeTab 2", "send Item_Animal_2 PurchaseItem", "send Item_Exp_1 PurchaseItem", "show");
		Assert.Equal(1, SavesController.me.animals[2]);
		Assert.Contains("sprite Animal_2: animal_chicken\n", shown.Replace("\r", "")); // in colour in the menu
		Assert.Equal(5, SavesController.me.expCount);
		Assert.Contains("label PopupMessage.mLabel_Text: you've got 5 experience coin", shown);
		Assert.Equal(1300, SavesController.me.fruitsCount);
		Assert.DoesNotContain("Item_Outfit", shown); // the outfits' tab is put aside

		// Nitro: 3 s now, then 4 s for 100, then 5 s for 200, the last tier.
		shown = TestGame.Type("send Market ChangeTab 3", "show");
		Assert.Contains("label Item_Upgrade_0.mLabel_ItemNameDark: nitro 2", shown);
		// The output of a buy contains the id of the tier that was bought.
		Assert.Contains("{id=nitro 2}", TestGame.Type("send Item_Upgrade_0 PurchaseItem"));
		Assert.Equal(4f, SavesController.me.bonusItems[0]);
		// The next tier costs 200, so 1300 − 100 − 200 leaves 1000. At 5 s no higher tier remains,
		// and the buy button is hidden.
		shown = TestGame.Type("send Item_Upgrade_0 PurchaseItem", "show");
		Assert.Equal(5f, SavesController.me.bonusItems[0]);
		Assert.Equal(1000, SavesController.me.fruitsCount);
		Assert.Contains("label Item_Upgrade_0.mLabel_ItemNameLight: nitro 3", shown);
		Assert.False(Active("Item_Upgrade_0", "btn_Buy"));
		// The bonus values are saved separated by colons, the first one now 5.
		Assert.Contains("5:10:10:10", PlayerPrefs.GetString("_SavesController"));
	}

	[Fact]
	public void ACoinPackIsAskedOfTheStoreAndOnlyAPaidAnswerAddsItsFruit()
	{
		OpenMarket(100);
		// Without a paid answer, coin pack 0 adds nothing, and the error popup's text ends with
		// the product's name.
		TestGame.Type("send Market ChangeTab 1", "send Item_Coins_0 PurchaseItem");
		Assert.Equal(100, SavesController.me.fruitsCount);
		Assert.True(MainMenu_Controller.me.Popup_Error.active);
		Assert.EndsWith(".money0", MainMenu_Controller.me.Error_label.text);

		// Set only around the paid purchase and cleared in finally, so that a failing assert does
		// not leave it set for later tests.
		AppStoreBinding.answersPaid = true;
		try
		{
			string shown = TestGame.Type("send Item_Coins_1 PurchaseItem", "show");
			// Coin pack 1 adds 1500 to the 100 already held.
			Assert.Equal(1600, SavesController.me.fruitsCount);
			Assert.Contains("label Market.mLabel_TotalCollect: 1600", shown);
			Assert.StartsWith("1600;", PlayerPrefs.GetString("_SavesController"));
		}
		finally
		{
			AppStoreBinding.answersPaid = false;
		}

		// With no network, the purchase shows the no-connection message and adds nothing.
		Host.Reachability = NetworkReachability.NotReachable;
		string offline = TestGame.Type("send Item_Coins_0 PurchaseItem", "show");
		Assert.Contains("no internet connection", offline);
		Assert.Equal(1600, SavesController.me.fruitsCount);
	}

	[Fact]
	public void TooLittleFruitShowsMessageOneAndTakesNothing()
	{
		OpenMarket(50);
		string shown = TestGame.Type("send Item_Outfit_1 PurchaseItem", "show");
		Assert.Contains("not enough fruit", shown);
		Assert.Equal(50, SavesController.me.fruitsCount);
		Assert.Equal(0, SavesController.me.purchasedItems[1]);
		// Each kind of purchase made with 50 fruit is refused: animal 3, experience pack 0 and
		// upgrade 1. Upgrade 1 keeps its value of 10.
		TestGame.Type("send Market ChangeTab 2", "send Item_Animal_3 PurchaseItem", "send Item_Exp_0 PurchaseItem",
			"send Market ChangeTab 3", "send Item_Upgrade_1 PurchaseItem");
		Assert.Equal(50, SavesController.me.fruitsCount);
		Assert.Equal(0, SavesController.me.animals[3]);
		Assert.Equal(0, SavesController.me.expCount);
		Assert.Equal(10f, SavesController.me.bonusItems[1]);
	}

	[Fact]
	public void TheMarketClosesOnTheResultsWhenNoAnimalOrLevelIsLeft()
	{
		// The first continent's animals all beaten: none is left to unlock there.
		TestGame.Start();
		for (int i = 0; i <= 6; i++) SavesController.me.animals[i] = 1;
		for (int n = 0; n < 2; n++)
		{
			// Each round races level 3 for 60 s, opens and closes the market from the results, and
			// expects the market panel to end up hidden.
			TestGame.Type("load continent_0_lvl_3", "wait 60", "send GameMenu_Controller ShowMarket", "wait 1", "send GameMenu_Controller HideMarket", "wait 1");
			Assert.False(GameMenu_Controller.me.PanelMarket.active);
			// Then every animal beaten and every level's experience: no next level.
			for (int i = 0; i < SavesController.me.animals.Length; i++) SavesController.me.animals[i] = 1;
			SavesController.me.expCount = 45;
		}
	}

	// Rules.

	[Fact]
	public void WornOutfitsAreSavedAsThreeListsAndAPartialSaveIsIgnored()
	{
		OpenMarket(250);
		// Wearing the outfits writes the bone and texture lists to their own preferences.
		TestGame.Type("send Item_Outfit_1 PurchaseItem", "send Item_Outfit_1 EquipItem", "send Item_Outfit_7 PurchaseItem", "send Item_Outfit_7 EquipItem");
		string bones = PlayerPrefs.GetString("wear_bones"), textures = PlayerPrefs.GetString("wear_textures");
		Assert.Contains("Hair", bones);
		Assert.Contains("leg_low_1", textures);
		TestGame.Type("load Menu", "wait 0.5");
		BoneAnimation rider = GameObject.Find("CharacterMenu").GetComponent<BoneAnimation>();
		Assert.Equal("hair_1", rider.GetBone("Hair").texture);
		Assert.Equal("leg_low_1", rider.GetBone("Leg_l_low").texture);

		// Without the atlases the save is ignored: the rider wears his own look.
		PlayerPrefs.SetString("wear_atlases", string.Empty);
		TestGame.Type("load Menu", "wait 0.5");
		rider = GameObject.Find("CharacterMenu").GetComponent<BoneAnimation>();
		Assert.Equal("hair_0", rider.GetBone("Hair").texture);
		Assert.Empty(PlayerMagazine.me.wearOnPlayer);
	}
}
