/*
 * A classroom course window that rebuilds its scene helpers from the transform hierarchy at Init
 * and then runs a timed lesson. PlayGame writes the course and student data, starts a one-second
 * countdown and walks each student to the seat matching their position in the ID list. Each
 * arrival calls StartEvent, which starts the self-rescheduling random-event timers once everyone
 * is seated. When the countdown reaches zero during a running lesson, PlayMoveOut walks the
 * students out and Clear resets the saved data. The nested Item constructor reads the static
 * list_pathItem, so Init must build paths before seat items. The static otherEventNum and isShow
 * are shared with the nested helper classes.
 */
using BDFramework.Mgr;
using System.Collections.Generic;
using DG.Tweening;
using Game.Data.Local;
using Spine.Unity;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using BDFramework;
using BDFramework.Sql;
using BDFramework.UFlux;
using BDFramework.UI;
using Object = UnityEngine.Object;

[UIAttribute((int)WinEnum.Win_CourseClassroom, "Windows/Win_CourseClassroom")]
public class Win_CourseClassroom : AWindow
{
    /// <summary>
    /// PlayGame copies this list into the course and seats students by order: the j-th ID takes the
    /// j-th entry of list_unlockItem.
    /// </summary>
    public class Msg_PlayGame : UIMsgData
    {
        public List<int> list_studentsID;
    }

    public class Msg_Chi : UIMsgData
    {
        /// <summary>
        /// The transform the eating effect flies to; the effect's start position also takes its x
        /// from here.
        /// </summary>
        public Transform parent;
        /// <summary>
        /// Invoked when the effect finishes, after the pooled entry has been marked idle again.
        /// </summary>
        public Action callback;
    }

    public class Msg_MenAnim : UIMsgData
    {
        /// <summary>
        /// When false, OnMsg_MenAnim ignores the message entirely; otherwise isOpen chooses between
        /// opening and closing.
        /// </summary>
        public bool isPlay;
        public bool isOpen;
        public Action callback;
    }

    public class Msg_TaskGoto : UIMsgData
    {
        /// <summary>
        /// True shows the window if it is not already shown; false always closes it.
        /// </summary>
        public bool isShow;
    }

    public class Msg_NewGoods : UIMsgData
    {
        /// <summary>
        /// Only stored by OnMsg_NewGoods; the next Open highlights every map cell holding this
        /// goods ID.
        /// </summary>
        public int goodsId { get; private set; }

        public Msg_NewGoods(int goodsId)
        {
            this.goodsId = goodsId;
        }
    }

    private const CourseType courseType = CourseType.Classroom;

    /// <summary>
    /// Left and right door halves, slid along local X by the door animation.
    /// </summary>
    [TransformPath("img_bg/men_left/img_men_left")]
    private Transform men_left;

    [TransformPath("img_bg/men_right/img_men_right")]
    private Transform men_right;

    /// <summary>
    /// Map cells; Init reads these children last to first, so list_MapItem[i] lines up with
    /// DataManager.Data.classroomMap[i].
    /// </summary>
    [TransformPath("map")] 
    private Transform content;
    
    /// <summary>
    /// Holds a "startPos" child plus children named "path1", "path2"… found by name; the child
    /// count decides how many names are looked up.
    /// </summary>
    [TransformPath("content_move")] 
    private Transform content_move;
    
    /// <summary>
    /// Each child becomes a seat Item, and its child index decides which walking path it uses.
    /// </summary>
    [TransformPath("mapLayout")]
    private Transform content_mapLayout;

    /// <summary>
    /// First entry of the eating-effect pool and the template cloned when every entry is busy.
    /// </summary>
    [TransformPath("obj_chiParent/obj_chi")]
    private Transform obj_chi;
    
    /// <summary>
    /// Its children are the spots where extra-event bubbles may appear.
    /// </summary>
    [TransformPath("eventParent")]
    private Transform obj_eventParent;
    /// <summary>
    /// Used as pool entry 0 and cloned for the rest, up to maxOtherEventNum entries.
    /// </summary>
    [TransformPath("eventTemplateParent/eventTemplate")]
    private Transform obj_otherEventTemplate;

    private List<Chi> list_chi;
    
    private List<MapItem> list_MapItem; //教室地图
    /// <summary>
    /// Pool of student objects reused across lessons; it only grows, so it can hold more objects
    /// than the current lesson has students.
    /// </summary>
    private List<ClassroomStudent> list_studentItem; //学生
    private List<Item> list_AllItem; //所有位置地图
    private List<Transform> list_otherEventParent;
    private List<OtherEventItem> list_otherEventItems;
    
    /// <summary>
    /// One-based numbers of the map cells that are desks; position i in this array pairs with
    /// list_AllItem[i]. Example: DeskIndex[3] is 5, so classroomMap[4] decides whether
    /// list_AllItem[3] is usable.
    /// </summary>
    private static int[] DeskIndex = {1,2,3,5,6,7,10,11,12,14,15,16};
    
