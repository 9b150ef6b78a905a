/*
 * Start menu window: the login button starts navigating the main screen layer to the GameMain
 * screen view, and the exit button quits the application.
 */
using BDFramework;
using BDFramework.ScreenView;
using BDFramework.UFlux;
using BDFramework.UI;
using Game;
using Game.Data.Local;
using UnityEngine;
using UnityEngine.UI;

[UI((int) WinEnum.Win_Main, "Windows/Win_Main")]
public class Win_Main : AWindow
{
	public Win_Main(string path) : base(path)
	{
	}

	public override void Init()
	{
		base.Init();
	}

	[ButtonOnclick("btns/btn_login", true)]
	private void btn_login()
	{
		BDebug.Log("btn_login");
		ScreenViewManager.Inst.MainLayer.BeginNavTo(ScreenViewEnum.GameMain);
	}

	[ButtonOnclick("btns/btn_exit", true)]
	private void btn_exit()
	{
		Application.Quit();
	}
}
