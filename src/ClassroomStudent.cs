/*
 * Drives one student figure in a classroom UI. The constructor binds child nodes once, Init picks
 * a sprite and a desk, and then either Play puts the figure straight at its seat or PlayMove
 * followed by MoveStart walks it along a list of waypoint transforms. Event applies a configured
 * event (speech bubble, restroom trip, sleep, eat, or a question prompt), rolls a reward, and may
 * arm a per-student timer that ends it through EndAllEvent. Looping tweens carry ids built from
 * the student id so StopAllAnim kills only this student's tweens, and animStatus stops the same
 * idle, sleep or eat loop from restarting. Walking chains tweens through moveIndex, and the stored
 * callbacks decide what runs on arrival.
 */
using BDFramework;
using BDFramework.Mgr;
using BDFramework.ResourceMgr;
using BDFramework.Sql;
using BDFramework.UFlux;
using BDFramework.UI;
using DG.Tweening;
using Game.Data.Local;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 教室学生
/// </summary>
public class ClassroomStudent
{
    //-------------------------------
    //公共
    Transform self;
    /// <summary>
    /// Body node that the idle, walk and eat tweens rotate and scale; StopAllAnim resets it.
    /// </summary>
    Transform obj_man;
    /// <summary>
    /// Seat slot: Play parents the figure here directly, and MoveIn ends here after the last
    /// waypoint.
    /// </summary>
    Transform endParent;
    Transform obj_man_zs;
    Transform obj_other_zs;
    Transform obj_startEvent;//学费事件按钮

    Transform obj_texttag;
    Text txt_texttag;

    Image img_man;
    CanvasGroup group;
    Canvas canvas;
    Canvas otherCanvas;
    /// <summary>
    /// Walk-out ends here and walk-in starts here.
    /// </summary>
    Transform startParent;

    /// <summary>
    /// Walked from index 0 upward when entering and from the last index down to 0 when leaving.
    /// </summary>
    List<Transform> list_movePaths;//运动路径,移动途中
    /// <summary>
    /// Offsets canvas sorting order in groups of three and sets the walk-in leg duration in MoveIn.
    /// </summary>
    int studentListIndex;//当前是教室里的第几个学生
    /// <summary>
    /// Cursor into list_movePaths: MoveIn increments it after each leg and MoveOut decrements it.
    /// </summary>
    int moveIndex;//运动路径,移动途中

    /// <summary>
    /// Set by PlayMove and run by MoveToPlace; WCTimerEnd overwrites it with WCEnd.
    /// </summary>
    Action moveEndCallback;  //进入后回调
    /// <summary>
    /// Run by MoveInEnd once the seat is reached: MoveStart stores MoveToPlace here, and WCTimerEnd
    /// stores WCEnd.
    /// </summary>
    Action moveInEnd;        //进入后回调
    /// <summary>
    /// Run by MoveOutEnd: PlayMoveOut stores the caller's action here, and Play_MoveOut stores
    /// WCTimer.
    /// </summary>
    Action moveOutEnd;        //离开后回调
    #region 睡觉相关
    //睡觉相关
    Transform obj_sleep;    //睡觉
    Transform obj_pao;     //Z
    /// <summary>
    /// Empty objects, one per Z sprite, whose scale tween only serves as a start delay for that Z.
    /// </summary>
    List<Transform> list_sleepTimer;//计时器隐藏物体
    /// <summary>
    /// list_zT and list_zCG are parallel: the same index refers to the same Z child.
    /// </summary>
    List<Transform> list_zT;
    List<CanvasGroup> list_zCG;
    #endregion
    #region 吃饭相关

    Transform obj_eat;     //吃饭
    Transform obj_kuai;    //筷子
    Transform obj_yun;    //饭钢
    /// <summary>
    /// Steam frames; AnimYun shows one at a time.
    /// </summary>
    List<Transform> list_yun;    //饭钢
    #endregion
    #region 说话气泡事件

    Transform obj_speak;         //气泡对话节点
    Text txt_speak;             //气泡对话文字
    #endregion
    //范围内大于0的事件
    Transform obj_rangeEvent;   //范围事件节点
    Image img_icon;             //范围事件icon
    Button btn_rangeEvent;      //范围事件按钮
    #region 结束相关
    //结束方式
    Transform obj_endEvent;    //结束事件按钮
    /// <summary>
    /// Passed to the classroom window in Msg_Chi as the parent for its end animation.
    /// </summary>
    Transform obj_chiParent;   //吃节点的父物体
    #endregion
    //桌子
    List<Desk> list_desks;

