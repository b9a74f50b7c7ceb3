/*
 * Drives the store through scripted clicks and checks balances, screen text and game state after
 * each step. A fresh game starts with 7 coins and no omamori. Watched ads add omamori, which
 * convert to coins in whole tens, and coins buy skins and ad removal. The skin test then plays a
 * classic game to show a burned sheep gets its bought skin back on respawn, and the ad test
 * restarts the program to show ad removal is kept.
 */
using UnityEngine;
using Xunit;

/// <summary>The store, the skins and the ads.</summary>
public class StoreTests : GameTest
{
    /// <summary>
    /// Each click adds one omamori, so count is also the omamori gained; call it with the
    /// Advertisement tab open, since the Packages tab does not list btnWatchAd.
    /// </summary>
    static void WatchAds(int count)
    {
        for (int i = 0; i < count; i++)
            Do("click btnWatchAd");
    }

    [Fact]
    public void StoreTabsBalancesAndCoinPacksForMoneyOrOmamori()
    {
        // The store opens on the Packages tab.
        string screen = Do("click btnStore", "screen");
        Assert.Contains("txtTitle: PACKAGES", screen);
        Assert.Contains("txtCoins: 7", screen);
        Assert.Contains("txtConversionOmamori: 10", screen);
        Assert.DoesNotContain("btnWatchAd", screen);

        Do("click coinPack100");
        Assert.Contains("txtInfo: Do you wish to buy 100 coins?", Screen());
        Assert.Contains("txtCost: Price: 0.99€", Screen());
        // While the confirm dialog is up, the dark fader covers the store; cancelling charges
        // nothing and hides it.
        Assert.True(Logic.store.darkFader.activeSelf);
        Do("click btnCancel");
        Assert.Equal(7, Logic.store.Coins);
        Assert.False(Logic.store.darkFader.activeSelf);
        // This pack is paid with money, so confirming only adds coins: 7 + 100 = 107.
        Do("click coinPack100", "click btnConfirm");
        Assert.Equal(107, Logic.store.Coins);
        Assert.Contains("txtCoins: 107", Screen());

        Do("click coinPackOmamori");
        // With 0 omamori the omamori pack cannot be bought, even at the lowest shown price of 10.
        Assert.Contains("txtInfo: Not enough omamori.", Screen());
        Do("click btnOk", "click btnAdvertisement");
        screen = Screen();
        Assert.Contains("txtTitle: ADVERTISEMENT", screen);
        Assert.Contains("[btnAdvertisement] (disabled)", screen);
        Assert.DoesNotContain("coinPack100", screen);
        // 25 ads give 25 omamori; the conversion uses whole tens only, so it offers 2 coins for 20
        // omamori.
        WatchAds(25);
        Assert.Equal(25, Logic.store.Omamori);
        Assert.Contains("txtConversionCoins: 2", Screen());
        Assert.Contains("txtConversionOmamori: 20", Screen());

        Do("click btnPackages", "click coinPackOmamori");
        Assert.Contains("txtInfo: Do you wish to buy 2 coins?", Screen());
        Assert.Contains("txtCost: Price: 20", Screen());
        Do("click btnConfirm");
        // 25 - 20 = 5 omamori are left, and 107 + 2 = 109 coins.
        Assert.Equal(5, Logic.store.Omamori);
        Assert.Equal(109, Logic.store.Coins);
    }