    /// <summary>
    /// Static because the nested Item constructor reads it; it is filled once in Init before any
    /// Item is built.
    /// </summary>
    private static List<PathItem> list_pathItem; //路径
    /// <summary>
    /// Seats whose desk cell holds goods, in DeskIndex order; student j of a lesson is sent to
    /// entry j.
    /// </summary>
    private static List<Item> list_unlockItem; //解锁的物品，方便场景2学生使用

    /// <summary>
    /// Read from the saved course on Open and set to 0 by Clear; Timer only walks students out when
    /// it is 1, and RangeEventOther stops when it is 0.
    /// </summary>
    private int status; //课程状态
    /// <summary>
    /// Counts up in StartEvent as students arrive and down in MoveOutEnd as they leave.
    /// </summary>
    private int moveEndNum; //记录学生开始上课的人数
    /// <summary>
    /// Remaining lesson time in seconds, lowered by one on each Timer tick.
    /// </summary>
    private float timeNum; //上课剩余时间
    /// <summary>
    /// Holds -2 whenever no purchase is waiting to be highlighted, which is what Init and
    /// PlayNewGoodsEff reset it to.
    /// </summary>
    private int newGoodsId;//刚购买的物品
    /// <summary>
    /// Recomputed on every Timer tick; once true, RangeEvent stops rescheduling itself.
    /// </summary>
    private bool isStopRangeEvent; //停止随机事件
    /// <summary>
    /// Both the size of the extra-event pool and the cap on bubbles shown at once; GetOrder also
    /// uses it as a step size.
    /// </summary>
    private const int maxOtherEventNum = 10;
    /// <summary>
    /// Number of bubble slots in use, shared by every OtherEventItem: RangeEventOther adds a whole
    /// batch at once, and each bubble gives its slot back a second after its reward text finishes.
    /// </summary>
    private static int otherEventNum;
    /// <summary>
    /// Static so the nested classes' sounds through PlayEffect are muted while the window is
    /// closed.
    /// </summary>
    private static bool isShow;
    
    //门动画
    private bool isOpenDoor; //是否开门

    public Win_CourseClassroom(string path) : base(path)
    {
    }

    /// <summary>
    /// 窗口初始化
    /// </summary>
    public override void Init()
    {
        base.Init();
        // Instance and static lists are recreated here; the static ones are then filled by this
        // window.
        list_studentItem = new List<ClassroomStudent>();
        list_pathItem = new List<PathItem>();
        list_MapItem = new List<MapItem>();
        list_AllItem = new List<Item>();
        list_unlockItem = new List<Item>();
        list_otherEventParent = new List<Transform>();
        list_otherEventItems = new List<OtherEventItem>();
        // The scene's own effect object becomes pool entry 0, so OnMsg_Chi always finds at least
        // one entry.
        list_chi = new List<Chi>(){new Chi(obj_chi,0)};

        //地图
        for (int i = content.childCount-1; i >= 0; i--)
        {
            MapItem mi = new MapItem(content.GetChild(i));
            list_MapItem.Add(mi);
        }
        
        //路径
        for (int i = 0; i < content_move.childCount; i++)
        {
            Transform t = content_move;
            if (i == 0)
            {
                t = content_move.Find("startPos");
            }
            else
            {
                t = content_move.Find("path"+ i);
            }
            list_pathItem.Add(new PathItem(t));
        }
        
        //物品
        for (int i = 0; i < content_mapLayout.childCount; i++)
        {
            Item mi = new Item(content_mapLayout.GetChild(i), i);
            list_AllItem.Add(mi);
        }
        
        //事件
        for (int i = 0; i < obj_eventParent.childCount; i++)
        {
            list_otherEventParent.Add(obj_eventParent.GetChild(i));
        }
        
        // The template plus nine clones makes maxOtherEventNum entries in total.
        list_otherEventItems.Add(new OtherEventItem(obj_otherEventTemplate,0));
        for (int i = 1; i < maxOtherEventNum; i++)
        {
            Transform t = Object.Instantiate(obj_otherEventTemplate, obj_otherEventTemplate.parent);
            list_otherEventItems.Add(new OtherEventItem(t,i));
        }
        // Must run before InitPlayGame, which seats resumed students at list_unlockItem[j].
        SetUnlockItemList();
        
        InitPlayGame();
        // Clears any pending purchase, so the first Open does not highlight anything.
        newGoodsId = -2;
    }