    /// <summary>
    /// 事件-交押宝
    /// </summary>
    int eventJYB;

    /// <summary>
    /// 事件-声望
    /// </summary>
    int eventSW;
    /// <summary>
    /// 状态是否已经切换过了,是事件状态
    /// </summary> 
    bool isEventStatus;
    /// <summary>
    /// 1 = idle
    /// 2 = sleep
    /// 3 = eat
    /// </summary>
    int animStatus;

    /// <summary>
    /// Its id keys every timer and tween id below, so Init must run before any of them.
    /// </summary>
    Student student;
    /// <summary>
    /// Current event config, or null when none is running; GetEventID then returns -1.
    /// </summary>
    cfg_event eventInfo;

    /// <summary>
    /// 烟雾的遍历
    /// </summary>
    int yunIndex;
    #region 初始化

    /// <summary>
    /// 构造
    /// </summary>
    /// <param name="o"></param>
    public ClassroomStudent(Transform o)
    {
        self = o;
        group = o.GetComponent<CanvasGroup>();
        canvas = o.GetComponent<Canvas>();
        o.localPosition = Vector3.zero;
        o.localScale = Vector3.one;
        // Hidden until Play sets alpha or MoveStart fades it in.
        group.alpha = 0;

        obj_man = o.Find("img_man");
        img_man = obj_man.GetComponent<Image>();

        obj_man_zs = o.Find("img_man/obj_zs");
        obj_man_zs.localScale = Vector3.zero;

        otherCanvas = o.Find("obj_other").GetComponent<Canvas>();
        obj_other_zs = o.Find("obj_other");
        // Desk nodes stay hidden until Play or MoveToPlace shows them.
        obj_other_zs.localScale = Vector3.zero;
        list_desks = new List<Desk>();
        // One Desk per child of obj_other; Init shows only the one at index 1.
        for (int i = 0; i < obj_other_zs.childCount; i++)
        {
            list_desks.Add(new Desk(obj_other_zs.GetChild(i)));
        }

        #region 获取物体
        var obj_event = o.Find("event");
        obj_startEvent = obj_event.Find("obj_startEvent");
        // Tuition button; it is only shown while student.tuition is above zero.
        obj_startEvent.GetComponent<Button>().onClick.AddListener(GetTuition);
        obj_startEvent.localScale = Vector3.zero;
        obj_chiParent = obj_event.Find("obj_chiParent");

        list_zT = new List<Transform>();
        list_zCG = new List<CanvasGroup>();
        obj_sleep = obj_event.Find("obj_sleep");
        obj_pao = obj_event.Find("obj_sleep/obj_pao");
        var obj_z = obj_event.Find("obj_sleep/obj_z");
        // Fills the Z transform and CanvasGroup lists together so their indexes line up.
        for (int i = 0; i < obj_z.childCount; i++)
        {
            list_zT.Add(obj_z.GetChild(i));
            list_zCG.Add(obj_z.GetChild(i).GetComponent<CanvasGroup>());
        }
        list_sleepTimer = new List<Transform>();
        // Creates one delay timer per Z child, matching list_zT in count.
        for (int i = 0; i < obj_z.childCount; i++)
        {
            Transform t = new GameObject("sleepTimer" + i).transform;
            t.SetParent(obj_sleep);
            list_sleepTimer.Add(t);
        }

        // Must run after list_zT and list_sleepTimer are filled. It starts the sleep loops once
        // here, and they keep playing while obj_sleep is scaled to zero, so Play_Sleep only has to
        // scale the node up.
        Play_SleepInit();
        obj_sleep.localScale = Vector3.zero;
        // Moving obj_sleep under the body makes it follow the figure's transform.
        obj_sleep.SetParent(obj_man);

        obj_eat = obj_event.Find("obj_eat");
        obj_kuai = obj_event.Find("obj_eat/obj_kuai");
        // The eat node stays inactive until Play_Eat enables it.
        obj_eat.gameObject.SetActive(false);
        obj_yun = obj_event.Find("obj_eat/yun");
        list_yun = new List<Transform>();
        for (int i = 0; i < obj_yun.childCount; i++)
        {
            list_yun.Add(obj_yun.GetChild(i));
            // All steam frames start hidden; AnimYun reveals them one by one.
            list_yun[i].localScale = Vector3.zero;
        }

        obj_speak = obj_event.Find("obj_speak");
        txt_speak = obj_event.Find("obj_speak/txt_info").GetComponent<Text>();
        // Closing the speech bubble ends the whole event with no reward.
        obj_event.Find("obj_speak/btn_close").GetComponent<Button>().onClick.AddListener(EndAllEvent);
        obj_speak.localScale = Vector3.zero;

        obj_rangeEvent = obj_event.Find("obj_rangeEvent");
        img_icon = obj_event.Find("obj_rangeEvent/img_icon").GetComponent<Image>();
        btn_rangeEvent = obj_rangeEvent.GetComponent<Button>();
        obj_rangeEvent.localScale = Vector3.zero;



        obj_endEvent = obj_event.Find("btn_endEvent");
        // The end-event button starts the paid ending in EndEvent and is shown only for the sleep
        // and eat events.
        obj_endEvent.GetComponent<Button>().onClick.AddListener(EndEvent);
        obj_endEvent.localScale = Vector3.zero;


        var anim = o.Find("anim");
        this.obj_texttag = anim.Find("obj_texttag");
        txt_texttag = anim.Find("obj_texttag/txt_num").GetComponent<Text>();
        this.obj_texttag.localScale = Vector3.zero;
        #endregion


    }

