// Stand-in for the ad SDK, which is not to be had. ShowRewardAd plays an ad to its end as the SDK
// would: the app goes to the background while the ad is on screen, the SDK sets its flags (the ad
// ended, the reward verified), and the app comes back. Nothing else sets the flags outside a test.
using UnityEngine;

public class ADSDK
{
    const float adSeconds = 30;

    public static ADSDK Inst { get; } = new ADSDK();

    public bool isShowAdEnd { get; set; }
    public bool isRewardVerify { get; set; }

    public void ShowRewardAd()
    {
        Simulation.Pause();
        Simulation.Step(adSeconds);
        isShowAdEnd = true;
        isRewardVerify = true;
        Simulation.Resume();
    }
}