    /// <summary>
    /// 打开窗口
    /// </summary>
    public override void Open(UIMsgData uiMsg = null)
    {
        base.Open(uiMsg);
        // The seat list and map are rebuilt from classroomMap on every Open, since the layout may
        // have changed while the window was closed.
        SetUnlockItemList();
        SetMap();
        isShow = true;
        status = DataManager.Inst.GetCourse(CourseType.Classroom).status;
        Win_Info.Msg msg = new Win_Info.Msg
        {
            nowWin = WinEnum.Win_CourseClassroom,
            returnWin = WinEnum.Win_Map
        };
        UIManager.Inst.SendMessage(WinEnum.Win_Info,msg);
        Win_Info.Msg_SubWinCourse msg_SubWinCourse = new Win_Info.Msg_SubWinCourse
        {
            tarStatus = status,
        };
        UIManager.Inst.SendMessage(WinEnum.Win_Info,msg_SubWinCourse);
        
        Win_LayoutRoom.Msg layoutMsg =
            new Win_LayoutRoom.Msg(WinEnum.Win_CourseClassroom, CourseType.Classroom, -1);
        UIManager.Inst.SendMessage(WinEnum.Win_LayoutRoom, layoutMsg);
        //顶部人数选择
        Win_StudentsList.Msg studentsListMsg = new Win_StudentsList.Msg
        {
            tarWin = WinEnum.Win_CourseClassroom,
            tarStatus = status,
            tarCourseType = CourseType.Classroom,
        };
        UIManager.Inst.SendMessage(WinEnum.Win_StudentsList, studentsListMsg);
        
        // Sends the current remaining time to Win_Info and starts the CR_CourseTime one-second
        // timer again.
        SetWinInfoTimer();
        
        // Runs after SetMap, so the highlighted cells already show the new goods.
        PlayNewGoodsEff();
    }

    public override void Close()
    {
        base.Close();
        isShow = false;
    }

    /// <summary>
    /// Sends timeNum to Win_Info as the displayed start value, then starts the timer that calls
    /// Timer every second; Timer stops it itself when time runs out.
    /// </summary>
    private void SetWinInfoTimer()
    {
        Win_Info.Msg_Timer msg = new Win_Info.Msg_Timer()
        {
            isStart = true,
            time = this.timeNum
        };
        UIManager.Inst.SendMessage(WinEnum.Win_Info,msg);
        
        TimerManager.Inst.Start("CR_CourseTime",1, Timer, true);
    }

    /// <summary>
    /// Each tick lowers timeNum by one and turns random events off once five seconds or fewer
    /// remain. Example: 6 becomes 5, so isStopRangeEvent is true. At zero or below, students are
    /// walked out only if a lesson is running, and the timer stops either way.
    /// </summary>
    void Timer()
    {
        timeNum = timeNum - 1;
        isStopRangeEvent = timeNum <= 5;
        if (timeNum <= 0)
        {
            if (status == 1)
            {
                PlayMoveOut();
            }
            TimerManager.Inst.Stop("CR_CourseTime");
        }
    }
    
    /// <summary>
    /// 设置地图状态
    /// </summary>
    private void SetMap()
    {
        for (int i = 0; i < list_MapItem.Count; i++)
        {
            if(DataManager.Data.classroomMap[i] != 0)
                list_MapItem[i].Show(DataManager.Data.classroomMap[i]);
            else
                list_MapItem[i].Hide();
        }
    }
    
    /// <summary>
    /// 设置解锁物品
    /// </summary>
    private void SetUnlockItemList()
    {
        list_unlockItem.Clear();
        for (int i = 0; i < DeskIndex.Length; i++)
        {
            int mapIndex = DeskIndex[i] - 1;
            int goodsID = DataManager.Data.classroomMap[mapIndex];
            if (goodsID != 0)
            {
                var goodsData = SqliteHelper.DB.GetTableRuntime()
                    .Where("Id = " + goodsID)
                    .From<cfg_roomculture>("*");
                list_AllItem[i].placeLevel = goodsData.goods_level;
                list_unlockItem.Add(list_AllItem[i]);
            }
        }
    }
    
    /// <summary>
    /// 播放新增物品动效
    /// </summary>
    private void PlayNewGoodsEff()
    {
        bool isPlay = false;
        Debug.Log("新增物品：" + newGoodsId);
        for (int i = 0; i < DataManager.Data.classroomMap.Length; i++)
        {
            if(DataManager.Data.classroomMap[i] == newGoodsId)
            {
                list_MapItem[i].LiuGuanAnim();
                isPlay = true;
            }
        }
        newGoodsId = -2;
        if (isPlay)
        {
            MusicManager.Inst.Play(ClipEnum.effects_CR_LvUp);
        }
    }

    /// <summary>
    /// 教室门动画
    /// </summary>
    /// <param name="msg"></param>
    [UIMessageListenerAttribute]
    void OnMsg_MenAnim(Msg_MenAnim msg)
    {
        if (msg.isPlay)
        {
            if (msg.isOpen)
            {
                MenAnim_Open();
            }
            else
            {
                MenAnim_Close();
            }
        }
    }
    
