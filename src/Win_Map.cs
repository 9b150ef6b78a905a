/*
 * Shows the map window and fills it with animated walkers. The Transform fields are bound by path
 * inside the window. Init unlocks the xuetang building and builds nine Win_Map_Man walkers, each
 * slotted into the Bottom, Center or Top layer next to a building. Some walkers stand and speak,
 * and the others pace a two-point path back and forth. Building buttons either log a line or close
 * the map and open another window, and a Msg_TaskGoto message opens or closes the map.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BDFramework.UI;
using BDFramework.UFlux;

/// <summary>
/// Registers the window under WinEnum.Win_Map with its resource path. The strings in the
/// TransformPath and ButtonOnclick attributes below are child paths inside it, so they must match
/// its hierarchy.
/// </summary>
[UI((int)WinEnum.Win_Map, "Windows/Win_Map")]
public class Win_Map : AWindow
{

    #region 数据列表

    [TransformPath("Bottom/shougongfang")]
    Transform shougongfang;
    [TransformPath("Bottom/neiwushi")]
    Transform neiwushi;
    [TransformPath("Center/yuyingshi")]
    Transform yuyingshi;
    [TransformPath("Center/xuetang")]
    Transform xuetang;
    [TransformPath("Top/chufang")]
    Transform chufang;
    [TransformPath("Top/caiyuan")]
    Transform caiyuan;
    [TransformPath("Top/nandexueyuan")]
    Transform nandexueyuan;
    [TransformPath("Bottom")]
    Transform Bottom;
    [TransformPath("Center")]
    Transform Center;
    [TransformPath("Top")]
    Transform Top;
    /// <summary>
    /// 当前界面是否显示
    /// </summary>
    bool isShow = false;
    /// <summary>
    /// 小人1
    /// </summary>
    Win_Map_Man man1;
    /// <summary>
    /// 小人2
    /// </summary>
    Win_Map_Man man2;
    /// <summary>
    /// 小人3
    /// </summary>
    Win_Map_Man man3;
    /// <summary>
    /// 小人4
    /// </summary>
    Win_Map_Man man4;
    /// <summary>
    /// 小人5
    /// </summary>
    Win_Map_Man man5;
    /// <summary>
    /// 小人6
    /// </summary>
    Win_Map_Man man6;
    /// <summary>
    /// 小人7
    /// </summary>
    Win_Map_Man man7;
    /// <summary>
    /// 小人8
    /// </summary>
    Win_Map_Man man8;
    /// <summary>
    /// 小人9
    /// </summary>
    Win_Map_Man man9;

    /// <summary>
    /// 小人移动位置3
    /// </summary>
    List<Vector3> path3 = new List<Vector3>() { new Vector3(-196, 718, 0), new Vector3(168, 541, 0) };
    /// <summary>
    /// Indexed alongside path3. A lap that starts at the first point draws its sprite from
    /// imgPath3[0], and a lap that starts at the second draws from imgPath3[1], so each direction
    /// keeps one fixed look.
    /// </summary>
    List<string[]> imgPath3 = new List<string[]>() { new string[] { "Img/man/img_nv_02_cm" }, new string[] { "Img/man/img_nv_02_bm" } };
    /// <summary>
    /// 小人4移动位置4
    /// </summary>
    List<Vector3> path4 = new List<Vector3>() { new Vector3(584, 658, 0), new Vector3(-687, 66, 0) };
    /// <summary>
    /// Three sprites per direction, one picked at random each lap; man7 walks with this list as
    /// well.
    /// </summary>
    List<string[]> imgPath4 = new List<string[]>() { new string[] { "Img/man/img_nan_01_cm", "Img/man/img_nv_01_cm", "Img/man/img_nan_06_cm" }, new string[] { "Img/man/img_nan_05_cm", "Img/man/img_nv_02_cm", "Img/man/img_nan_03_cm" } };
    /// <summary>
    /// 小人5移动位置5
    /// </summary>
    List<Vector3> path5 = new List<Vector3>() { new Vector3(-685, 14, 0), new Vector3(589, 613, 0) };
    List<string[]> imgPath5 = new List<string[]>() { new string[] { "Img/man/img_nan_02_cm", "Img/man/img_nv_02_cm", "Img/man/img_nv_01_cm" }, new string[] { "Img/man/img_nan_04_cm", "Img/man/img_nan_06_cm", "Img/man/img_nan_02_cm" } };
    /// <summary>
    /// 小人6移动位置6
    /// </summary>
    List<Vector3> path6 = new List<Vector3>() { new Vector3(621, 51, 0), new Vector3(-597, -532, 0) };
    /// <summary>
    /// 小人7移动位置7
    /// </summary>
    List<Vector3> path7 = new List<Vector3>() { new Vector3(621, 51, 0), new Vector3(-597, -532, 0) };
    /// <summary>
    /// 小人9移动位置9
    /// </summary>
    List<Vector3> path9 = new List<Vector3>() { new Vector3(-60, -404, 0), new Vector3(362, -625, 0) };
    List<string[]> imgPath9 = new List<string[]>() { new string[] { "Img/man/img_nan_01_cm" }, new string[] { "Img/man/img_nan_01_bm" } };
    #endregion

    #region  构造函数
    public Win_Map(string path)
    : base(path)
    {

    }

    #endregion


    #region 窗口回调

    public override void Init()
    {
        base.Init();
        // Makes the xuetang button clickable and hides its locking child.
        xuetang.GetComponent<Button>().interactable = true;
        xuetang.Find("locking").gameObject.SetActive(false);
        initMan();
    }
    public override void Open(UIMsgData uiMsg = null)
    {
        base.Open(uiMsg);
        // OnMsg reads this flag so it does not call ShowWindow again while the map is already up.
        isShow = true;
        // Tells Win_Info that the map is the current window and that Win_GameMain is the return
        // window.
        Win_Info.Msg data = new Win_Info.Msg();
        data.nowWin = WinEnum.Win_Map;
        data.returnWin = WinEnum.Win_GameMain;
        UIManager.Inst.SendMessage(WinEnum.Win_Info, data);
    }

    #endregion

    #region  界面方法

    private void initMan()
    {
        // Later siblings draw on top, so the index next to each building decides whether a walker
        // appears over or under it. Each SetSiblingIndex also shifts the children after it, so
        // creation order matters.
        int siblingIndex = neiwushi.GetSiblingIndex() + 2;
        man1 = new Win_Map_Man(1, Bottom, siblingIndex + 1, "Img/man/img_nan_04_bm", 0.5f, 0);
        man2 = new Win_Map_Man(2, Bottom, siblingIndex, "Img/man/img_nan_03_cm", 0.5f);
        // The constructor already placed the bubble at RightTop, so this override has to come
        // after construction.
        man1.SetSpeakLocation(SpeakLocation.LeftBottom);
        man4 = new Win_Map_Man(4, Bottom, siblingIndex + 3, null, 0.5f);
        man5 = new Win_Map_Man(5, Bottom, siblingIndex + 4, null, 0.5f);
        siblingIndex = shougongfang.GetSiblingIndex() + 1;
        man3 = new Win_Map_Man(3, Bottom, siblingIndex, null, 0.5f);
        siblingIndex = xuetang.GetSiblingIndex() + 2;
        man6 = new Win_Map_Man(6, Center, siblingIndex, null, 0.5f);
        // man6 and man7 start a fade-out here, then init resets them to invisible and inactive
        // before MoveReverse fades them in.
        man6.Alpha(false);
        man7 = new Win_Map_Man(7, Center, siblingIndex + 1, null, 0.5f);
        man7.Alpha(false);
        siblingIndex = nandexueyuan.GetSiblingIndex() - 1;
        man8 = new Win_Map_Man(8, Top, siblingIndex, "Img/man/img_nan_05_zm", 0.5f);
        man9 = new Win_Map_Man(9, Top, siblingIndex + 1, null, 0.5f);

        // Standing walkers are positioned, reset by init, then faded in over 2 by Alpha(true).
        // StartSpeak(6) starts the speech-bubble cycle.
        man1.SetManPos(new Vector3(-195, 841, 0));
        man1.init();
        man1.Alpha(true);
        man1.StartSpeak(6);

        man2.SetManPos(new Vector3(-113, 872, 0));
        man2.init();
        man2.Alpha(true);

        // man3 passes no time range, so each of its laps takes a random 10 to 15 from the walker's
        // default range.
        man3.init();
        man3.MoveReverse(path3, imgPath3);

        man4.init();
        // With {50, 55}, each lap lasts between 50 and 55, and the range is kept for every reverse
        // lap.
        man4.MoveReverse(path4, imgPath4, new float[] { 50, 55 });

        man5.init();
        man5.MoveReverse(path5, imgPath5, new float[] { 50, 55 });

        man6.init();
        man6.MoveReverse(path6, imgPath5, new float[] { 55, 65 });

        man7.init();
        man7.MoveReverse(path7, imgPath4, new float[] { 55, 65 });

        man8.init();
        man8.SetManPos(new Vector3(-312, -812, 0));
        man8.Alpha(true);
        man8.StartSpeak(8);

        man9.init();
        man9.MoveReverse(path9, imgPath9, new float[] { 20, 25 });
    }

    #endregion

    #region 按钮方法

    /// <summary>
    /// 进入手工坊
    /// </summary>
    [ButtonOnclick("Bottom/shougongfang", true)]
    void OpenShouGongFang()
    {
        // Not open yet: the button only logs.
        BDebug.Log("手工坊暂未开放");
    }
    /// <summary>
    /// 进入内务室
    /// </summary>
    [ButtonOnclick("Bottom/neiwushi", true)]
    void OpenNeiWuShi()
    {
        BDebug.Log("内务室暂未开放");
    }
    /// <summary>
    /// 进入育婴室
    /// </summary>
    [ButtonOnclick("Center/yuyingshi", true)]
    void OpenYuYingShi()
    {
        Close();
        UIManager.Inst.ShowWindow(WinEnum.Win_CourseNursery);
    }
    /// <summary>
    /// 进入学堂
    /// </summary>
    [ButtonOnclick("Center/xuetang", true)]
    void OpenXueTang()
    {
        Close();
        UIManager.Inst.ShowWindow(WinEnum.Win_CourseClassroom);
        EventTraceManager.Inst.Uploading("openClassroom", null);
    }
    /// <summary>
    /// 进入厨房
    /// </summary>
    [ButtonOnclick("Top/chufang", true)]
    void OpenChuFang()
    {
        BDebug.Log("厨房暂未开放");
    }
    /// <summary>
    /// 进入菜园
    /// </summary>
    [ButtonOnclick("Top/caiyuan", true)]
    void OpenCaiYuan()
    {
        Close();
        UIManager.Inst.ShowWindow(WinEnum.Win_StudyGarden);
    }
    /// <summary>
    /// 进入男德学院
    /// </summary>
    [ButtonOnclick("Top/nandexueyuan/btn", true)]
    void OpenNanDeXueYuan()
    {
        // This button is the btn child of nandexueyuan, not the building itself, and it leads back
        // to Win_GameMain.
        Close();
        UIManager.Inst.ShowWindow(WinEnum.Win_GameMain);
    }

    #endregion

    public override void Close()
    {
        base.Close();
        isShow = false;
    }
    #region 消息方法

    public class Msg_TaskGoto : UIMsgData
    {
        public bool isShow;
    }
    [UIMessageListener]
    void OnMsg(Msg_TaskGoto msg)
    {
        // Hidden and asked to show opens the map, and asked to hide closes it. Already shown and
        // asked to show does nothing.
        if (!this.isShow && msg.isShow)
        {
            UIManager.Inst.ShowWindow(WinEnum.Win_Map);
        }

        else if (!msg.isShow)
        {
            Close();
        }
    }
    #endregion
}
