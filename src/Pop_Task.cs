/*
 * Task pop-up that shows a description, a reward amount and one action button. GetMsg fills these
 * fields and stores the callback that the button runs. isShow follows Open and Close, so the
 * window is only shown when it is not already open.
 */
using UnityEngine;
using BDFramework.UFlux;
using BDFramework.Mgr;
using UnityEngine.UI;
using Game.Data.Local;

[UI((int)BDFramework.UI.WinEnum.Pop_Task, path = "Windows/Pop_Task")]
public class Pop_Task : AWindow
{
    public class Msg : UIMsgData
    {
        public System.Action callback;
        public bool isComplete;
        public bool isClose;
        public string msg;
        public int[] reward;
    }

    [TransformPath("panel/txt_descr")]
    Text txt_descr;
    [TransformPath("panel/txt_num")]
    Text txt_num;
    [TransformPath("panel/btn")]
    Transform obj_btn;
    [TransformPath("panel/btn/txt_btnName")]
    Text txt_btnName;

    bool isShow;

    System.Action callback;

    public Pop_Task(string path) : base(path)
    {

    }

    public override void Open(UIMsgData uiMsg = null)
    {
        base.Open(uiMsg);
        isShow = true;
        //埋点接入
        EventTraceManager.Inst.Uploading("openTask");
    }

    public override void Close()
    {
        base.Close();
        isShow = false;
    }


    [ButtonOnclick("panel/btn_close")]
    void btn_close()
    {
        Close();
    }

    [ButtonOnclick("panel/btn")]
    void btn()
    {
        callback?.Invoke();
    }

    [UIMessageListener]
    void GetMsg(Msg msg)
    {
        // With isClose set the window closes and then, because isShow is now false, opens again
        // showing the new content.
        if (msg.isClose)
        {
            Close();
        }
        if (!isShow)
        {
            UIManager.Inst.ShowWindow(BDFramework.UI.WinEnum.Pop_Task);
        }

        // Replaced by each message; the button does nothing if it is null.
        callback = msg.callback;

        // A completed task labels the button 领取 and an open one labels it 前往.
        txt_btnName.text = msg.isComplete ? "领取" : "前往";
        // reward needs at least two entries, and only entry 1 is shown, so { x, 500 } shows +500.
        txt_num.text = "+" + msg.reward[1].ToString("N0");

        txt_descr.text = msg.msg;
    }

}