    /// <summary>
    /// 上课
    /// </summary>
    /// <param name="msg"></param>
    [UIMessageListenerAttribute]
    private void PlayGame(Msg_PlayGame msg)
    {
        Course c = DataManager.Inst.GetCourse(CourseType.Classroom);
        // Status 1 marks the lesson as running, and dateTime lets InitPlayGame work out the
        // remaining time after a restart.
        c.status = 1;
        c.dateTime = DateTime.Now;
        // The list is copied, so later changes to the message's list do not reach the saved
        // course.
        c.studentList = new List<int>(msg.list_studentsID);
        DataManager.Inst.SetCourse(c);

        DataManager.Data.studyNum += 1;
        TaskManager.Inst.Complete();
        EventTraceManager.Inst.Uploading("classroomPlay");

        // i never changes, so only exp[0] and hexPro[0] are touched below.
        int i = 0;
        // The row for the course level supplies tuition, culture_exp and the lesson length in
        // seconds.
        cfg_classculture data = SqliteHelper.DB.GetTableRuntime()
            .Where("Id = " + c.level)
            .From<cfg_classculture>("*");
        
        // Each chosen ID is matched against the full student list. Example: config tuition 10 and
        // course tuition 5 give 15; with exp[0] at 100, hexPro[0] at 3 and culture_exp at 20,
        // exp[0] becomes 123.
        foreach (int id in msg.list_studentsID)
        {
            foreach (var item in DataManager.Inst.GetAllStudent())
            {
                if(id == item.id)
                {
                    item.status = 1;
                    item.courseType = CourseType.Classroom;
                    item.tuition = data.tuition + c.tuition;
                    item.exp[i] += (item.hexPro[i] + data.culture_exp);
                    DataManager.Inst.SetStudent(item);
                }
            }
        }
        
        timeNum = data.time;
        SetWinInfoTimer();
        // Holds only until Timer's first tick, which recomputes it from timeNum.
        isStopRangeEvent = true;
        
        UIManager.Inst.ShowWindow(WinEnum.Win_CourseClassroom,null, UILayer.Bottom);
        MenAnim_Open();
        // The door closes one second after the last student starts walking. Example: with four
        // students, starts fall at 0.5, 1.5, 2.5 and 3.5 s, and the door closes at 5 s.
        TimerManager.Inst.Start("CR_PlayGame_CloseMen",msg.list_studentsID.Count + 1,MenAnim_Close);
        
        //创建学习UI
        for (int j = 0; j < msg.list_studentsID.Count; j++)
        {
            // Objects in the pool are reused; a new one is made only when this lesson has more
            // students than any before it.
            if (j >= list_studentItem.Count)
            {
                Transform t = Object.Instantiate(ResourceMgr.BResources.Load<GameObject>("Prefab/student")).transform;
                list_studentItem.Add(new ClassroomStudent(t));
            }

            var item = DataManager.Inst.GetStudent(msg.list_studentsID[j]);
            int index = j;
            // Every student starts from the first point of the first branch under startPos.
            var startPos = list_pathItem[0].GetPaths()[0][0];
            // Needs at least as many unlocked seats as chosen students.
            Item place = list_unlockItem[j];
            var parent = place.GetParent();
            var targetPath = place.GetPath();
            moveEndNum = 0;
            
            list_studentItem[j].Init(item,place.placeLevel);
            // StartEvent is passed as the arrival callback, so each seated student advances
            // moveEndNum.
            list_studentItem[j].PlayMove(index,startPos,parent,targetPath,place.GetOrder(),StartEvent);
            // Student j starts walking after j + 0.5 s; the student ID in the timer name keeps
            // each timer name distinct.
            TimerManager.Inst.Start($"CR_StudentMoveTimer{item.id}",index + 0.5f,list_studentItem[j].MoveStart);
        }
    }

    /// <summary>
    /// 学生移动到座位后开始动作
    /// </summary>
    private void StartEvent()
    {
        moveEndNum++;
        // Event timers start once the arrival count reaches the number of students in the lesson.
        // The pool of student objects can be larger, after a bigger lesson.
        if (moveEndNum >= DataManager.Inst.GetCourse(CourseType.Classroom).studentList.Count)
        {
            BDebug.Log("学生全部回到座位");
            TimerManager.Inst.Start("CR_Event_main", 5, RangeEvent);
            TimerManager.Inst.Start("CR_Event_other", 5, RangeEventOther);
        }
    }

    /// <summary>
    /// 随机课堂事件
    /// </summary>
    private void RangeEvent()
    {
        // Loads the classroom events for scene 1 and type 1; the draw picks from these rows.
        List<cfg_event> list = SqliteHelper.DB.GetTableRuntime().Where("event_scene = 1")
            .And.Where("event_type = 1").FromAll<cfg_event>("*");
        foreach (ClassroomStudent cs in list_studentItem)
        {
            // If any pooled student is in event 5, the last row of the query result is left out of
            // this draw, once.
            if (cs.GetEventID() == 5)
            {
                list.RemoveAt(list.Count - 1);
                break;
            }
        }
        // Weighted draw. Example: weights 3, 5 and 2 give a total of 10; a roll of 6.2 passes the
        // running sum 3 and stops at 8, so the second row is chosen.
        float totalWeight = 0;
        foreach (var item in list)
        {
            totalWeight += item.event_weight;
        }
        float rangeNum = UnityEngine.Random.Range(0, totalWeight);
        int weightSum = 0;
        cfg_event eventData = null;
        for (int j = 0; j < list.Count; j++)
        {
            weightSum += list[j].event_weight;
            if (rangeNum <= weightSum)
            {
                eventData = list[j];
                break;
            }
        }
        
        // Only the first pooled objects hold this lesson's students.
        int count = DataManager.Inst.GetCourse(CourseType.Classroom).studentList.Count;
        int playCount = 0;
        List<int> indexes = new List<int>();
        // Only the first count pooled objects are checked; students already in an event are
        // counted as busy.
        for (int i = 0; i < count; i++)
        {
            if(!list_studentItem[i].GetEventStatus())
            {
                indexes.Add(i);
            }
            else
            {
                playCount++;
            }
        }
        
        // At most count / 3 + 1 students may be in events at once. Example: with 7 students the
        // limit is 3, so a new event starts only while fewer than 3 are busy and at least one is
        // idle.
        if (playCount < count / 3 + 1 && indexes.Count > 0)
        {
            int studentIndex = indexes[UnityEngine.Random.Range(0, indexes.Count)];
            list_studentItem[studentIndex].Event(eventData);
        }
        else
        {
            BDebug.Log("教室：事件满了");
        }

        // The draw repeats every six seconds until Timer signals the last seconds of the lesson.
        if (!isStopRangeEvent)
        {
            TimerManager.Inst.Start("CR_Event_main", 6, RangeEvent);
        }
        else
        {
            BDebug.Log("停止随机事件");
        }
    }
    