    /// <summary>
    /// Binds the student data, loads the front-facing sprite and shows only desk index 1, moving
    /// the eat node onto it. With fewer than two desks no desk is shown and obj_eat keeps its
    /// place.
    /// </summary>
    public void Init(Student student, int placeLevel)
    {
        this.student = student;
        // imgId is written after a literal "0": imgId 3 gives "img/man/img_nan_03_zm" and imgId 12
        // gives "img/man/img_nan_012_zm".
        img_man.sprite = BResources.Load<Sprite>(string.Format("img/man/img_nan_0{0}_zm", student.imgId));

        for (int i = 0; i < list_desks.Count; i++)
        {
            var status = i == 1;
            list_desks[i].SetActive(status);
            if (status)
            {
                obj_eat.SetParent(list_desks[i].GetEatParent());
                // The eat node is enlarged 1.8 times to fit the desk slot it now sits under.
                obj_eat.localScale = Vector3.one * 1.8f;
                obj_eat.localPosition = Vector3.zero;
            }
        }

        obj_man.localScale = Vector3.one;
        isEventStatus = false;
    }
    #endregion
    #region easy

    /// <summary>
    /// 回收清除
    /// </summary>
    public void Clear()
    {
        // Stops this student's event timeout timer, which uses the same key as Event, and hides
        // the tuition button.
        TimerManager.Inst.Stop("CRStudent_RangeEvent" + student.id);
        obj_startEvent.localScale = Vector3.zero;
    }

    /// <summary>
    /// 获得每日自动获得学费
    /// </summary>
    void GetTuition()
    {
        // Does nothing when tuition is zero or less. Otherwise it shows the floating number, adds
        // the amount through DataManager, zeroes the tuition and saves the student.
        if (student.tuition > 0)
        {
            PlayTexttag(student.tuition);
            DataManager.Inst.SetJYB(student.tuition);

            obj_startEvent.localScale = Vector3.zero;
            student.tuition = 0;

            DataManager.Inst.SetStudent(student);
        }
    }

    /// <summary>
    /// 获得奖励
    /// </summary>
    void GetAward()
    {
        // Pays the rolled event coin reward once and zeroes it. The tuition button comes back only
        // if unpaid tuition remains.
        if (eventJYB > 0)
        {
            PlayTexttag(eventJYB);
            DataManager.Inst.SetJYB(eventJYB);

            obj_startEvent.localScale = student.tuition > 0 ? Vector3.one : Vector3.zero;
            eventJYB = 0;
        }
        // The other reward type is logged and cleared here, with nothing added.
        if (eventSW > 0)
        {
            Debug.Log("获得声望 未添加");
            eventSW = 0;
        }

        //更新学生信息
        var message = new Win_Info.Msg_UpdateInfo { isUpdate = true };
        // Tells the info window to refresh after a payout.
        UIManager.Inst.SendMessage(WinEnum.Win_Info, message);
    }

    /// <summary>
    /// 能否点击学生
    /// </summary>
    /// <returns></returns>
    public bool GetEventStatus()
    {
        return isEventStatus;
    }

    public int GetEventID()
    {
        if (eventInfo != null)
        {
            return eventInfo.Id;
        }
        else
        {
            return -1;
        }
    }