    [Fact]
    public void SkinsAreSelectedBoughtWornBurnedAndReturnedOnRespawn()
    {
        SkinPackUI night = Find<SkinPackUI>("skinNight");
        Do("click btnStore", "click btnSkins", "click skinNight");
        // The night skin costs more than the starting 7 coins.
        Assert.Contains("txtInfo: Not enough coins.", Screen());
        Do("click btnOk", "click btnPackages", "click coinPack100", "click btnConfirm", "click btnSkins", "click skinNight");
        Assert.Contains("txtInfo: Do you wish to buy this wolly skin?", Screen());
        Do("click btnConfirm");
        // 107 - 100 = 7: buying charges 100 coins and wears the skin at once, moving the checkmark
        // off wool.
        Assert.Equal(7, Logic.store.Coins);
        Assert.True(night.IsUnlocked);
        Assert.Same(night.skinMat, Logic.store.skinsUI.sheepSkin.material);
        Assert.True(night.imgCheckmark.gameObject.activeSelf);
        Assert.False(Find<SkinPackUI>("skinWool").imgCheckmark.gameObject.activeSelf);

        Do("click skinWool");
        Assert.Same(Find<SkinPackUI>("skinWool").skinMat, Logic.store.skinsUI.sheepSkin.material);
        Do("click skinNight");
        // Clicking a skin already unlocked only wears it again, so coins stay at 7.
        Assert.Equal(7, Logic.store.Coins);

        // At scroll position 0 only the right arrow shows; at 1 only the left.
        Do("set skinsScrollRect 0");
        Assert.False(Logic.store.skinsUI.imgArrowLeftObject.activeSelf);
        Assert.True(Logic.store.skinsUI.imgArrowRightObject.activeSelf);
        Do("set skinsScrollRect 1");
        Assert.True(Logic.store.skinsUI.imgArrowLeftObject.activeSelf);
        Assert.False(Logic.store.skinsUI.imgArrowRightObject.activeSelf);

        // A fire trap on every upper platform: the sheep burns, drifts off the left edge and respawns in its skin.
        Do("click btnCloseStore");
        FlatLevel();
        Logic.fireTrapSpawnChance = 1f;
        StartClassic();
        WaitUntil(() => Logic.player.PlayerState == Player.State.BurnedToFrost);
        // While burned, the skin material is swapped for burnedSheep and the animator is stopped.
        Assert.Equal("burnedSheep", Logic.store.skinsUI.sheepSkin.material.name);
        Assert.False(Logic.player.playerAnimator.enabled);
        Assert.True(Find<AudioSource>("fireEffect(Clone)").isPlaying);
        WaitUntil(() => Logic.Lives == 2);
        // Losing that life respawns the sheep, restoring the worn night skin and the animator.
        Assert.Same(night.skinMat, Logic.store.skinsUI.sheepSkin.material);
        Assert.True(Logic.player.playerAnimator.enabled);
    }

    [Fact]
    public void AWatchedAdGivesAnOmamoriAndRemovedAdsStayRemovedAfterARestart()
    {
        Do("click btnStore", "click btnAdvertisement", "click btnRemoveAds");
        // With only 7 coins, removing ads fails: coins are unchanged and the button stays.
        Assert.Equal(7, Logic.store.Coins);
        Assert.Contains("[btnRemoveAds]", Screen());
        Do("click btnWatchAd");
        Assert.Equal(1, Logic.store.Omamori);

        Do("click btnPackages", "click coinPack100", "click btnConfirm", "click btnAdvertisement", "click btnRemoveAds");
        // Removing ads costs 50 coins, 107 - 50 = 57, and then hides its button.
        Assert.Equal(57, Logic.store.Coins);
        Assert.DoesNotContain("btnRemoveAds", Screen());
        Do("click btnCloseStore");
        StartClassic();
        LoseAllLives();
        Do("click btnDeclineLife");
        // With ads removed, declining a life at game over offers the reward screen but not the
        // advertisement screen.
        Assert.Contains(GameUI.GameOverScreen.Reward, Logic.gameUI.gameOverScreenList);
        Assert.DoesNotContain(GameUI.GameOverScreen.Advertisement, Logic.gameUI.gameOverScreenList);

        // The removal survives a restart, both in the store and at game over.
        RestartProgram();
        Assert.DoesNotContain("btnRemoveAds", Do("click btnStore", "click btnAdvertisement", "screen"));
        Do("click btnCloseStore");
        StartClassic();
        LoseAllLives();
        Do("click btnDeclineLife");
        Assert.DoesNotContain(GameUI.GameOverScreen.Advertisement, Logic.gameUI.gameOverScreenList);
    }
}