    /// <summary>
    /// 教室额外事件
    /// </summary>
    private void RangeEventOther()
    {
        if (status == 0) return;
        
        if (otherEventNum < maxOtherEventNum)
        {
            // The integer Random.Range excludes its upper bound, so a batch is 2 to 4 bubbles,
            // capped by the free room. Example: with 8 in use, a draw of 4 becomes 2.
            int count = UnityEngine.Random.Range(2, 5);
            if (maxOtherEventNum - otherEventNum < count)
            {
                count = maxOtherEventNum - otherEventNum;
            }

            // The counter is raised for the whole batch before any bubble is placed.
            otherEventNum += count;
            foreach (OtherEventItem oei in list_otherEventItems)
            {
                if(count <= 0) 
                    break;
                
                // Only hidden pool entries are used; each gets a random spot and a reward of 5 to
                // 10.
                if (!oei.isShow)
                {
                    count--;
                    Transform t = list_otherEventParent[UnityEngine.Random.Range(0, list_otherEventParent.Count)];
                    int num = UnityEngine.Random.Range(5, 11);
                    oei.Show(t,num);
                }
            }

            // A non-zero remainder means the pool had fewer hidden entries than the batch needed.
            if (count > 0)
            {
                BDebug.LogError("数量错误："+count);
            }
        }
        
        TimerManager.Inst.Start("CR_Event_other", 20, RangeEventOther);
    }
    
    /// <summary>
    /// 播放吃货品动效
    /// </summary>
    /// <param name="msg"></param>
    [UIMessageListenerAttribute]
    private void OnMsg_Chi(Msg_Chi msg)
    {
        //判断有没有空闲的动画物体
        for (int i = 0; i < list_chi.Count; i++)
        {
            if (!list_chi[i].isPlay)
            {
                list_chi[i].Play(msg.parent,msg.callback);
                break;
            }
            else if(i == list_chi.Count - 1)
            {
                Transform o = Object.Instantiate(obj_chi,obj_chi.parent);
                Chi c = new Chi(o,i + 1);
                c.Play(msg.parent,msg.callback);
                list_chi.Add(c);
                break;
            }
        }
    }

    /// <summary>
    /// 根据剩余时间继续播放课程
    /// </summary>
    void InitPlayGame()
    {
        if (DataManager.Inst.GetCourse(CourseType.Classroom).status == 1)
        {
            Course course = DataManager.Inst.GetCourse(CourseType.Classroom);
            var classData = SqliteHelper.DB.GetTableRuntime()
                .Where("Id = " + course.level)
                .From<cfg_classculture>("*");

            // What is left of the lesson: its configured length less the time since it started;
            // nothing left means the lesson is already over.
            timeNum = classData.time - Tools.DateDiffSeconds(course.dateTime);
            SetWinInfoTimer();
            
            if (timeNum <= 0)
            {
                Debug.Log("上课时间到了");
                // A lesson that ran out while the window was not running is reset straight away,
                // without a walk-out.
                Clear();
            }
            else
            {
                //创建学习UI
                for (int j = 0; j < course.studentList.Count; j++)
                {
                    if (j >= list_studentItem.Count)
                    {
                        Transform t = Object.Instantiate(ResourceMgr.BResources.Load<GameObject>("Prefab/student")).transform;
                        list_studentItem.Add(new ClassroomStudent(t));
                    }

                    var item = DataManager.Inst.GetStudent(course.studentList[j]);
                    int index = j;
                    var startPos = list_pathItem[0].GetPaths()[0][0];
                    Item place = list_unlockItem[j];
                    var parent = place.GetParent();
                    var targetPath = place.GetPath();
                    moveEndNum = 0;
                    list_studentItem[j].Init(item,place.placeLevel);
                    // Uses Play rather than PlayMove and passes no arrival callback, so StartEvent
                    // is called once directly below.
                    list_studentItem[j].Play(index,startPos,parent,targetPath,place.GetOrder());
                }
                // At Init the pool starts empty, so its size equals the number of resumed
                // students. The direct StartEvent call then reaches the threshold: with 4 students
                // this sets 3, and StartEvent raises it to 4.
                moveEndNum = list_studentItem.Count - 1;
                StartEvent();
                SetWinInfoTimer();
            }
        }
    }
    