    /// <summary>
    /// 设定时间事件
    /// </summary>
    public void Event(cfg_event cfg)
    {
        // Replaces any running event. Both rewards are zeroed, then exactly one of them is rolled.
        eventInfo = cfg;
        isEventStatus = true;
        this.eventSW = this.eventJYB = 0;
        // event_reword 1 rolls the coin reward; any other value rolls the other reward.
        if (cfg.event_reword == 1)
        {
            // The integer Random.Range excludes the upper bound: event_rewordnum {10, 20} yields
            // 10 to 19, and equal bounds yield that value.
            eventJYB = UnityEngine.Random.Range(cfg.event_rewordnum[0], cfg.event_rewordnum[1]);
        }
        else
        {
            eventSW = UnityEngine.Random.Range(cfg.event_rewordnum[0], cfg.event_rewordnum[1]);
        }
        // An Id outside 1 to 5 keeps the rolled reward but plays nothing.
        switch (cfg.Id)
        {
            //留抗议：站着说话
            case 1:
                Play_Speak(Tools.SpeakInfo(3));
                break;
            //上厕所
            case 2:
                Play_WC();
                break;
            //打瞌睡：显示睡觉动画和收拾东西的按钮
            case 3:
                Play_Sleep();
                obj_endEvent.localScale = Vector3.one;
                break;
            //吃东西：显示吃东西动画和收拾东西的按钮
            case 4:
                Play_Eat();
                obj_endEvent.localScale = Vector3.one;
                break;
            //范围事件
            case 5:
                Play_rangeEvent();
                break;

        }

        // disapper_time -1 means no timeout. Any other value ends the event through EndAllEvent,
        // with no reward.
        if (cfg.disapper_time != -1)
        {
            TimerManager.Inst.Start("CRStudent_RangeEvent" + student.id, cfg.disapper_time, EndAllEvent);
        }
    }

    /// <summary>
    /// 结束事件
    /// </summary>
    void EndEvent()
    {
        // Paid ending: it hides the button and cancels the timeout so EndAllEvent cannot fire
        // midway. It then asks the classroom window to play its end animation; the window's
        // callback pays out in EndEventCallback.
        obj_endEvent.localScale = Vector3.zero;
        TimerManager.Inst.Stop("CRStudent_RangeEvent" + student.id);

        var message = new Win_CourseClassroom.Msg_Chi { parent = obj_chiParent, callback = EndEventCallback };
        UIManager.Inst.SendMessage(WinEnum.Win_CourseClassroom, message);
    }

    //消失的动画完毕
    void EndEventCallback()
    {
        GetAward();
        EndAllEvent();
    }

    /// <summary>
    /// Unpaid reset, used by the timeout, the bubble close button and PlayMoveOut. It returns to
    /// idle and hides the question prompt and the bubble.
    /// </summary>
    void EndAllEvent()
    {
        obj_endEvent.localScale = Vector3.zero;
        eventInfo = null;
        isEventStatus = false;

        Play_Idle();
        CloseRangeEvent();
        CloseSpeak();
    }
    #endregion

    #region 动画部分
    /// <summary>
    /// 播放进入动画
    /// </summary>
    public void Play(int i, Transform startParent, Transform endParent, List<Transform> path, int order)
    {
        // Places the figure straight at its seat with no walking, shows the desk and body
        // children, starts idling and makes it visible.
        this.startParent = startParent;
        this.endParent = endParent;
        self.SetParent(endParent);
        self.localScale = Vector3.one;
        self.localPosition = Vector3.zero;
        this.studentListIndex = i;

        this.list_movePaths = path;
        // i % 3 lowers each student in a group of three: order 10 gives 10, 9 and 8 for i = 3, 4
        // and 5. The desk canvas at order + 1 sits above all three.
        this.canvas.sortingOrder = order - i % 3;
        otherCanvas.sortingOrder = order + 1;

        obj_other_zs.localScale = Vector3.one;
        obj_man_zs.localScale = Vector3.one;

        Play_Idle();

        group.alpha = 1;

        if (student.tuition > 0)
        {
            obj_startEvent.localScale = Vector3.one;
        }
        else
        {
            obj_startEvent.localScale = Vector3.zero;
        }
    }

    /// <summary>
    /// 播放时间物体进入动画
    /// </summary>
    public void PlayMove(int i, Transform startParent, Transform endParent, List<Transform> path, int order, Action action)
    {
        // Prepares a walk-in: the figure is parked at startParent and the path and arrival
        // callback are stored. Nothing moves until MoveStart is called.
        this.startParent = startParent;
        self.SetParent(startParent);
        self.localScale = Vector3.one;
        self.localPosition = Vector3.zero;
        this.studentListIndex = i;

        this.list_movePaths = path;
        this.endParent = endParent;
        this.canvas.sortingOrder = order - i % 3;
        otherCanvas.sortingOrder = order + 1;

        this.moveEndCallback = action;
    }

