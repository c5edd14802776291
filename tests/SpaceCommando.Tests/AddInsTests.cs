using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The ADD-INS tab against the billing stand-in (which answers unpaid unless a test pays), and the
/// ad banners the ad-free add-in removes.
/// </summary>
public class AddInsTests : IDisposable
{
	readonly string m_Dir;

	/// <summary>
	/// Every test opens its own scene on the ADD-INS tab. Dispose closes the directory that Open
	/// returns.
	/// </summary>
	public AddInsTests()
	{
		m_Dir = InventoryScene.Open();
		InventoryScene.Tab("ADD-INS");
	}

	public void Dispose()
	{
		TestScene.Close(m_Dir);
	}

	/// <summary>
	/// Tiles are indexed by the AddInType value, so m_AddInsTiles must follow the enum's order.
	/// </summary>
	static AddInsTile Tile(AddInsWindow.AddInType type)
	{
		return AddInsTileWindow.mSelf.m_AddInsTiles[(int)type];
	}

	/// <summary>
	/// Presses Buy on the tile and confirms in the purchase dialog. It then runs two frames before
	/// the caller checks anything.
	/// </summary>
	static void Buy(AddInsWindow.AddInType type)
	{
		TestScene.Click(Tile(type).m_Button_Buy);
		TestScene.Click(AddInPurchaseDialog.mSelf.m_BuyButton);
		TestScene.Step();
		TestScene.Step();
	}

	[Fact]
	public void AnUnpaidPurchaseChangesNothing()
	{
		// 100 gold up front lets the last assert show that the unpaid gold_10k added nothing.
		LevelManager.mPlayerInfo.m_Gold = 100;
		Buy(AddInsWindow.AddInType.gold_10k);
		Buy(AddInsWindow.AddInType.advanced_stacking);

		Assert.Equal(0, SharedCode.AddIns.GetPurchasedAddins(AddInsWindow.AddInType.gold_10k));
		Assert.Equal(0, SharedCode.AddIns.GetPurchasedAddins(AddInsWindow.AddInType.advanced_stacking));
		Assert.False(Tile(AddInsWindow.AddInType.gold_10k).m_Button_UseBG.activeSelf);
		Assert.False(Tile(AddInsWindow.AddInType.advanced_stacking).m_StatusText.gameObject.activeSelf);
		Assert.Equal(100, LevelManager.mPlayerInfo.m_Gold);
	}

	[Fact]
	public void APaidConsumableIsUsedOnce()
	{
		LevelManager.mPlayerInfo.m_Gold = 100;
		// Only the next purchase is paid. Using gold_10k then gives 100 + 10000 = 10100 gold, and
		// its count drops back to 0.
		GoogleIAB.PayNextPurchase();
		Buy(AddInsWindow.AddInType.gold_10k);
		Assert.Equal("x 1", Tile(AddInsWindow.AddInType.gold_10k).m_CountText.text);

		TestScene.Click(Tile(AddInsWindow.AddInType.gold_10k).m_Button_Use);
		Assert.Equal(10100, LevelManager.mPlayerInfo.m_Gold);
		Assert.Equal(0, SharedCode.AddIns.GetPurchasedAddins(AddInsWindow.AddInType.gold_10k));
		Assert.False(Tile(AddInsWindow.AddInType.gold_10k).m_Button_UseBG.activeSelf);
	}

	[Fact]
	public void AdBanners_OnlyALoadedAdIsShownAndNoneOnceAdFreeIsOwned()
	{
		AdBannerManager ads = new GameObject("AdBannerManager").AddComponent<AdBannerManager>();
		bool completed = false;
		ads.OnBannerComplete += () => completed = true;

		// No fill is arranged for this request. Show still returns true, yet after running past
		// its 1 second the banner reports Completed and is not showing.
		ScreenFade.mSelf.RequestAdBanner();
		Assert.True(AdBannerManager.Show(1f));
		TestScene.Run(1.2f);
		Assert.True(completed);
		Assert.False(AdBannerManager.mBannerShowing);
		Assert.Equal(AdBannerManager.BannerState.Completed, ads.CurrentBannerState);

		// An ad the network fills is shown once it has loaded.
		AdMobAndroid.FillNextRequest();
		ScreenFade.mSelf.RequestAdBanner();
		Assert.True(AdBannerManager.Show(5f));
		TestScene.Step(2);
		Assert.Equal(AdBannerManager.BannerState.Showing, ads.CurrentBannerState);

		// The data server validated a receipt for the ad-free add-in.
		string record = "adfree|1|1000000002";
		// The response is the record, the "|!|" separator, then the serial SharedCode.CreateSerial
		// makes for that same record.
		StoreKitValidationDialog.HandleValdationResponse(record + "|!|" + SharedCode.CreateSerial(record));
		ScreenFade.mSelf.RequestAdBanner();
		TestScene.Step();
		Assert.Null(AdBannerManager.mSelf);
		// Compared with == rather than Assert.Null: a destroyed component keeps its C# reference,
		// and only UnityEngine.Object's == reads it as null.
		Assert.True(ads == null);
	}
}