    /// <summary>
    /// 离开学校
    /// </summary>
    void PlayMoveOut()
    {
        foreach (ClassroomStudent cs in list_studentItem)
        {
            if (cs.GetEventStatus())
            {
                TimerManager.Inst.Start("CR_EndTimer",10,PlayMoveOut);
                return;
            }
        }
        
        foreach (ClassroomStudent cs in list_studentItem)
        {
            cs.PlayMoveOut(MoveOutEnd);
            cs.Clear();
        }
        
        Clear();
    }
    
    /// <summary>
    /// 下课回调
    /// </summary>
    private void MoveOutEnd()
    {
        moveEndNum--;
        Debug.Log("moveEndNum：" + moveEndNum);
        if (moveEndNum <= 0)
        {
            Win_Info.Msg_UpdateInfo msg = new Win_Info.Msg_UpdateInfo
            {
                isUpdate = true,
                tarStatus = status,
                msgWin = WinEnum.Win_CourseClassroom
            };
            UIManager.Inst.SendMessage(WinEnum.Win_Info,msg);
            
            Win_StudentsList.Msg_UpdateInfo studentsListMsg = new Win_StudentsList.Msg_UpdateInfo()
            {
                tarStatus = status,
                msgWin = WinEnum.Win_CourseClassroom
            };
            UIManager.Inst.SendMessage(WinEnum.Win_StudentsList,studentsListMsg);
            
            MenAnim_Close();
        }
    }

    /// <summary>
    /// Stops both event timers, resets status and tuition for every student in the course list,
    /// then sets both the window and the saved course status to 0. The student ID list itself is
    /// left in the course.
    /// </summary>
    private void Clear()
    {
        TimerManager.Inst.Stop("CR_Event_main");
        TimerManager.Inst.Stop("CR_Event_other");
        
        Course c = DataManager.Inst.GetCourse(CourseType.Classroom);
        foreach (int id in c.studentList)
        {
            Student s = DataManager.Inst.GetStudent(id);
            s.status = 0;
            s.tuition = 0;
            DataManager.Inst.SetStudent(s);
        }

        status = c.status = 0;
        DataManager.Inst.SetCourse(c);
    }
    
    #region 门动画
    
    /// <summary>
    /// Acts only while the door is marked closed: the halves slide to -100 and +100 over one
    /// second, and the flag is set when the right half finishes.
    /// </summary>
    private void MenAnim_Open()
    {
        if (!isOpenDoor)
        {
            BDebug.Log("开门");
            PlayEffect(ClipEnum.effects_Door);
            men_left.DOLocalMoveX(-100, 1f).SetEase(Ease.Linear);
            var tween = men_right.DOLocalMoveX(100, 1f).SetEase(Ease.Linear);
            tween.onComplete += endOpen;
        }
    }

    void endOpen()
    {
        isOpenDoor = true;
    }
    
    /// <summary>
    /// Acts only once an opening has completed; both halves slide back to 0 over one second.
    /// </summary>
    private void MenAnim_Close()
    {
        if (isOpenDoor)
        {
            BDebug.Log("关门");
            PlayEffect(ClipEnum.effects_Door);
            men_left.DOLocalMoveX(0, 1);
            var tween = men_right.DOLocalMoveX(0, 1).SetEase(Ease.Linear);
            tween.onComplete += endClose;
        }
    }

    void endClose()
    {
        isOpenDoor = false;
    }
    
    #endregion

    /// <summary>
    /// 接收新手引导消息
    /// </summary>
    /// <param name="msg"></param>
    [UIMessageListenerAttribute]
    void OnMsg(Msg_TaskGoto msg)
    {
        if (!isShow && msg.isShow)
        {
            UIManager.Inst.ShowWindow(WinEnum.Win_CourseClassroom, null, UILayer.Bottom);
        }
        else
        {
            if (!msg.isShow)
            {
                Close();
            }
        }
    }

    /// <summary>
    /// 接收新购物品消息
    /// </summary>
    /// <param name="msg"></param>
    [UIMessageListenerAttribute]
    private void OnMsg_NewGoods(Msg_NewGoods msg)
    {
        newGoodsId = msg.goodsId;
    }

    /// <summary>
    /// Static so the nested helper classes can play sounds; nothing plays while the window is
    /// closed.
    /// </summary>
    static void PlayEffect(ClipEnum clipEnum)
    {
        if(isShow)
            MusicManager.Inst.Play(clipEnum);
    }
    
    /// <summary>
    /// 路径
    /// </summary>
    class PathItem
    {
        public string Name;
        private List<List<Transform>> list_path;
        
        public PathItem(Transform o)
        {
            Name = o.name + "\t";
            list_path = new List<List<Transform>>();
            for (int i = 0; i < o.childCount; i++)
            {
                List<Transform> list_t = new List<Transform>();
                for (int j = 0; j < o.GetChild(i).childCount; j++)
                {
                    Name = Name + o.GetChild(i).GetChild(j).name + "|";
                    list_t.Add(o.GetChild(i).GetChild(j));
                } 
                list_path.Add(list_t);
            }
        }
        
