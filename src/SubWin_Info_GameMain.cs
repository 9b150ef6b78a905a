/*
 * Runs the shared bottom and right-side button bar for the main game, map and classroom windows.
 * The host sends Msg with the current window. OnMsg then shows the button that switches between
 * the main game and the map, and hides the bottom bar and construction button in the classroom.
 * Most buttons close the current window and open another on the Bottom layer, sending it data by
 * message first where needed; others raise tip or ad popups. Msg_Task and Msg_Ad toggle the task
 * markers and the ad button.
 */
using UnityEngine;
using UnityEngine.UI;
using BDFramework;
using BDFramework.Mgr;
using BDFramework.UFlux;
using BDFramework.ResourceMgr;
using BDFramework.UI;
using DG.Tweening;

public class SubWin_Info_GameMain : AWindow
{
    #region Msg
    public class Msg : UIMsgData
    {
        public WinEnum returnWin;
        public WinEnum nowWin;
    }
    public class Msg_Task : UIMsgData
    {
        public bool isEndTask;
        public bool isShowRedPoint;
    }

    public class Msg_Ad : UIMsgData
    {
        public bool isShowBtn { get; private set; }

        public Msg_Ad(bool isShowBtn = false)
        {
            // Defaults to false, so a Msg_Ad built with no argument hides the ad button.
            this.isShowBtn = isShowBtn;
        }
    }
    #endregion

    #region UI绑定
    //办学地图, 游戏首页
    [TransformPath("Bottom/btn/btn_map")]
    private Transform obj_btnMap;
    //招生地图
    [TransformPath("Bottom/btn/btn_zhaoShe")]
    private Transform obj_btnZao;
    //任务按钮
    [TransformPath("Right/btn_task")]
    private Transform obj_btn_task;
    //完成内容
    [TransformPath("Right/btn_task/obj_dui")]
    private Transform obj_dui;
    //没完成内容
    [TransformPath("Right/btn_task/obj_red")]
    private Transform obj_red;
    //底部
    [TransformPath("Bottom")]
    private Transform obj_Bottom;
    //按钮修建
    [TransformPath("Right/btn_construction")]
    private Transform btn_construction;
   //广告
   [TransformPath("Right/btn_ad")]
   private Transform obj_btnAD;
   [TransformPath("tips_parent")]
   private Transform tips_parent;
    #endregion
    //当前窗口
    private WinEnum returnWin;
    private WinEnum nowWin;

    public SubWin_Info_GameMain(string path) : base(path)
    {
    }
    public SubWin_Info_GameMain(Transform t) : base(t)
    {
    }