    /// <summary>
    /// 移动开始
    /// </summary>
    public void MoveStart()
    {
        // Starts the walking bob, then fades in for 0.5 before MoveIn walks from the first
        // waypoint and finally runs MoveToPlace.
        MoveAnim();

        moveIndex = 0;
        moveInEnd = MoveToPlace;
        group.DOFade(1, 0.5f).onComplete = MoveIn;
    }

    /// <summary>
    /// 每日移动完毕
    /// </summary>
    void MoveToPlace()
    {

        // Arrival after a walk-in: shows the desk and body children and the tuition button if
        // tuition is owed, then idles and notifies the caller.
        obj_other_zs.localScale = Vector3.one;
        obj_startEvent.localScale = student.tuition > 0 ? Vector3.one : Vector3.zero;
        obj_man_zs.localScale = Vector3.one;

        Play_Idle();

        moveEndCallback?.Invoke();
    }

    /// <summary>
    /// 播放离开动画
    /// </summary>
    public void PlayMoveOut(Action action)
    {
        // EndAllEvent calls Play_Idle, which sets animStatus to 1. Resetting it to 0 afterwards
        // lets the next Play_Idle start the idle loop instead of returning early.
        moveOutEnd = action;
        EndAllEvent();

        animStatus = 0;

        obj_rangeEvent.DOScale(Vector3.zero, 0.3f);
        MoveAnim();

        obj_other_zs.localScale = Vector3.zero;
        obj_man_zs.localScale = Vector3.zero;
        // The "_bm" sprite replaces the "_zm" one while walking out; WCTimerEnd and Init load
        // "_zm" again.
        img_man.sprite = BResources.Load<Sprite>(string.Format("img/man/img_nan_0{0}_bm", this.student.imgId));

        // Walking out starts at the last waypoint and counts down to 0.
        this.moveIndex = this.list_movePaths.Count - 1;

        MoveOut();
    }

    #region rangeEvent
    /// <summary>
    /// 上厕所
    /// </summary>
    void Play_WC()
    {
        // Shows the prompt button and wires it to the walk-out.
        img_icon.sprite = BResources.Load<Sprite>("img/event/img_dhk_nn");
        obj_rangeEvent.DOScale(Vector3.one, 0.3f);

        // Clearing first keeps a handler left by a question event from also firing.
        btn_rangeEvent.onClick.RemoveAllListeners();
        btn_rangeEvent.onClick.AddListener(Play_MoveOut);

        BDebug.Log("Play_WC" + this.isEventStatus);
    }

    /// <summary>
    /// 上厕所播放开始离开动画
    /// </summary>
    void Play_MoveOut()
    {
        // Cancels the timeout so EndAllEvent cannot reset the student while they are away.
        TimerManager.Inst.Stop("CRStudent_RangeEvent" + student.id);
        animStatus = 0;

        obj_rangeEvent.DOScale(Vector3.zero, 0.3f);
        MoveAnim();

        // The desk is moved to the seat's parent so it stays behind while the figure walks; WCEnd
        // moves it back under self.
        obj_other_zs.SetParent(self.parent);
        obj_man_zs.localScale = Vector3.zero;
        img_man.sprite = BResources.Load<Sprite>(string.Format("img/man/img_nan_0{0}_bm", this.student.imgId));

        this.moveIndex = this.list_movePaths.Count - 1;
        // After leaving, WCTimer waits and then brings the student back.
        moveOutEnd = WCTimer;
        MoveOut();
    }

    /// <summary>
    /// 厕所开始计时
    /// </summary>
    void WCTimer()
    {
        // Waits 5 timer units away before walking back in.
        TimerManager.Inst.Start("CR_StudentWC" + student.id, 5, WCTimerEnd);
    }

    /// <summary>
    /// wc开门播放
    /// </summary>
    void WCTimerEnd()
    {
        BDebug.Log("WCTimerEnd" + this.isEventStatus);
        //开门
        var message = new Win_CourseClassroom.Msg_MenAnim { isPlay = true, isOpen = true };
        UIManager.Inst.SendMessage(WinEnum.Win_CourseClassroom, message);
        // The door opens now and closes 1 unit later under the same timer key.
        TimerManager.Inst.Start("CR_StudentWC" + student.id, 1, CloseMen);
        img_man.sprite = BResources.Load<Sprite>(string.Format("img/man/img_nan_0{0}_zm", this.student.imgId));
        this.moveEndCallback = WCEnd;
        // MoveIn reaches WCEnd through moveInEnd. moveEndCallback is also set to WCEnd but is only
        // read by MoveToPlace, which is not part of this path.
        moveInEnd = WCEnd;
        moveIndex = 0;
        // The figure was faded to 0 by MoveOutEnd and fades back in before walking.
        group.DOFade(1, 0.3f).onComplete = MoveIn;
    }

