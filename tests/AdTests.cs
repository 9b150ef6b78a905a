/*
 * Drives the ad popups from a freshly loaded campus with 30000 coins and checks what watching or
 * skipping an ad grants. The coin-ad test also quits and starts again from the same PlayerPrefs
 * file, so the button's cooldown must carry over from the save.
 */
using UnityEngine;
using Xunit;
using static Play;

public class AdTests
{
    const string CoinAd = "Win_Info/content/SubWin_GameMain/Right/btn_ad";
    const string Watch = "Pop_AD/panel/btn";

    [Fact]
    public void TheCoinAdPaysTheOfferAndItsButtonComesBackAfterTheCooldownAlsoAcrossARestart()
    {
        Campus();
        Assert.True(Shown(CoinAd));
        Click(CoinAd);
        // The popup shows the offer as a plus sign and a number. The sign is trimmed so the coin
        // total can be checked exactly; for example, an offer of 750 must leave 30750 coins.
        int offer = int.Parse(Text("Pop_AD/panel/msg/txt_jybNum").TrimStart('+'));
        Assert.InRange(offer, 500, 999);
        Click(Watch);
        Assert.Equal(30000 + offer, Coins);
        Assert.False(Shown("Pop_AD"));
        Assert.False(Shown(CoinAd));
        Wait(0.6f);
        Assert.Equal("+" + offer, Text("Pop_Tips/tips/txt_info"));

        // Start(Prefs) reuses the PlayerPrefs file of the run that just quit. The button can stay
        // hidden only if its cooldown was saved there.
        Simulation.Quit();
        Start(Prefs);
        Click("Win_Main/btns/btn_login");
        Wait(2);
        Assert.False(Shown(CoinAd));
        Wait(3002);
        Assert.True(Shown(CoinAd));
    }

    [Fact]
    public void TheLeafletAdFillsTheLeaflets()
    {
        Campus();
        DataManager.Inst.SetLeafletTimes(-20);
        Click("Win_GameMain/Centre/obj_zsc/btn_ad");
        Assert.Equal("传单+Max", Text("Pop_AD/panel/msg/txt_cdNum"));
        Click(Watch);
        Assert.Equal("50/50", Text("Win_GameMain/Centre/obj_zsc/img/txt_num"));
        Assert.False(Shown("Pop_AD"));
        Assert.Equal(30000, Coins);
    }

    [Fact]
    public void ASkippedAdGrantsNothingAndClosesThePopup()
    {
        Campus();
        Click(CoinAd);
        // Setting these flags and then pausing and resuming stands for a player coming back from
        // an ad that ended without a reward. The game must close the popup, grant nothing and
        // clear the end flag.
        ADSDK.Inst.isShowAdEnd = true;
        ADSDK.Inst.isRewardVerify = false;
        Simulation.Pause();
        Simulation.Resume();
        Assert.False(Shown("Pop_AD"));
        Assert.Equal(30000, Coins);
        Assert.False(ADSDK.Inst.isShowAdEnd);
    }
}