    #region UI函数
    [ButtonOnclick("Bottom/btn/btn_map", true)]
    private void btn_gameMain()
    {
        UIManager.Inst.CloseWindow(WinEnum.Win_GameMain);
        UIManager.Inst.ShowWindow(WinEnum.Win_Map, null, UILayer.Bottom);
        // Records an openMap event, then, while the guide flag is set, tells the guide popup to
        // show its Map_One step.
        EventTraceManager.Inst.Uploading("openMap",null);
        //enetr 新手引导窗口
        if (DataManager.Data.isShowGuide)
        {
            Pop_NewGuide.SetType info = new Pop_NewGuide.SetType();
            info.type = Pop_NewGuide.GuideType.Map_One;
            UIManager.Inst.SendMessage(WinEnum.Pop_NewGuide, info);
        }
    }
    [ButtonOnclick("Bottom/btn/btn_zhaoShe", true)]
    private void btn_map()
    {
        // Reverses btn_gameMain by showing the main game window and closing the map.
        UIManager.Inst.ShowWindow(WinEnum.Win_GameMain, null, UILayer.Bottom);
        UIManager.Inst.CloseWindow(WinEnum.Win_Map);
    }
    [ButtonOnclick("Bottom/btns/btn_1", true)]
    private void btn_1()
    {
        UIManager.Inst.CloseWindow(nowWin);
        Win_StudentsList.Msg msg = new Win_StudentsList.Msg();
        // The list receives the current window as tarWin, status -1 and no course type, all before
        // it is shown.
        msg.tarWin = nowWin;
        msg.tarStatus = -1;
        msg.tarCourseType = CourseType.None;
        UIManager.Inst.SendMessage(WinEnum.Win_StudentsList, msg);
        UIManager.Inst.ShowWindow(WinEnum.Win_StudentsList, null, UILayer.Bottom);
    }
    [ButtonOnclick("Bottom/btns/btn_2", true)]
    private void btn_2()
    {
        Pop_Tips.Msg msg = new Pop_Tips.Msg();
        // This button and btn_3 only show a not-yet-open tip, placed under tips_parent.
        msg.type = 0;
        msg.msg = "暂未开放";
        msg.parent = tips_parent;
        UIManager.Inst.SendMessage(WinEnum.Pop_Tips, msg);
    }
    [ButtonOnclick("Bottom/btns/btn_3", true)]
    private void btn_3()
    {
        Pop_Tips.Msg msg = new Pop_Tips.Msg();
        msg.type = 0;
        msg.msg = "暂未开放";
        msg.parent = tips_parent;
        UIManager.Inst.SendMessage(WinEnum.Pop_Tips, msg);
    }
    [ButtonOnclick("Right/btn_construction", true)]
    private void Btn_construction()
    {
        Win_School_Upgrade.SetReturnWin msg_setReturnWin = new Win_School_Upgrade.SetReturnWin();
        // The upgrade window gets the current window as its return target before that window is
        // closed and the upgrade window is opened.
        msg_setReturnWin.returnWin = nowWin;
        UIManager.Inst.SendMessage(WinEnum.Win_School_Upgrade, msg_setReturnWin);
        UIManager.Inst.CloseWindow(nowWin);
        UIManager.Inst.ShowWindow(WinEnum.Win_School_Upgrade, null, UILayer.Bottom);
    }
    [ButtonOnclick("Right/btn_task", true)]
    private void btn_task()
    {
        // TaskManager decides what to show based on the current window.
        TaskManager.Inst.ShowTaskUI(nowWin);
    }

    [ButtonOnclick("Right/btn_ad", true)]
    private void btn_ad()
    {
        //弹出广告提示
        Pop_AD.Msg msg = new Pop_AD.Msg(1, "看戏", "戏院老板邀请你去看戏，去捧场看戏，可获得老板的加资哦！");
        UIManager.Inst.ShowWindow(WinEnum.Pop_AD, msg, UILayer.Center);
    }
    #endregion

    #region 监听

    [UIMessageListener]
    private void OnMsg(Msg msg)
    {
        nowWin = msg.nowWin;
        returnWin = msg.returnWin;
        //根据窗口切换相应按钮
        obj_btnMap.gameObject.SetActive(nowWin == WinEnum.Win_GameMain);
        obj_btnZao.gameObject.SetActive(nowWin == WinEnum.Win_Map);
        obj_Bottom.localScale = Vector3.one;
        btn_construction.gameObject.SetActive(true);

        if (nowWin == WinEnum.Win_CourseClassroom)
        {
            obj_Bottom.localScale = Vector3.zero;
            btn_construction.gameObject.SetActive(false);

        }
    }

    [UIMessageListener]
    private void OnMsg_Task(Msg_Task msg)
    {
        // The task button disappears once tasks are ended. obj_dui and obj_red are always set to
        // opposite states, so exactly one of them is active.
        obj_btn_task.gameObject.SetActive(!msg.isEndTask);
        obj_dui.gameObject.SetActive(msg.isShowRedPoint);
        obj_red.gameObject.SetActive(!msg.isShowRedPoint);
    }

    [UIMessageListener]
    private void OnMsg_Ad(Msg_Ad msg)
    {
        obj_btnAD.gameObject.SetActive(msg.isShowBtn);
    }
    #endregion
}