        public List<List<Transform>> GetPaths()
        {
            return list_path;
        }
    }
    
    /// <summary>
    /// 物品路径
    /// </summary>
    class Item
    {
        private Transform obj;
        private Transform obj_parent;
        private List<Transform> list_paths;
        private List<Transform> list_paths2; //部分座位是分叉路径，单数是list_paths，偶数是list_paths2
        public bool IsUnlock;
        private int placeID;
        private int pathIndex; //路径索引，同一个路径在z轴上会穿模，不同路径不会
        public int placeLevel;

        public Item(Transform o, int i)
        {
            placeID = i;
            obj = o;
            obj_parent = o.Find("obj_parent");
            
            // Seats share paths in threes. Example: placeID 4 gives pathIndex 2, so the seat uses
            // "path2", whose first two branches must exist; a seat past the last path gets empty
            // branches.
            pathIndex = placeID / 3 + 1;
            if (pathIndex < list_pathItem.Count)
            {
                list_paths = list_pathItem[pathIndex].GetPaths()[0];
                list_paths2 = list_pathItem[pathIndex].GetPaths()[1];
            }
            else
            {
                list_paths = new List<Transform>();
                list_paths2 = new List<Transform>();
            }
        }

        public Transform GetParent()
        {
            return obj_parent;
        }
        
        /// <summary>
        /// placeID % 3 chooses the branch: 0 takes the first, 2 takes the second and 1 picks either
        /// at random. Example: placeID 7 gives 1, so a random branch.
        /// </summary>
        public List<Transform> GetPath()
        {
            switch (placeID % 3)
            {
                case 0:
                    return list_paths;
                case 1:
                    return UnityEngine.Random.Range(0f, 1f) > 0.5f ? list_paths : list_paths2;
                case 2:
                    return list_paths2;
            }
            return list_paths;
        }

        /// <summary>
        /// Example: with maxOtherEventNum at 10, placeID 4 gives pathIndex 2 and an order of 85, so
        /// later rows of seats get lower values.
        /// </summary>
        public int GetOrder()
        {
            return 105 - pathIndex * maxOtherEventNum;
        }
    } 
    
    /// <summary>
    /// 教室地图
    /// </summary>
    class MapItem
    {
        private Transform self;
        private List<Image> list;
        private List<RectTransform> list_rect;
        private List<Transform> list_liuGuan;

        /// <summary>
        /// Each child of "mapImg" contributes its Image, its RectTransform and its first child, the
        /// sweep object, which starts hidden at scale zero.
        /// </summary>
        public MapItem(Transform o)
        {
            self = o;
            var t = o.Find("mapImg");
            list = new List<Image>();
            list_rect = new List<RectTransform>();
            list_liuGuan = new List<Transform>();
            for (int i = 0; i < t.childCount; i++)
            {
                list.Add(t.GetChild(i).GetComponent<Image>());
                list_rect.Add(t.GetChild(i).GetComponent<RectTransform>());
                list_liuGuan.Add(t.GetChild(i).GetChild(0));
                list_liuGuan[i].localScale = Vector3.zero;
            }
        }

        /// <summary>
        /// Loads the goods row and gives every image the same sprite from goods_picture, scaled by
        /// class_zoom.
        /// </summary>
        public void Show(int goodsID)
        {
            self.localScale = Vector3.one;
            cfg_roomculture data = SqliteHelper.DB.GetTableRuntime()
                .Where("Id = " + goodsID)
                .From<cfg_roomculture>("*");
            for (int i = 0; i < list.Count; i++)
            {
                list[i].sprite = ResourceMgr.BResources.Load<Sprite>(string.Format("img/goods/" + data.goods_picture));
                list[i].transform.localScale = Vector3.one * data.class_zoom;
            }
        }

        public void Hide()
        {
            self.localScale = Vector3.zero;
        }

        /// <summary>
        /// Each sweep runs from minus half to plus half of its image's width. Example: width 200
        /// moves from -100 to 100 over two seconds, then the sweep hides again.
        /// </summary>
        public void LiuGuanAnim()
        {
            for (int i = 0; i < list.Count; i++)
            {
                float width = list_rect[i].rect.width * 0.5f;
                Anim(list_liuGuan[i],width);
            }
        }

        private void Anim(Transform o, float posX)
        {
            o.localScale = Vector3.one;
            o.localPosition = Vector3.left * posX;
            var tween = o.DOLocalMoveX(posX, 2f).SetEase(Ease.Linear);
            tween.onComplete += () => o.localScale = Vector3.zero;
        }
    }

    /// <summary>
    /// 吃的动效
    /// </summary>
    class Chi
    {
        private Transform self;
        private Transform obj_chi;
        private SkeletonGraphic ske_pa;
        public bool isPlay;
        private Action endCallback;
        private int index;

