/*
 * A consent popup. Accepting stores PrivacyAndProtocol as 1 in PlayerPrefs, moves the main screen
 * layer to GameMain and unloads this window, while declining quits the application.
 */
using UnityEngine;
using UnityEngine.UI;
using BDFramework.UFlux;
using BDFramework.UI;
using BDFramework.Mgr;
using BDFramework.ScreenView;
using Game;
using LitJson;

[UI((int)WinEnum.Pop_PrivacyAndProtocol, "Windows/Pop_PrivacyAndProtocol")]
public class Pop_PrivacyAndProtocol : AWindow
{
    public Pop_PrivacyAndProtocol(string path) : base(path)
   	{
   	}

    [ButtonOnclick("panel/btn_on", true)]
    private void Btn_On()
    {
        PlayerPrefs.SetInt("PrivacyAndProtocol", 1);
        ScreenViewManager.Inst.MainLayer.BeginNavTo(ScreenViewEnum.GameMain);
        UIManager.Inst.UnLoadWindow(WinEnum.Pop_PrivacyAndProtocol);
    }

    [ButtonOnclick("panel/btn_off", true)]
    private void Btn_Off()
    {
        Application.Quit();
    }
}
