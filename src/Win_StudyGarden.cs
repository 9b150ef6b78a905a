/*
 * Runs the idle chatter of the study garden. Init wraps each child of content in a
 * Win_StudyGarden_Item and starts two cycles through TimerManager. Every 5 seconds RandomThink
 * asks up to three idle items to open a random bubble after a short random delay. FixThink keeps
 * one fixed bubble (id 0) on screen; once the player closes it, the next is scheduled 300 seconds
 * later. Both pickers read each item's IsShow to skip busy ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BDFramework.UFlux;
using BDFramework.Mgr;
using BDFramework.UI;
using System.Linq;
using Newtonsoft.Json;
using LitJson;
using BDFramework.ResourceMgr;

[UI((int)WinEnum.Win_StudyGarden, "Windows/Win_StudyGarden")]
public class Win_StudyGarden : AWindow
{
    #region 按钮组件

    [TransformPath("content")]
    private Transform content;

    [TransformPath("content_move")]
    private Transform content_move;

    #endregion

    private List<Win_StudyGarden_Item> list_item;
    private bool isShowFixThink = false;

    private string winName = "StudyGarden";

    #region  使用Main的函数

    private int mapManStartIndex = 60;//从第60个学生开始摆放
    public Dictionary<int, float[]> allMoveTime = new Dictionary<int, float[]>();//某个序号的移动时间
    public Dictionary<int, List<Vector3>> allPosPath = new Dictionary<int, List<Vector3>>();//某个序号的路径点
    public Dictionary<int, List<String[]>> allImagePath = new Dictionary<int, List<string[]>>();//某个路径动画信息

    private List<Win_Map_Man> copyManList = new List<Win_Map_Man>(); //有学习动画的的学生列表

    private Vector3 bornPos = new Vector3(0, 635, 0);//Y635
    private Vector3 doorInRoom = new Vector3(0, 485, 0);//Y485
    private Vector3[] rowPos = new Vector3[]
    {
        new Vector3(-480,485,0),
        new Vector3(-165,485,0),
        new Vector3(155,485,0)
    };//第一排初始位置
    #endregion


    public Win_StudyGarden(string path) : base(path)
    {
    }

    public override void Init()
    {
        base.Init();

        list_item = new List<Win_StudyGarden_Item>();
        //初始化学生
        for (int i = 0; i < content.childCount; i++)
        {
            Win_StudyGarden_Item item = new Win_StudyGarden_Item(content.GetChild(i).gameObject);
            list_item.Add(item);
        }

        //直接启动行走
        endMoveAnimation(0);
    }

    public override void Open(UIMsgData uiMsg = null)
    {
        base.Open(uiMsg);
        Win_Info.Msg msg = new Win_Info.Msg()
        {
            returnWin = WinEnum.Win_Map,
            nowWin = WinEnum.Win_StudyGarden,
        };
        UIManager.Inst.SendMessage(WinEnum.Win_Info, msg);
    }

    public override void Close()
    {
        base.Close();
    }

    /// <summary>
    /// 行走完成
    /// </summary>
    /// <param name="index"></param>
    void endMoveAnimation(int index)
    {

        // Repeating timer, named after the window, that runs RandomThink at a 5-second interval.
        TimerManager.Inst.Loop(winName + "_think", 5, RandomThink, true);


        // The fixed bubble starts once right away; after it closes, OnFixThinkClosed schedules the
        // next one.
        FixThink();
    }

    /// <summary>
    /// 随机触发1~3
    /// </summary>
    private void RandomThink()
    {
        // Three idle picks are wanted per call; a busy pick is skipped and retried.
        int num = 3;//一块儿说几个话
        int i = 0;
        int tryCount = 0;//错误次数
        while (i < num)
        {
            int index = UnityEngine.Random.Range(0, list_item.Count);
            if (!list_item[index].IsShow)
            {
                i++;
                // Any pending timer for that item is removed first, so re-picking an item whose
                // bubble has not opened yet replaces its timer; that pick still counts toward the
                // three.
                TimerManager.Inst.Remove(winName + "_think_timer" + index.ToString());
                TimerManager.Inst.Loop(winName + "_think_timer" + index.ToString(), UnityEngine.Random.Range(0, 2f), () =>
                 {
                     // Integer Random.Range excludes the top, so the id is 1 to 5: 1 and 2 open a
                     // thought image, 3 to 5 a speech bubble.
                     list_item[index].OpenThink(UnityEngine.Random.Range(1, 6));
                 }, false);
            }

            tryCount++;
            // With few or no idle items, the loop gives up after 101 picks and logs instead of
            // spinning.
            if (tryCount > 100)
            {
                BDebug.Log("Error");
                return;
            }
        }
    }


    /// <summary>
    ///固定说话的 
    /// </summary>
    void FixThink()
    {
        int error = 0;
        bool isFound = false;
        while (!isFound)
        {
            int index = UnityEngine.Random.Range(0, list_item.Count);
            if (!list_item[index].IsShow)
            {
                isShowFixThink = true;
                isFound = true;
                //教育经费
                list_item[index].OpenThink(0, OnFixThinkClosed);
            }
            error++;
            error++;
            // The counter rises by two per pass, so the search stops after 51 passes without an
            // idle item, and no later fixed bubble is scheduled.
            if (error > 100)
            {
                BDebug.Log("Error");
                return;
            }
        }
    }

    /// <summary>
    /// 打开说话之后进行
    /// </summary>
    void OnFixThinkClosed()
    {
        isShowFixThink = false;
        // Next fixed bubble after 300 seconds, matching the five-minute note.
        TimerManager.Inst.Loop(winName + "_fixThink", 300, FixThink, false);//5分钟提示
    }


}