        /// <summary>
        /// Entry of the eating-effect pool; isPlay is true from Play until EndPlay, and OnMsg_Chi
        /// reads it to find an idle entry.
        /// </summary>
        public Chi(Transform o, int i)
        {
            self = o;
            obj_chi = o.Find("obj_chi");
            ske_pa = o.Find("ske_pa").GetComponent<SkeletonGraphic>();
            index = i;
            self.localPosition = Vector3.zero;
            self.localRotation = Quaternion.identity;
        }
    
        /// <summary>
        /// Hides the skeleton, marks the entry busy and places it at the target's x and the
        /// parent's y, then moves it onto the target in 0.8 s before the second stage runs.
        /// </summary>
        public void Play(Transform tag,Action endCallback)
        {
            ske_pa.gameObject.SetActive(false);
            this.endCallback = endCallback;
            isPlay = true;
            self.position = new Vector3(tag.position.x, self.parent.position.y);
            var tween = self.DOMove(tag.position, 0.8f);
            tween.onComplete += Play;
        }

        /// <summary>
        /// Plays both sounds and the skeleton's "animation" once on track 0, and turns obj_chi by
        /// 40 degrees around Z over half a second.
        /// </summary>
        private void Play()
        {
            PlayEffect(ClipEnum.effects_Student_a);
            PlayEffect(ClipEnum.effects_CR_pa);
            ske_pa.AnimationState.SetAnimation(0,"animation",false);
            ske_pa.gameObject.SetActive(true);
            var tween = obj_chi.DOLocalRotate(Vector3.forward * 40, 0.5f, RotateMode.LocalAxisAdd);
            tween.onComplete += EndPlay;
            tween.SetEase(Ease.OutCubic);
        }


        /// <summary>
        /// isPlay is cleared before the callback runs; afterwards the position and rotation return
        /// to their start so the next Play begins from the same pose.
        /// </summary>
        private void EndPlay()
        {
            isPlay = false;
            endCallback?.Invoke();
            self.localPosition = Vector3.zero;
            obj_chi.localRotation = Quaternion.identity;
        }
    }
    
    /// <summary>
    /// 教室额外事件
    /// </summary>
    class OtherEventItem
    {
        private Transform self;
        private Image img;
        private Text txt_num;
        private Transform obj_texttag;
        public bool isShow { get; private set; }
        private int num;
        private int index;

        /// <summary>
        /// The click listener is added once here, so reusing an entry through Show adds no further
        /// listeners.
        /// </summary>
        public OtherEventItem(Transform o, int i)
        {
            self = o;
            index = i;
            img = o.Find("img_icon").GetComponent<Image>();
            obj_texttag = o.Find("anim/obj_texttag");
            txt_num = o.Find("anim/obj_texttag/txt_num").GetComponent<Text>();
            o.Find("img_icon/btn").GetComponent<Button>().onClick.AddListener(OnClick);
            obj_texttag.localScale = Vector3.zero;
            isShow = false;
        }

        public void Show(Transform parent,int num)
        {
            self.localScale = Vector3.one;
            img.transform.localScale = Vector3.one;
            isShow = true;
            this.num = num;
            // Chained draws choose the icon: each one takes its earlier name when an integer from
            // 1 to 99 exceeds 50, so the first name comes up about half the time and the second
            // about a quarter.
            string str = UnityEngine.Random.Range(1, 100) > 50 ? "gz" : UnityEngine.Random.Range(1, 100) > 50 ? "pg" : UnityEngine.Random.Range(1, 100) > 50 ? "xj" : "zhi" ;
            img.sprite = ResourceMgr.BResources.Load<Sprite>("Img/event/img_dhk_"+str);
            img.SetNativeSize();
            self.SetParent(parent);
            // Random local offset of 0 to 5 in x and 0 to 50 in y under the chosen spot.
            self.localPosition = new Vector2(UnityEngine.Random.Range(0f,5f),UnityEngine.Random.Range(0f, 50f));
        }

        public void Hide()
        {
            self.localScale = Vector3.zero;
        }

        /// <summary>
        /// Hides the icon, credits num through SetJYB and shows it as floating text; num is zeroed
        /// once credited.
        /// </summary>
        void OnClick()
        {
            obj_texttag.localScale = Vector3.zero;
            img.transform.localScale = Vector3.zero;
            DataManager.Inst.SetJYB(num);
            PlayTexttag(num);
            num = 0;
        }
        
        void PlayTexttag(int num)
        {
            // "N0" formats the reward as a whole number with group separators.
            txt_num.text = num.ToString("N0");
            obj_texttag.localScale = Vector3.one;
            obj_texttag.localPosition = Vector3.up * 100;
            var tween = obj_texttag.DOLocalMoveY(150, 1);
            tween.onComplete += EndTexttag;
        }

        /// <summary>
        /// One second after the text stops rising, the entry is free again and gives its slot back
        /// through otherEventNum, which lets RangeEventOther show more; the index in the timer name
        /// keeps each entry's timer separate.
        /// </summary>
        void EndTexttag()
        {
            TimerManager.Inst.Start("CR_TexttafAnim" + index, 1, () =>
            {
                isShow = false; 
                obj_texttag.localScale = Vector3.zero; 
                otherEventNum--;
            });
        }
    }
}
