/*
 * Shows the status bar under the course and student list windows and relays its clicks. Callers
 * first send Msg, which stores the host window, a target status and a play callback. SetWinInfo
 * then hides every control and shows only the set that window and status need; Msg_UpdateInfo
 * changes just the status and redraws. Msg_Timer starts a countdown named StudyTimer that rewrites
 * the timer text until it reaches zero. For the student list at status 0, the bar hands the list
 * window a callback that updates and pulses the student count.
 */
using UnityEngine;
using UnityEngine.UI;
using BDFramework;
using BDFramework.Mgr;
using BDFramework.UFlux;
using BDFramework.ResourceMgr;
using BDFramework.UI;
using DG.Tweening;
using System;

public class SubWin_Info_Course : AWindow
{
    #region Msg
    public class Msg : UIMsgData
    {
        public WinEnum nowWin;
        public int tarStatus;
        public Action onClickCallback;
    }
    public class Msg_UpdateInfo : UIMsgData
    {
        public int tarStatus;
    }
    public class Msg_Timer : UIMsgData
    {
        public bool isStart;
        public float time;
    }
    #endregion

    #region UI绑定
    [TransformPath("Bottom/obj_status/obj_status1/txt_timer")]
    private Text txt_timer;
    [TransformPath("Bottom/obj_status/obj_status1")]
    private Transform obj_status_sub1;
    [TransformPath("Bottom/obj_status/obj_status0")]
    private Transform obj_status_sub0;
    [TransformPath("Bottom/obj_status")]
    private Transform obj_status;
    [TransformPath("Bottom/obj_otherBtns")]
    private Transform obj_otherBtns;
    [TransformPath("Bottom/btn_play")]
    private Transform obj_btnPlay;
    [TransformPath("Bottom/btn_play/img_bg/txt_sutdentNum")]
    private Text txt_studentNum;
    #endregion
    //当前窗口
    private WinEnum nowWin;
    //目标状态
    private int tarStatus;
    //按钮回调
    private Action onClickCallback;
    //记录时间
    private float time;
    //结束回调
    private Action endCallback;
    //是否播放动画
    private bool isPlay = false;

    public SubWin_Info_Course(string path) : base(path)
    {
    }
    public SubWin_Info_Course(Transform t) : base(t)
    {
    }
    public override void Init()
    {
        base.Init();
      
    }


    public override void Open(UIMsgData uiMsg = null)
    {
        base.Open(uiMsg);
    }

    #region UI方法绑定
    [ButtonOnclick("Bottom/obj_status/obj_status0", true)]
    private void Btn_status0()
    {
        // This button acts only in the classroom window at status 0. Any nonzero classroomMap
        // entry sends the player to the student list, and an all-zero or empty map sends them to
        // the layout room instead.
        if (tarStatus != 0)
            return;
        if (nowWin != WinEnum.Win_CourseClassroom)
            return;
        foreach (int i in DataManager.Data.classroomMap)
        {
            if (i != 0)
            {
                btn_studentList();
                return;
            }
        }
        Btn_layout();
    }

    [ButtonOnclick("Bottom/obj_otherBtns/btn_layout", true)]
    private void Btn_layout()
    {
        // Both navigation buttons close whichever window hosts this bar, as set by the last Msg,
        // before showing their target.
        UIManager.Inst.CloseWindow(nowWin);
        UIManager.Inst.ShowWindow(WinEnum.Win_LayoutRoom, null, UILayer.Bottom);
    }
    [ButtonOnclick("Bottom/obj_otherBtns/btn_student", true)]
    private void btn_studentList()
    {
        UIManager.Inst.CloseWindow(nowWin);
        UIManager.Inst.ShowWindow(WinEnum.Win_StudentsList, null, UILayer.Bottom);
    }
    [ButtonOnclick("Bottom/btn_play", true)]
    private void btn_play()
    {
        onClickCallback?.Invoke();
    }
    #endregion

    #region 更新信息
    //更新学生数量
    private void UpdateInfo_StudentNum(string info)
    {
        txt_studentNum.text = info;
        isPlay = true;
        // The count moves up 50 and doubles in size over 0.3 seconds; EndAnim runs on completion
        // and reverses both over another 0.3 seconds.
        txt_studentNum.transform.DOLocalMoveY(50, 0.3f);
        txt_studentNum.transform.DOScale(Vector3.one * 2, 0.3f).onComplete = EndAnim;
    }
    private void EndAnim()
    {
        isPlay = false;
        txt_studentNum.transform.DOLocalMoveY(0, 0.3f);
        txt_studentNum.transform.DOScale(Vector3.one, 0.3f);
    }
    private void SetTimer()
    {
        // Each call removes one second. At zero the value is clamped and StudyTimer is stopped,
        // and the final 0:0 is still written below.
        time--;
        if (time <= 0)
        {
            time = 0;
            TimerManager.Inst.Stop("StudyTimer");
        }

        float second = time % 60;//计算秒
        float min = (time - second) / 60;//计算分钟
        // No zero padding is applied: a time of 124 gives second 4 and min (124 - 4) / 60 = 2,
        // shown as 2:4.
        txt_timer.text = string.Format("{0}:{1}", min, second);
    }
    #endregion

    private void SetWinInfo()
    {
        obj_status_sub1.localScale = Vector3.zero;
        obj_status_sub0.localScale = Vector3.zero;
        obj_status.localScale = Vector3.zero;
        obj_otherBtns.localScale = Vector3.zero;
        obj_btnPlay.localScale = Vector3.zero;
        // Any window other than the two handled below leaves every control hidden by the reset
        // above.
        switch (nowWin)
        {
            case WinEnum.Win_CourseClassroom:
                obj_otherBtns.localScale = Vector3.one;
                obj_status.localScale = Vector3.one;
                if(tarStatus==0)
                    obj_status_sub0.localScale = Vector3.one;
                else
                    obj_status_sub1.localScale = Vector3.one;
                break;
            case WinEnum.Win_StudentsList:
                // In the student list, status -1 keeps everything hidden. Status 0 shows the play
                // button and registers the count callback, and any other status shows the status
                // bar with its timer section.
                if (tarStatus == -1)
                    return;
                if (tarStatus == 0)
                {
                    obj_btnPlay.localScale = Vector3.one;
                    //发送给列表窗口
                    Win_StudentsList.Msg_WinInfo msg = new Win_StudentsList.Msg_WinInfo();
                    msg.updateInfo = UpdateInfo_StudentNum;
                    UIManager.Inst.SendMessage(WinEnum.Win_StudentsList, msg);
                }
                else
                {
                    obj_status.localScale = Vector3.one;
                    obj_status_sub1.localScale = Vector3.one;
                }
                break;
        }
    }


    #region 监听
    [UIMessageListener]
    private void OnMsg(Msg msg)
    {
        nowWin = msg.nowWin;
        tarStatus = msg.tarStatus;
        onClickCallback = msg.onClickCallback;
        SetWinInfo();
    }
    [UIMessageListener]
    private void OnMsgUpdateInfo(Msg_UpdateInfo msg)
    {
        tarStatus = msg.tarStatus;
        SetWinInfo();
    }
    [UIMessageListener]
    private void OnMsg_Timer(Msg_Timer msg)
    {
        if (msg.isStart)
        {
            time = msg.time;
            // SetTimer is called once right away, so the text shows a value before the timer's
            // first tick. A message with isStart false changes nothing.
            SetTimer();
            TimerManager.Inst.Start("StudyTimer", 1, SetTimer, true, false);
        }
    }
    #endregion
}
