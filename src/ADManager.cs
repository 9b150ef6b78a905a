/*
 * Runs the rewarded-ad cycle: a cooldown of 3000, measured with Tools.DateDiffSeconds from the
 * saved playAdTime, decides whether the Win_Info ad button is shown now or by a later timer.
 * PlayAd records which reward was asked for and stamps the time, then ADSDK shows the ad. When
 * OnAppPause2 fires after the ad ends, AdClose reads the ADSDK flags and takes either the reward
 * path or the skip path, and both paths close Pop_AD. The tarAward and awardNum fields carry state
 * from PlayAd to that callback.
 */
using BDFramework;
using BDFramework.Mgr;
using BDFramework.Sql;
using BDFramework.UFlux;
using BDFramework.UI;
using System;
using UnityEngine;

public class ADManager : ManagerBase<ADManager, ADAttribute>
{
    const int time = 3000;

    int tarAward = 0;

    int awardNum = 0;
    /// <summary>
    /// Rolls awardNum once from the current school level's theatre range and keeps it until
    /// ReadAdCallback resets it; with Unity's int Random.Range the upper bound is exclusive, so
    /// theatre [100, 200] gives 100 to 199.
    /// </summary>
    public int AwardJYBNum
    {
        get
        {
            if (awardNum == 0)
            {
                var school = SqliteHelper.DB.GetTableRuntime().Where("Id = " + DataManager.Data.schoolLevel).From<Game.Data.Local.cfg_school>("*");
                awardNum = UnityEngine.Random.Range(school.theatre[0], school.theatre[1]);
            }

            return awardNum;
        }
    }

    /// <summary>
    /// The opening cooldown check runs here as well, and the button is also forced on when
    /// openGameNum is 1, which holds only on the first launch because DataManager.Init increments
    /// it each launch.
    /// </summary>
    public void OnInit()
    {
        BDLauncher.OnAppPause += OnApplicationPause;
        BDLauncher.OnAppPause2 += AdClose;

        OnApplicationPause();
        if (DataManager.Data.openGameNum == 1)
        {
            ShowAdBtn();
        }
    }

    /// <summary>
    /// Clearing isShowAdEnd first means one finished ad is handled once, even if the pause hook
    /// fires again; the reward flag is cleared after the reward is paid.
    /// </summary>
    private void AdClose()
    {
        if (ADSDK.Inst.isShowAdEnd)
        {
            ADSDK.Inst.isShowAdEnd = false;
            if (ADSDK.Inst.isRewardVerify)
            {
                ReadAdCallback();
                ADSDK.Inst.isRewardVerify = false;
            }
            else
            {
                SkipAdCallback();
            }
        }
    }

    /// <summary>
    /// Example: if 1000 has passed, the button is hidden and ShowAdBtnTimer shows it after the
    /// remaining 2000; a new save sets playAdTime a day back, so it starts past the cooldown.
    /// </summary>
    private void OnApplicationPause()
    {
        var value = Tools.DateDiffSeconds(DataManager.Data.playAdTime);
        if (value >= time)
        {
            ShowAdBtn();
        }
        else
        {
            Win_Info.Msg_Ad msg = new Win_Info.Msg_Ad(false);
            UIManager.Inst.SendMessage(WinEnum.Win_Info, msg);
            TimerManager.Inst.Start("ShowAdBtnTimer", time - value, ShowAdBtn);
        }
    }

    private void ShowAdBtn()
    {
        Win_Info.Msg_Ad msg = new Win_Info.Msg_Ad(true);
        UIManager.Inst.SendMessage(WinEnum.Win_Info, msg);
    }

    /// <summary>
    /// 1广告招生 2广告传单
    /// </summary>
    public void PlayAd(int index)
    {
        // The time is stamped before the ad shows, so the cooldown restarts whether or not the ad
        // is watched to the end.
        tarAward = index;
        DataManager.Data.playAdTime = DateTime.Now;

        ADSDK.Inst.ShowRewardAd();
    }

    void ReadAdCallback()
    {
        BDebug.Log("UNITY：readAdCallback");

        // Only index 1 pays JYB; any other index takes the leaflet branch.
        if (tarAward == 1)
        {
            DataManager.Inst.SetJYB(awardNum);
            TimerManager.Inst.Start("ShowAdBtnTimer", time, ShowAdBtn);

            Win_Info.Msg_Ad ad = new Win_Info.Msg_Ad(false);
            UIManager.Inst.SendMessage(WinEnum.Win_Info, ad);

            Pop_Tips.Msg tipMsg = new Pop_Tips.Msg() { type = 1, msg = "+" + awardNum };
            UIManager.Inst.SendMessage(WinEnum.Pop_Tips, tipMsg);

            // Reset so the next AwardJYBNum read rolls a fresh amount.
            awardNum = 0;
        }
        else
        {
            // SetLeafletTimes clamps to 50, so adding 50 always fills leaflets to the maximum.
            DataManager.Inst.SetLeafletTimes(50);
            Pop_Tips.Msg tipMsg = new Pop_Tips.Msg() { type = 2, msg = "+Max" };
            UIManager.Inst.SendMessage(WinEnum.Pop_Tips, tipMsg);
        }

        Pop_AD.Msg_Close msg = new Pop_AD.Msg_Close();
        UIManager.Inst.SendMessage(WinEnum.Pop_AD, msg);
    }

    /// <summary>
    /// Hides the button but starts no timer here, so it comes back only from a pending
    /// ShowAdBtnTimer or the next pause check.
    /// </summary>
    void SkipAdCallback()
    {
        BDebug.Log("UNITY：SkipAdCallback");

        Win_Info.Msg_Ad ad = new Win_Info.Msg_Ad(false);
        UIManager.Inst.SendMessage(WinEnum.Win_Info, ad);

        Pop_AD.Msg_Close msg = new Pop_AD.Msg_Close();
        UIManager.Inst.SendMessage(WinEnum.Pop_AD, msg);
    }
}
