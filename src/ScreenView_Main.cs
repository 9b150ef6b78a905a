/*
 * Begins the start screen by showing Win_Main and, unless the saved PrivacyAndProtocol value is 1,
 * the privacy prompt on the Center layer; exiting closes Win_Main alone, and the frame hooks do
 * nothing.
 */
using BDFramework.ScreenView;
using BDFramework.UFlux;
using BDFramework.UI;
using Game;
using UnityEngine;

/// <summary>
/// 开始界面: Win_Main, with the privacy prompt over it until the player has accepted it.
/// </summary>
[ScreenView((int)ScreenViewEnum.Main)]
public class ScreenView_Main : IScreenView
{
    public int Name { get; private set; }
    public bool IsLoad { get; private set; }

    public void BeginInit()
    {
        IsLoad = true;
        UIManager.Inst.ShowWindow(WinEnum.Win_Main);
        // GetInt gives 0 for a key never saved, so a first run shows the prompt.
        if (PlayerPrefs.GetInt("PrivacyAndProtocol") != 1)
        {
            UIManager.Inst.ShowWindow(WinEnum.Pop_PrivacyAndProtocol, null, UILayer.Center);
        }
    }

    public void BeginExit()
    {
        IsLoad = false;
        UIManager.Inst.CloseWindow(WinEnum.Win_Main);
    }

    public void Update(float delta)
    {
    }

    public void FixedUpdate(float delta)
    {
    }
}
