/*
 * Shows the fair screen with two sub-windows, ShiJi and ZhaoMu, which Init registers and the rest
 * of the class looks up by type. Opening shows ShiJi, hides ZhaoMu and sends Win_Info a message.
 * When a ShiJi message asks for ZhaoMu, it opens, and the return button first steps back to ShiJi
 * before it closes the window.
 */
using UnityEngine;
using BDFramework.UFlux;
using BDFramework.UI;
using BDFramework.Mgr;
using Game.Data.Local;
using BDFramework.ResourceMgr;

public class Win_Fair : AWindow
{
    /// <summary>
    /// True while ZhaoMu is shown over ShiJi; it picks what the return button does.
    /// </summary>
    bool isOpenZhaoMu;

    public Win_Fair(string path) : base(path)
    { }

    public override void Init()
    {
        base.Init();
        this.RegisterSubWindow(new SubWin_Fair_ShiJi(this.Transform.Find("SubWin_ShiJi")));
        this.RegisterSubWindow(new SubWin_Fair_ZhaoMu(this.Transform.Find("SubWin_ZhaoMu")));
    }


    public override void Open(UIMsgData uiMsg = null)
    {
        base.Open(uiMsg);
        GetSubWindow<SubWin_Fair_ShiJi>().Open();
        GetSubWindow<SubWin_Fair_ZhaoMu>().Close();
        Win_Info.Msg msg = new Win_Info.Msg();
        UIManager.Inst.SendMessage(WinEnum.Win_Info, msg);
    }

    /// <summary>
    /// 返回游戏主页面
    /// </summary>
    [ButtonOnclick("GameObject/btn_return")]
    void Btn_Close()
    {
		if (isOpenZhaoMu)
		{
			isOpenZhaoMu = false;
			GetSubWindow<SubWin_Fair_ShiJi>().Open();
			GetSubWindow<SubWin_Fair_ZhaoMu>().AnimClose();
		}
		else
		{
			this.Close();
			UIManager.Inst.ShowWindow(WinEnum.Win_GameMain);
		}
	}

    [UIMessageListener]
    void Sub_ShiJi(SubWin_Fair_ShiJi.Msg msg)
	{
		if (msg.IsOpenZhaoMu)
		{
			isOpenZhaoMu = true;
			GetSubWindow<SubWin_Fair_ZhaoMu>().Open();
		}
	}
	[UIMessageListener]
	void Sub_ZhaoMu(SubWin_Fair_ZhaoMu.Msg msg)
	{

	}
}
