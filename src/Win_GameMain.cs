/*
 * Runs the main screen, which spawns walking student figures and launches flyers from a tap
 * button. Init wires components, starts the speech-bubble loop and the 20-second leaflet timer,
 * fills the slot lists and then calls InitCreateMan, which rebuilds figures from counts stored in
 * DataManager.Data and catches up on offline time. Figures come from two sources kept in separate
 * lists: a chain of one-shot CreateMan timers capped at maxDesktopManNum, and a random number of
 * button taps. Three quick taps spend one leaflet and fly a flyer into a free slot, while message
 * listeners remove figures and free slots and write counts back to DataManager.Data.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using BDFramework;
using BDFramework.UFlux;
using BDFramework.UI;
using BDFramework.Mgr;
using BDFramework.Sql;
using DG.Tweening;
using Game.Data.Local;
using BDFramework.ResourceMgr;
using LitJson;

/// <summary>
/// 主界面
/// </summary>
[UIAttribute((int)WinEnum.Win_GameMain, "Windows/Win_GameMain")]
public class Win_GameMain : AWindow
{
    #region 组件

    [TransformPath("Centre/Mans")] Transform mans;
    [TransformPath("Centre/Flyers")] Transform Flyers;
    [TransformPath("Centre/obj_speak")] Transform speak;
    [TransformPath("Centre/obj_progress")] Transform obj_progress;

    [TransformPath("Centre/Men/img_left")] Transform img_left;
    [TransformPath("Centre/Men/img_right")] Transform img_right;

    [TransformPath("Centre/obj_zsc/img/txt_num")] Text txt_leafletNum;
    [TransformPath("Centre/obj_speak/Text")] Text txt_speak;
    [TransformPath("Centre/obj_zsc/man")] Transform man;
    [TransformPath("Centre/flyer_p")] Transform flyer_p;

    Image img_man;
    Button btn_admission;

    /// <summary>
    /// Figure containers under Centre/Mans, added in reverse child order; CreateMan picks one at
    /// random for each figure.
    /// </summary>
    List<Transform> list_manParent;
    /// <summary>
    /// Figures made by the CreateMan timer; its Count is compared with maxDesktopManNum and saved
    /// as desktopManTimerNum.
    /// </summary>
    List<Man_GameMain> list_manTimer;
    /// <summary>
    /// Figures made by tapping; they don't count toward the cap and are saved as
    /// desktopManClickNum.
    /// </summary>
    List<Man_GameMain> list_manClick;

    /// <summary>
    /// Set in Open and cleared in Close; OnMsg reads it so that a show request doesn't reopen a
    /// window that is already shown.
    /// </summary>
    bool isShow = false;

    #endregion

    #region 数据

    /// <summary>
    /// True when the timer list was below the cap at the last check, which is when a CreateMan
    /// timer gets armed; OnMsg_ClearMan starts a timer only when this is false.
    /// </summary>
    bool clickTimerStatus = false;
    /// <summary>
    /// Tap threshold for the next tap-made figure, compared with the stored
    /// DataManager.Data.clickNum.
    /// </summary>
    int rangeClickNum = 0;
    System.DateTime lastClickTime;     //最后点击招生券的时间
    int clickTimes = 0;                 //招生券点击连续次数

    List<Transform> list_flyersParent;
    List<Win_GameMain_Leaflet> list_flyer;
    List<Image> listProgress;
    /// <summary>
    /// Flyer slot indexes now in flight; CreateFlyer adds them, Msg_ClearLeaflet removes them, and
    /// clickAdmissions caps them at 35.
    /// </summary>
    List<int> listLeafletNums;

    int maxDesktopManNum = 6;       //同屏上限人的数量
    int timeCreateMan = 1200;       //单个小人产出时间

    #endregion

    public Win_GameMain(string path) : base(path) { }


    public override void Init()
    {
        base.Init();

        list_manClick = new List<Man_GameMain>();
        list_manTimer = new List<Man_GameMain>();
        
        list_manParent = new List<Transform>();
        //加载人物容器
        for (int i = mans.childCount - 1; i >= 0; i--)
        {
            list_manParent.Add(mans.GetChild(i));
        }

        //加载对话
        speak.localScale = Vector3.zero;
        // One-shot timer; OnSpeak and OnSpeakEnd re-arm each other, so the bubble waits 5 s, shows
        // for 3 s, hides and repeats.
        TimerManager.Inst.Start("GameMain_Speak", 5f, OnSpeak, false);

        // Repeats every 20 s; each tick passes 1 to SetLeafletTimes and refreshes the counter
        // text.
        TimerManager.Inst.Start("CR_Main_LeafletTimes", 20f, Timer, true);

        // Must be assigned before InitCreateMan adds ClickCreateMan to this button;
        // clickAdmissions is added first, so on each tap it runs before ClickCreateMan.
        btn_admission = man.GetComponent<Button>();
        img_man = man.GetComponent<Image>();
        btn_admission.onClick.AddListener(clickAdmissions);

        UpdateMsg();

        #region 传单
        //初始化传单容器
        list_flyersParent = new List<Transform>();
        for (int i = Flyers.childCount - 1; i >= 0; i--)
        {
            list_flyersParent.Add(Flyers.GetChild(i));
        }

        //加载传单
        list_flyer = new List<Win_GameMain_Leaflet>();
        for (int i = 0; i < list_flyersParent.Count; i++)
        {
            Transform tar_parent = list_flyersParent[i];
            // One leaflet instance per slot, so list_flyer index i sits under list_flyersParent
            // index i.
            Win_GameMain_Leaflet flyer = new Win_GameMain_Leaflet(GameObject.Instantiate(BResources.Load<GameObject>("Windows/Win_GameMain_Leaflet")), tar_parent);
            list_flyer.Add(flyer);
        }

        // Progress images keep forward child order; clickAdmissions hides entries by index 2, 1
        // and 0, so at least three children are needed.
        listProgress = new List<Image>();
        listLeafletNums = new List<int>();
        for (int i = 0; i < obj_progress.childCount; i++)
        {
            var comp = obj_progress.GetChild(i).GetComponent<Image>();
            listProgress.Add(comp);
        }

        #endregion

        // Runs last, after the lists and the button it uses are ready.
        InitCreateMan();
    }

    public override void Open(UIMsgData uiMsg = null)
    {
        base.Open(uiMsg);
        isShow = true;
        BDebug.Log("打开主页面");

        Win_Info.Msg info_Msg = new Win_Info.Msg();
        info_Msg.nowWin = WinEnum.Win_GameMain;
        // Tells the info bar which window is current.
        UIManager.Inst.SendMessage(WinEnum.Win_Info, info_Msg);

        // The three-tap progress bar starts hidden; the first counted tap in clickAdmissions shows
        // it.
        obj_progress.gameObject.SetActive(false);

        //前两天，没有获得足够的学生则弹出新手引导
        if(DataManager.Data.isShowGuide)
        {
            // While the guide flag is on, fewer than 3 students brings up the Main_One step and
            // otherwise the Main_Four step.
            if(DataManager.Data.studentList.Count < 3)
            {
                Pop_NewGuide.Msg msg = new Pop_NewGuide.Msg();
                msg.type = Pop_NewGuide.GuideType.Main_One;
                UIManager.Inst.SendMessage(WinEnum.Pop_NewGuide, msg);
            }
            else
            {
                //引导数据收集
                Pop_NewGuide.Msg msg = new Pop_NewGuide.Msg();
                msg.type = Pop_NewGuide.GuideType.Main_Four;
                UIManager.Inst.SendMessage(WinEnum.Pop_NewGuide, msg);
            }
        }
    }

    public override void Close()
    {
        base.Close();

        isShow = false;

        // A zero duration snaps both door images back to the unrotated pose, so the next Btn_Map
        // animation starts from there.
        img_left.DORotate(Vector2.zero, 0f);
        img_right.DORotate(Vector2.zero, 0f);
    }

    //招生券定时器
    void Timer()
    {
        // Called by the 20 s repeating timer.
        DataManager.Inst.SetLeafletTimes(1);
        UpdateMsg();
    }

    void UpdateMsg()
    {
        txt_leafletNum.text = string.Format("{0}/50", DataManager.Data.leafletTimes);
    }

    #region 按钮逻辑

    /// <summary>
    /// 打开地图
    /// </summary>
    [ButtonOnclick("Centre/Men/btn_map")]
    void Btn_Map()
    {
        // Rotates both door images to 45 degrees on Y over 0.5 s; only the right door's tween
        // calls MapComplete, so the window switch waits for the animation.
        img_left.DORotate(Vector2.up * 45f, 0.5f);
        img_right.DORotate(Vector2.up * 45f, 0.5f).onComplete = MapComplete;
    }

    void MapComplete()
    {
        Close();
        UIManager.Inst.ShowWindow(WinEnum.Win_Map);
    }

    /// <summary>
    /// 生成人预制
    /// </summary>
    void InitCreateMan()
    {
        // On first launch this places a full screen of timer figures; later launches rebuild the
        // saved count plus the figures due for the offline time, capped at maxDesktopManNum.
        int createNum = 0;
        int time = timeCreateMan;
        //是否第一次打开游戏
        if (DataManager.Data.openGameNum == 1)
        {
            DataManager.Data.desktopManTimerNum = maxDesktopManNum;
            Debug.Log("当前人物数量：" + DataManager.Data.desktopManTimerNum);
            createNum = maxDesktopManNum;
            BDebug.Log("首次创建小人");
        }
        else
        {
            int offTime = Tools.DateDiffSeconds(DataManager.Data.offlineTime);
            int newCreateNum = offTime / timeCreateMan;
            // Example with offTime 3000: 3000 / 1200 gives 2 new figures, and 1200 - 600 leaves
            // 600 s to the next one; with 5 saved figures, createNum is min(7, 6) = 6 and no timer
            // starts.
            time = timeCreateMan - offTime % timeCreateMan;
            createNum = Mathf.Min(DataManager.Data.desktopManTimerNum + newCreateNum, maxDesktopManNum);
            BDebug.Log("距离上次登录时间差：" + offTime + "   添加的小人数量：" + newCreateNum);
        }

        // Figures are not restored from saved data: new random students are made for the counted
        // number, at integer x positions from -700 to 699.
        for (int i = 0; i < createNum; i++)
        {
            float posX = Random.Range(-700,700);
            CreateMan(i,posX);
        }
        //允许时间定时产出
        clickTimerStatus = createNum < maxDesktopManNum;
        // One one-shot CreateMan timer fires TimerCreateMan after the leftover interval; at the
        // cap nothing is armed until a figure is cleared.
        if(clickTimerStatus)
        {
            BDebug.Log("距离下个小人创建时间：" + time);
            TimerManager.Inst.Start("CreateMan", time, TimerCreateMan, false, false);
        }
        // Tap-made figures are rebuilt from their saved count, outside the cap.
        for (int i = 0; i < DataManager.Data.desktopManClickNum; i++)
        {
            float posX = Random.Range(-700, 700);
            CreateMan(i, posX, false);
        }
        // Integer Random.Range excludes its max, so the threshold is 20 to 40 times 3, a multiple
        // of 3 from 60 to 120.
        rangeClickNum = Random.Range(20, 41) * 3;
        btn_admission.onClick.AddListener(ClickCreateMan);
        BDebug.Log(string.Format("桌面小人数量：{0}",createNum + DataManager.Data.desktopManClickNum));

        // On each app pause, OnAppPause_Create brings the live timer figures up to date.
        BDLauncher.OnAppPause += OnAppPause_Create;
    }

    /// <summary>
    /// 程序暂停
    /// </summary>
    void OnAppPause_Create()
    {
        BDebug.Log("GameMain：游戏暂停");
        int offTime = Tools.DateDiffSeconds(DataManager.Data.offlineTime);
        int newCreateNum = offTime / timeCreateMan;
        int time = timeCreateMan - offTime % timeCreateMan;
        // Repeats the offline catch-up against the live list: with 4 timer figures and offTime
        // 2500, 2 are due, min(6, 6) - 4 = 2 are added, and the timer restarts with 1200 - 100 =
        // 1100 s.
        newCreateNum = Mathf.Min(list_manTimer.Count + newCreateNum, maxDesktopManNum) - list_manTimer.Count;
        BDebug.Log("距离上次登录时间差：" + offTime + "   添加的小人数量：" + newCreateNum);
        //差值补足小人
        for (int i = 0; i < newCreateNum; i++)
        {
            CreateMan_timer();
        }
        // The running CreateMan timer is stopped before it is re-armed, so the chain restarts from
        // the recomputed remaining time.
        TimerManager.Inst.Stop("CreateMan");
        clickTimerStatus = list_manTimer.Count < maxDesktopManNum;
        if (clickTimerStatus)
        {
            TimerManager.Inst.Start("CreateMan", time, TimerCreateMan, false, false);
        }
    }

    /// <summary>
    /// 定时创建小人
    /// </summary>
    void TimerCreateMan()
    {
        // Each tick adds one figure and arms the next one-shot timer with a full interval only
        // while the list is below the cap.
        CreateMan_timer();
        clickTimerStatus = list_manTimer.Count < maxDesktopManNum;
        if (clickTimerStatus)
        {
            BDebug.Log("计时器创建小人");
            TimerManager.Inst.Start("CreateMan", timeCreateMan, TimerCreateMan, false, false);
        }
    }

    /// <summary>
    /// 计时器产出的小人
    /// </summary>
    void CreateMan_timer()
    {
        // Timer-made figures enter from a screen edge, x = -700 or 700, chosen by a coin flip.
        float posX = Random.Range(0f, 1f) > 0.5f ? -700 : 700;
        CreateMan(list_manTimer.Count, posX);
        DataManager.Data.desktopManTimerNum = list_manTimer.Count;
        Debug.Log("当前人物数量：" + DataManager.Data.desktopManTimerNum);
    }

    void ClickCreateMan()
    {
        // The tap count lives in DataManager.Data, while the threshold is re-rolled in
        // InitCreateMan and after each tap-made figure.
        DataManager.Data.clickNum++;
        if (DataManager.Data.clickNum >= rangeClickNum)
        {
            rangeClickNum = Random.Range(20, 41) * 3;
            float posX = Random.Range(0f, 1f) > 0.5f ? -700 : 700;
            CreateMan(list_manClick.Count, posX, false);
            DataManager.Data.clickNum = 0;
            DataManager.Data.desktopManClickNum = list_manClick.Count;
            BDebug.Log("点击产出的数量:" + DataManager.Data.clickNum);
        }
    }

    void CreateMan(int i, float posX,bool isTimer = true)
    {
        Transform manParent = list_manParent[UnityEngine.Random.Range(0, list_manParent.Count)];
        GameObject createMan = GameObject.Instantiate(BResources.Load<GameObject>("Prefab/man_gameMain"));

        Student student = RandomStudentPro();
        string hexStr = "";
        for (int j = 0; j < student.hexPro.Length; j++)
        {
            hexStr += student.hexPro[j].ToString() + " " + student.level[j].ToString() + " \n";
        }

        string talentStr = "count :" + student.talent.Count.ToString() + "\n";
        foreach (int index in student.talent)
        {
            talentStr += index.ToString() +"\n";
        }

        BDebug.Log(string.Format("Name:{0}  Pro:{1}  Hex:\n{2} talent:\n{3} ", student.name, student.type, hexStr, talentStr));

        Man_GameMain man = new Man_GameMain(i, student, createMan, list_manParent);
        man.Init(manParent, posX, isTimer);

        // A figure spawned at posX > 0 gets moveDir -1, so Play receives 1; one at 0 or to the
        // left gets Play(-1). Travel time is 45 to 60 s.
        int moveDir = posX > 0 ? -1 : 1;
        float moveTime = Random.Range(45f, 60f);

        man.Play(-moveDir, moveTime);

        // The flag picks the list, which decides whether clearing the figure later touches the
        // CreateMan timer.
        if (isTimer)
        {
            list_manTimer.Add(man);
        }
        else
        {
            list_manClick.Add(man);
        }
    }

    /// <summary>
    /// 随机产生属性
    /// </summary>
    Student RandomStudentPro()
    {
        Student student = new Student();
        student.sex = 1;
        // The integer range gives an image id from 1 to 5.
        student.imgId = UnityEngine.Random.Range(1,6);
        // Both name tables are read on every call; the name is a random family name followed by a
        // random first name.
        List<cfg_name> familyNames = SqliteHelper.DB.GetTableRuntime().Where("name_type = 2").FromAll<cfg_name>("*");
        List<cfg_name> firstNames = SqliteHelper.DB.GetTableRuntime().Where("name_type = 1").FromAll<cfg_name>("*");
        string familyName = familyNames[UnityEngine.Random.Range(0, familyNames.Count)].name;
        string firstName = firstNames[UnityEngine.Random.Range(0, firstNames.Count)].name;
        student.name = familyName + firstName;
        // student_weight for the current school level supplies the type weights.
        int[] weight = SqliteHelper.DB.GetTableRuntime().Where("Id = " + DataManager.Data.schoolLevel.ToString()).From<cfg_school>("*").student_weight;
        float weightNumForRandom = UnityEngine.Random.Range(0f, 10f);
        student.type = 1;
        // A roll from 0 to 10 picks the type by cumulative weight: with weights 6, 3 and 1, a roll
        // of 7.2 falls in (6, 9] and gives type 2, while rolls up to 6 or past the summed weights
        // keep type 1.
        if (weightNumForRandom > weight[0] && weightNumForRandom <= weight[0] + weight[1])
        {
            student.type = 2;
        }
        else if (weightNumForRandom > (weight[0] + weight[1]) && weightNumForRandom <= (weight[0] + weight[1] + weight[2]))
        {
            student.type = 3;
        }
        // Stat ranges, the high-stat count and the talent count come from the row for the chosen
        // type.
        cfg_studentskill studentSkillData = SqliteHelper.DB.GetTableRuntime().Where("student_level = " + student.type.ToString()).From<cfg_studentskill>("*");
        //将权重随机抽取的属性次数传进列表内存入，防止对随机重复值在遍历
        int highSkillCount = studentSkillData.skill_weight;
        List<int> highSkillIndexes = new List<int>();
        // Draws distinct indexes from 0 to 5 until skill_weight of them are chosen; skill_weight
        // above 6 would keep the loop from finishing.
        while (highSkillCount > 0)
        {
            int v = UnityEngine.Random.Range(0, 6);
            if (!highSkillIndexes.Exists(x => x == v))
            {
                highSkillIndexes.Add(v);
                highSkillCount--;
            }
        }
        for (int i = 0; i < student.hexPro.Length; i++)
        {
            // Each stat rolls from the low range, and the roll is replaced by one from the high
            // range when its index was drawn.
            float pro = UnityEngine.Random.Range(studentSkillData.low_skill[0], studentSkillData.low_skill[1]);
            for (int j = 0; j < highSkillIndexes.Count; j++)
            {
                if(highSkillIndexes[j] == i)
                {
                    pro = UnityEngine.Random.Range(studentSkillData.high_skill[0], studentSkillData.high_skill[1]);
                    highSkillIndexes.RemoveAt(j);
                }
            }
            // Formatting with f1 and parsing the text back rounds the stat to one decimal place.
            student.hexPro[i] = float.Parse(pro.ToString("f1"));
        }
        //生成天赋信息
        student.talent = new List<int>();
        // Talents are the first talent_num indexes that Tools.GetMaxIndex returns for the stats.
        int[] indexes = Tools.GetMaxIndex(student.hexPro, studentSkillData.talent_num);
        for (int i = 0; i < studentSkillData.talent_num; i++)
        {
            student.talent.Add(indexes[i]);
        }
        //生成语音信息
        List<cfg_talk> talkData = SqliteHelper.DB.GetTableRuntime().Where("talk_type = " + 11).FromAll<cfg_talk>("*");
        // The voice id comes from a random talk_type 11 row.
        student.yyID = talkData[UnityEngine.Random.Range(0, talkData.Count)].Id;

        return student;
    }

    /// <summary>
    /// 传单按钮
    /// </summary>
    void clickAdmissions()
    {
        // With no leaflets left or 35 flyers already in flight, the bar is hidden and the tap is
        // ignored.
        if (DataManager.Data.leafletTimes == 0 || listLeafletNums.Count == 35)
        {
            obj_progress.gameObject.SetActive(false);
            return;
        }

        System.DateTime nowDateTime = System.DateTime.Now;
        // Each accepted tap squashes the button image to 0.8 and bounces it back over 0.1 s.
        img_man.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        img_man.transform.DOScale(Vector3.one, 0.1f).SetEase(Ease.InBounce);

        // lastClickTime starts at its default value, so the first tap's span is huge; the
        // clickTimes == 0 test lets that tap count anyway.
        System.TimeSpan ts = nowDateTime - lastClickTime;
        lastClickTime = nowDateTime;
        // A click more than 5 s after the one before it resets a started combo; the first click of
        // a combo always counts.
        if (clickTimes == 0 || ts.TotalMilliseconds <= 5000)
        {
            clickTimes++;
            if (clickTimes <= 3)
            {
                obj_progress.gameObject.SetActive(clickTimes != 3);
                // Taps 1 and 2 hide listProgress[2] and listProgress[1]; tap 3 hides the whole
                // bar.
                listProgress[3 - clickTimes].transform.localScale = Vector3.zero;
            }
            // The third tap, or any single tap while the guide is on, spends one leaflet, restores
            // the bar images, resets the combo and launches a flyer.
            if(clickTimes == 3 || DataManager.Data.isShowGuide)
            {
                foreach (var item in listProgress)
                {
                    item.transform.localScale = Vector3.one;
                }
                if (DataManager.Data.leafletTimes > 0)
                {
                    DataManager.Inst.SetLeafletTimes(-1);
                    UpdateMsg();
                }
                clickTimes = 0;
                // Only a 0 out of the range 0 to 11 marks the flyer as not normal, a 1 in 12
                // chance.
                var type = Random.Range(0, 12);
                CreateFlyer(type);
            }
        }
        else
        {
            // A late tap only resets the combo and restores the images; it doesn't count as the
            // first of the next three.
            clickTimes = 0;
            foreach (var item in listProgress)
            {
                item.transform.localScale =Vector3.one;
            }
        }
    }

    void CreateFlyer(float type)
    {
        int index = UnityEngine.Random.Range(0, list_flyersParent.Count);

        // Candidate slots 0 to 34 line up with the 35-flyer cap in clickAdmissions.
        int[] seqs = Enumerable.Range(0, 35).ToArray();
        float startPosY = flyer_p.position.y;

        // If the rolled slot is busy, the lowest free index is used with a slower 20 to 30 s
        // flight; with slots 0, 1 and 4 busy and 4 rolled, slot 2 is used.
        if (listLeafletNums.Contains(index))
        {
            foreach (int item in seqs)
            {
                if (!listLeafletNums.Contains(item))
                {
                    index = item;
                    Win_GameMain_Leaflet leaflet = list_flyer[index];
                    bool isNormal = type != 0;
                    leaflet.Init(startPosY, isNormal);
                    float animTime = UnityEngine.Random.Range(20f, 30f);
                    leaflet.Play(animTime, index);
                    BDebug.Log("点击了招生券" + index);
                    listLeafletNums.Add(index);
                    return;
                }
            }
        }

        Win_GameMain_Leaflet flyer = list_flyer[index];
        bool normal = type != 0;
        flyer.Init(startPosY, normal);
        // A free rolled slot gets a faster 8 to 12 s flight.
        float moveTime = UnityEngine.Random.Range(8f, 12f);
        flyer.Play(moveTime, index);
        BDebug.Log("点击了招生券" + index);
        // The slot stays reserved until a Msg_ClearLeaflet with this index arrives.
        listLeafletNums.Add(index);
    }

    /// <summary>
    /// 产出对话冒泡
    /// </summary>
    void OnSpeak()
    {
        txt_speak.text = Tools.SpeakInfo(1);
        speak.localScale = Vector3.zero;
        speak.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
        TimerManager.Inst.Start("GameMain_SpeakEnd", 3f, OnSpeakEnd, false);
    }

    /// <summary>
    /// 对话冒泡关闭
    /// </summary>
    void OnSpeakEnd()
    {
        speak.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack);
        TimerManager.Inst.Start("GameMain_Speak", 5f, OnSpeak, false);
        
    }

    /// <summary>
    /// 广告按钮
    /// </summary>
    [ButtonOnclick("Centre/obj_zsc/btn_ad")]
    void Btn_AD()
    {
        Pop_AD.Msg msg = new Pop_AD.Msg(0, "看广告", "看广告，立即给招生老师补充传单，增加学校知名度！");

        UIManager.Inst.ShowWindow(WinEnum.Pop_AD, msg, UILayer.Center);
    }

    [UIMessageListener]
    void OnMsg_ClearMan(Win_GameMain.Msg_ClearMan msg)
    {
        // The figure's own isTimerCreate flag picks the list it is removed from.
        if(msg.tarMan.isTimerCreate)
        {
            list_manTimer.Remove(msg.tarMan);
            // When the timer list was at the cap no CreateMan timer was armed, so freeing a place
            // starts one with a full interval.
            if(!clickTimerStatus)
            {
                TimerManager.Inst.Start("CreateMan", timeCreateMan, TimerCreateMan);
            }
        }
        else
        {
            list_manClick.Remove(msg.tarMan);
        }

        UpdateMsg();

        msg.tarMan.Hide();

        // The saved counts follow the live lists, so the next InitCreateMan rebuilds this many
        // figures.
        DataManager.Data.desktopManTimerNum = list_manTimer.Count;
        DataManager.Data.desktopManClickNum = list_manClick.Count;
        Debug.Log("当前人物数量：" + DataManager.Data.desktopManTimerNum);
        BDebug.Log("主页面小人数量：" + (list_manTimer.Count + list_manClick.Count));
    }

    /// <summary>
    /// 打开界面是否需要完成此内容的任务
    /// </summary>
    /// <param name="msg"></param>
    [UIMessageListener]
    void OnMsg(Win_GameMain.Msg_TaskGoto msg)
    {
        // A show request opens the window only when it is hidden, a hide request always closes it,
        // and a show request while shown does nothing.
        if (!isShow && msg.isShow)
        {
            UIManager.Inst.ShowWindow(WinEnum.Win_GameMain);
        }
        else if (!msg.isShow)
        {
            Close();
        }
    }
    /// <summary>
    /// 清除传单列表
    /// </summary>
    /// <param name="msg"></param>
    [UIMessageListener]
    void OnMsg_ClearLeaflet(Win_GameMain.Msg_ClearLeaflet msg)
    {
        // Frees the slot for CreateFlyer and for the 35 cap in clickAdmissions.
        listLeafletNums.Remove(msg.index);
    }
    /// <summary>
    /// 刷新传单数值
    /// </summary>
    /// <param name="msg"></param>
    [UIMessageListener]
    void OnMsg_UpdateLeaflet(Win_GameMain.Msg_UpdateLeaflet msg)
    {
        BDebug.Log("传单刷新");
        UpdateMsg();
    }
    /// <summary>
    /// 新手引导时将点击定时器断开，并发放传单
    /// </summary>
    /// <param name="msg"></param>
    [UIMessageListener]
    void StartClickVoucher(Win_GameMain.clickVoucher msg)
    {
        // Runs one tap through the normal path; with the guide flag on, that single tap launches a
        // flyer.
        clickAdmissions();
    }

    #endregion

    #region 消息响应

    /// <summary>
    /// Carries the figure to remove; OnMsg_ClearMan hides it and updates the saved counts.
    /// </summary>
    public class Msg_ClearMan : UIMsgData
    {
        public Man_GameMain tarMan { get; private set; }
        public Msg_ClearMan(Man_GameMain man)
        {
            tarMan = man;
        }
    }

    /// <summary>
    /// 前往外部窗口产生任务，完成后弹出／不弹出主页面
    /// </summary>
    public class Msg_TaskGoto : UIMsgData
    {
        /// <summary>
        /// True asks OnMsg to show the main screen, false to close it.
        /// </summary>
        public bool isShow;
    }

    public class Msg_ClearLeaflet : UIMsgData
    {
        /// <summary>
        /// Flyer slot index to release from listLeafletNums.
        /// </summary>
        public int index;
    }

    public class Msg_UpdateLeaflet : UIMsgData
    {
    }

    public class clickVoucher : UIMsgData
    {
    }
    #endregion

}