    void WCEnd()
    {
        BDebug.Log("WCEnd" + this.isEventStatus);
        // Restores the desk under the figure and shows the body child, then pays the reward and
        // resets through EndEventCallback.
        obj_other_zs.SetParent(self);
        obj_man_zs.localScale = Vector3.one;
        EndEventCallback();
    }

    /// <summary>
    /// 留抗议
    /// </summary>
    void Play_Speak(string msg)
    {
        //播放对话
        this.txt_speak.text = msg;
        //播放气泡动画
        obj_speak.DOScale(Vector3.one, 0.3f);
    }

    void CloseSpeak()
    {
        // Shrinks the bubble to hide it; the text is left as it was.
        obj_speak.DOScale(Vector3.zero, 0.3f);
    }

    /// <summary>
    /// 范围事件
    /// </summary>
    void Play_rangeEvent()
    {
        // Question-event prompt: the same button is rewired to open a question.
        img_icon.sprite = BResources.Load<Sprite>("img/event/img_dhk_s");
        obj_rangeEvent.DOScale(Vector3.one, 0.3f);

        btn_rangeEvent.onClick.RemoveAllListeners();
        btn_rangeEvent.onClick.AddListener(OnClickRangeEvent);
    }

    /// <summary>
    /// 点击范围事件
    /// </summary>
    void OnClickRangeEvent()
    {
        obj_rangeEvent.DOScale(Vector3.zero, 0.3f);

        // Loads every cfg_question row with question_type 1. The integer Random.Range picks an
        // index from 0 to Count - 1.
        var list = SqliteHelper.DB.GetTableRuntime().Where("question_type = 1").FromAll<cfg_question>("*");
        var cfg = list[UnityEngine.Random.Range(0, list.Count)];
        // A correct answer calls CorrectCallback, which pays; the other callback only closes the
        // prompt.
        Pop_Question.Msg message = new Pop_Question.Msg(student, cfg.talk, cfg.answer_a, CorrectCallback, this.CloseRangeEvent);
        UIManager.Inst.SendMessage(WinEnum.Pop_Question, message);
    }

    void CorrectCallback()
    {
        GetAward();
        CloseRangeEvent();
    }

    void CloseRangeEvent()
    {
        // Clears isEventStatus but leaves eventInfo, so GetEventID can still return the last event
        // id.
        obj_rangeEvent.DOScale(Vector3.zero, 0.3f);
        this.isEventStatus = false;
    }
    #endregion

    /// <summary>
    /// 进入离开动画
    /// </summary>
    void MoveAnim()
    {
        // Stops other loops first, then squashes the body on endless yoyo loops: x to 1.03 and y
        // to 0.97 every 0.3.
        StopAllAnim();
        var x = obj_man.DOScaleX(1.03f, 0.3f).SetLoops(-1, LoopType.Yoyo);
        var y = obj_man.DOScaleY(0.97f, 0.3f).SetLoops(-1, LoopType.Yoyo);

        x.SetId("CRStudent_MoveX" + student.id);
        y.SetId("CRStudent_MoveY" + student.id);
    }

    /// <summary>
    /// idle
    /// </summary>
    void Play_Idle()
    {
        // Returns early if idle is already playing, so repeated calls do not restart the sway.
        if (this.animStatus == 1)
        {
            return;
        }
        else
        {
            animStatus = 1;
        }

        StopAllAnim();
        var angle = 5;
        var animIdleTime = 2;
        // Picks the side of the first swing: 1 or -1 with roughly equal chance.
        var dir = UnityEngine.Random.Range(0, 1f) > 0.5f ? 1 : -1;
        // The first swing goes to one random side. Only then does the endless yoyo between +5 and
        // -5 degrees start. Both carry the idle id that StopAllAnim kills.
        obj_man.DORotate(Vector3.forward * dir * angle, animIdleTime).SetId("CRStudent_Idle" + student.id).onComplete = ()=>
        {
            var anim = obj_man.DORotate(Vector3.forward * -dir *angle, animIdleTime);
            anim.SetEase(Ease.Linear);
            anim.SetLoops(-1, LoopType.Yoyo);
            anim.SetId("CRStudent_Idle" + student.id);
        };
    }

