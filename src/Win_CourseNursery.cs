/*
 * Runs a nursery window whose seated items pop up thought and speech bubbles on timers. Init wraps
 * each child of content in a Win_StudyNursery_Item, starts the background tweens, then calls
 * endMoveAnimation, which runs RandomThink every 5 seconds and opens one fixed thought through
 * FixThink. Open points Win_Info at this window with Win_Map as the return target, and starts a
 * baby-cry sound every 3 seconds that Close removes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BDFramework.UFlux;
using System.Linq;
using BDFramework.UI;
using UnityEngine.UI;
using DG.Tweening;
using BDFramework.ResourceMgr;


[UI((int)WinEnum.Win_CourseNursery, "Windows/Win_CourseNursery")]
public class Win_CourseNursery : AWindow
{
    [TransformPath("img_bg/BG/img_sha1")]
    Transform obj_sha1;
    [TransformPath("img_bg/BG/img_sha2")]
    Transform obj_sha2;
    [TransformPath("content")]
    Transform content;
    [TransformPath("content_move")]
    Transform content_move;
    [TransformPath("img_bg/men_left/img")]
    Transform men_left;
    [TransformPath("img_bg/men_right/img")]
    Transform men_right;


    List<Win_StudyNursery_Item> list_item;

    string winName = "StudyNursery";
    int mapManStartIndex = 40;
    List<Win_Map_Man> copyManList = new List<Win_Map_Man>();

    Vector3 bornPos = new Vector3(0, 680, 0);
    Vector3 doorInRoom = new Vector3(0, 485, 0);
    public Dictionary<int, float[]> allMoveTime = new Dictionary<int, float[]>();
    public Dictionary<int, List<Vector3>> allPosPath = new Dictionary<int, List<Vector3>>();
    public Dictionary<int, List<string[]>> allImagePath = new Dictionary<int, List<string[]>>();

    Vector3[] rowPos = new Vector3[]
    {
        new Vector3(-480, 485, 0),
        new Vector3(-165, 485, 0),
        new Vector3(155, 485, 0),
    };

    bool isShowFixThink = false;

    public Win_CourseNursery(string path) : base(path)
    {

    }
    public override void Init()
    {
        base.Init();

        list_item = new List<Win_StudyNursery_Item>();
        // One item per child of content, in hierarchy order; RandomThink and FixThink pick items by
        // their index in this list.
        for (int i = 0; i < content.childCount; i++)
        {
            Win_StudyNursery_Item t = new Win_StudyNursery_Item(content.GetChild(i).gameObject);
            list_item.Add(t);
        }

        BGAnim();

        endMoveAnimation(0);
    }

    public override void Open(UIMsgData uiMsg = null)
    {
        base.Open(uiMsg);
        Win_Info.Msg msg = new Win_Info.Msg();
        msg.returnWin = WinEnum.Win_Map;
        msg.nowWin = WinEnum.Win_CourseNursery;
        UIManager.Inst.SendMessage(WinEnum.Win_Info, msg);
        // The key babyCry must match the Remove in Close, or this timer outlives the window.
        TimerManager.Inst.Loop("babyCry", 3, startBabyEffect, true);
    }

    public override void Close()
    {
        TimerManager.Inst.Remove("babyCry");
        base.Close();
    }

    void startBabyEffect()
    {
        MusicManager.Inst.Play(ClipEnum.effects_BabyCryBig);
    }






    void endMoveAnimation(int index)
    {
        TimerManager.Inst.Loop(this.winName + "_think", 5, RandomThink, true);

        FixThink();
    }









    /// <summary>
    /// Slides the two door images 100 units apart over 1 second with an OutBack overshoot;
    /// MenAnim_Close brings both back to x 0.
    /// </summary>
    void MenAnim_Open()
    {
        men_left.DOLocalMoveX(-100, 1).SetEase(Ease.OutBack);
        men_right.DOLocalMoveX(100, 1).SetEase(Ease.OutBack);
    }
    void MenAnim_Close()
    {
        men_left.DOLocalMoveX(0, 1);
        men_right.DOLocalMoveX(0, 1);
    }


    /// <summary>
    /// Yoyo with -1 loops swings each tween between start and target forever: img_sha1 tilts 5
    /// degrees about z and stretches to 1.2 on x over 2 seconds, and img_sha2 does the same while
    /// keeping its y rotation at 180.
    /// </summary>
    void BGAnim()
    {
        // BG
        obj_sha1.DOLocalRotate(Vector3.back * 5, 2).SetLoops(-1, LoopType.Yoyo);
        obj_sha1.DOScaleX(1.2f, 2).SetLoops(-1, LoopType.Yoyo);
        obj_sha2.DOLocalRotate(new Vector3(0, 180, -5), 2).SetLoops(-1, LoopType.Yoyo);
        obj_sha2.DOScaleX(1.2f, 2).SetLoops(-1, LoopType.Yoyo);

    }




    /// <summary>
    /// Asks for three bubbles at once. An index counts as soon as it is drawn, but IsShow turns
    /// true only when its delayed timer fires, so the same index can be drawn again and fewer than
    /// three items may show.
    /// </summary>
    void RandomThink()
    {
        int count = 3;
        int num = 0;
        int tryCount = 0;
        while (num < count)
        {
            // With an empty list the integer Range(0, 0) returns 0 and the indexer throws, so
            // content needs at least one child.
            int rand = UnityEngine.Random.Range(0, list_item.Count);
            if (!list_item[rand].IsShow)
            {
                num++;
                // The integer Range gives event ids 1 to 5. The key carries the index, so each
                // item gets its own one-shot timer with a 0 to 2 second delay; a timer still
                // pending for the same item is replaced.
                TimerManager.Inst.Remove(winName + "_think_timer" + rand);
                TimerManager.Inst.Loop(winName + "_think_timer" + rand, UnityEngine.Random.Range(0f, 2f), () => { list_item[rand].OpenThink(UnityEngine.Random.Range(1, 6)); }, false);
            }

            tryCount++;
            // When fewer than three items are free the count never fills, so the loop stops after
            // 101 tries and logs.
            if (tryCount > 100)
            {
                BDebug.Log("Error");
                break;
            }
        }
    }

    /// <summary>
    /// Opens event 0 on one free item chosen at random, passing a callback that the item's
    /// CloseThink runs when that thought is clicked away.
    /// </summary>
    void FixThink()
    {
        int tryCount = 0;
        bool isNext = false;
        while (!isNext)
        {
            int rand = UnityEngine.Random.Range(0, list_item.Count);
            if (!list_item[rand].IsShow)
            {
                isShowFixThink = isNext = true;
                list_item[rand].OpenThink(0, () =>
                {
                    isShowFixThink = false;
                    // The next fixed thought is scheduled only here, so the 300-second gap counts
                    // from the click, not from when the thought opened.
                    TimerManager.Inst.Loop(this.winName + "_fixThink", 300, FixThink, false);
                });
            }

            tryCount++;
            // tryCount rises by two per pass, so when every item is showing the loop gives up
            // after 51 passes.
            tryCount++;
            if (tryCount > 100)
            {
                BDebug.Log("Error");
                break;
            }
        }
    }
}