    /// <summary>
    /// 睡觉
    /// </summary>
    void Play_Sleep()
    {
        // Sleep does not restart if already asleep; showing obj_sleep reveals loops started by
        // Play_SleepInit.
        if (this.animStatus == 2)
        {
            return;
        }
        else
        {
            animStatus = 2;
        }
        StopAllAnim();

        obj_sleep.localScale = Vector3.one;
    }

    void Play_SleepInit()
    {
        //睡眠动画
        float sleepAnimTime = 2;
        // The bubble pulses to 0.3 and back forever. This tween has no id, so StopAllAnim never
        // kills it.
        var anim = obj_pao.DOScale(Vector3.one * 0.3f, sleepAnimTime);
        anim.SetEase(Ease.InSine);
        anim.SetLoops(-1, LoopType.Yoyo);
        for (int i = 0; i < list_zT.Count; i++)
        {
            // Start delays of 0, 0.6 and 1.2 stagger the Zs; a fourth or later Z also gets 1.2.
            float zDelay;
            switch (i)
            {
                case 0:
                    zDelay = 0f;
                    break;
                case 1:
                    zDelay = 0.6f;
                    break;
                default:
                    zDelay = 1.2f;
                    break;
            }

            // Copies i so each closure keeps its own index rather than the loop's final value.
            int index = i;
            this.list_zT[index].localScale = Vector3.zero;
            this.list_zT[index].localPosition = Vector3.zero;
            // The scale tween on the empty timer only waits zDelay. On completion the Z starts at
            // 0.3 scale and loops: it moves to (60, 55), grows to 1 and fades to 0 over 2, then
            // snaps back.
            list_sleepTimer[i].DOScale(Vector3.one, zDelay).onComplete += () =>
            {
                list_zT[index].localScale = Vector3.one * 0.3f;

                var move = this.list_zT[index].DOLocalMove(new Vector3(60, 55), sleepAnimTime).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);
                var scale = this.list_zT[index].DOScale(Vector3.one, sleepAnimTime).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);
                var fade = this.list_zCG[index].DOFade(0, sleepAnimTime).SetEase(Ease.Linear).SetLoops(-1, LoopType.Restart);

            };

        }
    }

    /// <summary>
    /// 吃东西
    /// </summary>
    void Play_Eat()
    {
        // Eat does not restart if already eating.
        if (this.animStatus == 3)
        {
            return;
        }
        else
        {
            animStatus = 3;
        }
        StopAllAnim();

        obj_eat.gameObject.SetActive(true);

        int angle = -15;
        int animTime = 1;
        // Chopsticks swing to -15 degrees and back over 1, looping forever under the eat id.
        var anim = obj_kuai.DORotate(Vector3.forward * angle, animTime);
        anim.SetEase(Ease.Linear);
        anim.SetLoops(-1, LoopType.Yoyo);
        anim.SetId("CRStudent_Eat" + student.id);

        // Starting at 0 makes AnimYun show frame 0 first and hide the last frame.
        yunIndex = 0;

        AnimYun();
    }

    /// <summary>
    /// Cycles the steam sprites one at a time. It shows the current sprite and hides the previous
    /// one, wrapping at the end of the list. With three children the order of visible sprites is 0,
    /// 1, 2, 0. The 0.1s scale tween on the parent does nothing visible; it only acts as a timer
    /// that calls this method again. It keeps chaining until StopAllAnim kills it by id.
    /// </summary>
    void AnimYun()
    {
        list_yun[yunIndex].localScale = Vector3.one;
        int index = yunIndex == 0 ? list_yun.Count - 1 : yunIndex - 1;


        list_yun[index].localScale = Vector3.zero;

        var tween = obj_yun.DOScale(Vector3.one, 0.1f);
        tween.onComplete = AnimYun;
        tween.SetId("CRStudent_Eat_Yun" + student.id);

        yunIndex++;
        yunIndex = yunIndex >= list_yun.Count ? 0 : yunIndex;
    }

    /// <summary>
    /// 停止所有物体动画
    /// </summary>
    void StopAllAnim()
    {
        //man
        obj_man.localRotation = Quaternion.identity;
        // Resets the scale and rotation that idle, walk and eat tweens leave midway, so the next
        // animation starts from rest.
        obj_man.localScale = Vector3.one;
        // Killed by id, keyed by student id so other students' tweens are untouched.
        DOTween.Kill("CRStudent_MoveX" + student.id);
        DOTween.Kill("CRStudent_MoveY" + student.id);
        DOTween.Kill("CRStudent_Idle" + student.id);
        DOTween.Kill("CRStudent_Eat" + student.id);
        DOTween.Kill("CRStudent_Eat_Yun" + student.id);
        // Hides the steam frames and the sleep node. The sleep loops themselves keep running,
        // hidden.
        foreach (var item in list_yun)
        {
            item.localScale = Vector3.zero; ;
        }
        //obj other
        obj_sleep.localScale = Vector3.zero; ;
        obj_eat.gameObject.SetActive(false);
    }

    /// <summary>
    /// 播放进入动画
    /// </summary>
    void MoveIn()
    {
        // The first leg takes 0.8. Later legs take 3 - studentListIndex / 3 with integer division,
        // so index 4 gives 2 and index 7 gives 1.
        if (moveIndex < list_movePaths.Count)
        {
            float t = 0.8f;
            if (moveIndex > 0)
            {
                t = 3 - (studentListIndex / 3);
            }

            // Reparenting and then tweening the local position to zero glides the figure from
            // where it is to the waypoint.
            this.self.SetParent(list_movePaths[moveIndex]);
            self.SetSiblingIndex(0);

            moveIndex++;
            var anim = self.DOLocalMove(Vector2.zero, t);
            anim.SetEase(Ease.Linear);
            anim.onComplete = MoveIn;

        }
        else
        {
            // After the last waypoint, one more leg of 1 reaches the seat and then runs MoveInEnd.
            this.self.SetParent(endParent);
            var anim = self.DOLocalMove(Vector2.zero, 1);
            anim.SetEase(Ease.Linear);
            anim.onComplete = MoveInEnd;
        }
    }
    /// <summary>
    /// 进入完毕口调用
    /// </summary>
    void MoveInEnd()
    {
        moveInEnd?.Invoke();
    }

    /// <summary>
    /// 离开动画
    /// </summary>
    void MoveOut()
    {
        // Each leg back takes 0.5. When moveIndex passes 0, the figure walks to startParent and
        // the door opens, then closes 1 unit later.
        if (moveIndex >= 0)
        {
            var t = 0.5f;
            self.SetParent(list_movePaths[moveIndex]);
            self.SetSiblingIndex(-1);

            moveIndex--;
            var anim = self.DOLocalMove(Vector2.zero, t);
            anim.SetEase(Ease.Linear);
            anim.onComplete = MoveOut;
        }
        else
        {
            this.self.SetParent(startParent);
            var anim = self.DOLocalMove(Vector2.zero, 0.5f);
            anim.SetEase(Ease.Linear);
            anim.onComplete = MoveOutEnd;
            var message = new Win_CourseClassroom.Msg_MenAnim { isPlay = true, isOpen = true };
            UIManager.Inst.SendMessage(WinEnum.Win_CourseClassroom, message);
            // Uses the same timer key as the restroom wait.
            TimerManager.Inst.Start("CR_StudentWC" + student.id, 1, CloseMen);
        }
    }

    void MoveOutEnd()
    {
        // The callback runs right away, while the 0.5 fade is still playing.
        group.DOFade(0, 0.5f);
        moveOutEnd?.Invoke();
    }

    void CloseMen()
    {
        var message = new Win_CourseClassroom.Msg_MenAnim { isPlay = true, isOpen = false };
        UIManager.Inst.SendMessage(WinEnum.Win_CourseClassroom, message);
    }


    /// <summary>
    /// 播放钱的uitexttag
    /// </summary>
    void PlayTexttag(int num)
    {
        // N0 groups thousands using the current culture, so 12345 shows as "12,345" under en-US.
        txt_texttag.text = num.ToString("N0");
        obj_texttag.localScale = Vector3.one;
        obj_texttag.localPosition = Vector3.up * 100;

        // Rises from y 100 to y 150 over 1, and EndTexttag hides it 1 unit later.
        var anim = obj_texttag.DOLocalMoveY(150, 1);
        anim.onComplete = EndTexttag;
      
    }

    /// <summary>
    /// 1s后隐藏
    /// </summary>
    void EndTexttag()
    {
        TimerManager.Inst.Start("calssroomStudent_TexttafAnim" + student.id, 1, () => { obj_texttag.localScale = Vector3.zero; });
    }
    #endregion

    /// <summary>
    /// 桌子
    /// </summary>
    class Desk
    {
        /// <summary>
        /// Wraps one desk child and its "obj_eatParent" node, which Init uses as the eat
        /// animation's anchor.
        /// </summary>
        Transform obj;
        Transform obj_eatParent;
        public Desk(Transform o)
        {
            obj = o;
            obj_eatParent = o.Find("obj_eatParent");
        }

        public void SetActive(bool isShow)
        {
            obj.gameObject.SetActive(isShow);
        }

        public Transform GetEatParent()
        {
            return obj_eatParent;
        }
    }
}
