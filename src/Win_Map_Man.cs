/*
 * Drives one map walker. The constructor copies the Win_Map_Man prefab under a layer, finds its
 * children and starts an endless squash-and-stretch loop on its base. The caller then either
 * places it and starts the speech cycle, in which StartSpeak and ShowSpeak schedule each other
 * through TimerManager, or sends it walking. MoveReverse walks a two-point path with a fade-in and
 * a timed fade-out, then reverses the same list and calls itself again. Move does the same between
 * Transforms, while MoveTo chains MoveToTarget through a path once and hides the walker. StopAll
 * ends the tweens and timers for Destroy and DestroySchool.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BDFramework;
using Debug = BDFramework.BDebug;
using BDFramework.Mgr;
using BDFramework.ResourceMgr;
using BDFramework.UFlux;
using DG.Tweening;

/// <summary>
/// 坐标人管理
/// </summary>
public class Win_Map_Man
{
    /// <summary>
    /// Appended to the object name and to every TimerManager key, and passed to the MoveTo callback
    /// as id - 20. Two live walkers with the same id would share timer keys.
    /// </summary>
    private int id;
    /// <summary>
    /// 模型对象
    /// </summary>
    GameObject obj;
    /// <summary>
    /// 底部
    /// </summary>
    GameObject base_obj;
    /// <summary>
    /// 图案大小
    /// </summary>
    float base_size;
    /// <summary>
    /// 行人对象
    /// </summary>
    GameObject man;
    /// <summary>
    /// 行人图片
    /// </summary>
    Image man_img;
    /// <summary>
    /// 说话框对象
    /// </summary>
    GameObject obj_speak;
    /// <summary>
    /// 显示文字
    /// </summary>
    Text txt_speak;
    /// <summary>
    /// 关闭对话
    /// </summary>
    Button btn_close;
    /// <summary>
    /// 说话按钮
    /// </summary>
    Button obj_btn;

    /// <summary>
    /// 初始位置
    /// </summary>
    Vector2 pos = new Vector2(700, 300);
    /// <summary>
    /// 基础数据大小
    /// </summary>
    int FixWidth = 162;
    int FixHeight = 239;
    /// <summary>
    /// 说话框缩放大小
    /// </summary>
    Vector3 speak_scale = new Vector3(1, 1, 1);
    /// <summary>
    /// 说话间隔
    /// </summary>
    float Speakinterval;

    public delegate void callback(int a);
    /// <summary>
    /// 类型
    /// </summary>
    int type;

    /// <summary>
    /// 移动时间，min、max区间随机数
    /// </summary>
    float[] move_time_range = { 10, 15 };

    /// <summary>
    /// 坐标路径
    /// </summary>
    List<Vector3> path = new List<Vector3>();

    /// <summary>
    /// 坐标路径(正路径)
    /// </summary>
    List<Vector3> posPath_Complete;
    /// <summary>
    /// 图片路径
    /// </summary>
    List<string[]> imagePathArr = new List<string[]>();
    /// <summary>
    /// 图片路径(return人物随机形象)
    /// </summary>
    List<string[]> imagePath_Complete;
    /// <summary>
    /// 是否回头行走
    /// </summary>
    bool isReturnPath = false;

    /// <summary>
    /// 人物坐标
    /// </summary>
    List<Transform> path1 = new List<Transform>();

    /// <summary>
    /// 人物坐标(正路径)
    /// </summary>
    List<Transform> posPath1_Complete;

    Tween moveAnim;

    /// <summary>
    /// 创建角色
    /// </summary>
    /// <param name="id"></param>
    /// <param name="parent"></param>
    /// <param name="childIndex"></param>
    /// <param name="size"></param>
    /// <param name="type"></param>
    public Win_Map_Man(int id, Transform parent, int childIndex = 0, string imagePath = null, float size = 1, int type = 0)
    {
        this.type = type;
        this.id = id;
        // Each walker is a new copy of the Windows/Win_Map_Man prefab.
        obj = GameObject.Instantiate(ResourceMgr.BResources.Load<GameObject>("Windows/Win_Map_Man"));
        obj.transform.SetParent(parent);
        obj.name = "man" + id;
        // A childIndex of 0 means no index is set, so the object stays last among its siblings
        // after SetParent.
        if (childIndex != 0)
        {
            obj.transform.SetSiblingIndex(childIndex);
        }
        base_obj = obj.transform.Find("base").gameObject;
        man = base_obj.transform.Find("img_man").gameObject;
        // size scales only the figure image; SetSpeakLocation also multiplies the bubble offset by
        // it.
        base_size = size;
        man.transform.localScale = new Vector3(base_size, base_size, base_size);
        man_img = man.GetComponent<Image>();
        if (imagePath != null)
        {
            man_img.sprite = ResourceMgr.BResources.Load<Sprite>(imagePath);
        }

        #region 说话框背后的设置

        obj_speak = obj.transform.Find("obj_speak").gameObject;
        // A scale of zero is how the bubble is hidden. ShowSpeak grows it, and CloseSpeak
        // collapses it again.
        obj_speak.transform.localScale = Vector3.zero;
        txt_speak = obj.transform.Find("obj_speak/txt_info").GetComponent<Text>();
        btn_close = obj.transform.Find("obj_speak/btn_close").GetComponent<Button>();
        obj_btn = obj.transform.Find("btn").GetComponent<Button>();
        SetSpeakLocation(SpeakLocation.RightTop);
        #endregion

        obj.transform.localPosition = new Vector3(0, 0, 0);

        // Endless yoyo toward scale (1.03, 0.97), 0.3 per half cycle. These tweens target
        // base_obj's transform, so StopAll's DOKill calls on obj and obj_speak do not end them.
        Tween tweenX = base_obj.transform.DOScaleX(1.03f, 0.3f);
        Tween tweenY = base_obj.transform.DOScaleY(0.97f, 0.3f);
        tweenX.SetLoops(-1, LoopType.Yoyo);
        tweenY.SetLoops(-1, LoopType.Yoyo);


    }

    /// <summary>
    /// 设置说话框显示位置
    /// </summary>
    /// <param name="location"></param>
    public void SetSpeakLocation(SpeakLocation location)
    {
        // Worked with size 0.5: RightTop places the bubble at (20, 239 * 0.5 / 2 - 15 = 44.75).
        // LeftBottom places it at (-20, -44.75) with bubble scale (-1, -1, 1), and the text gets
        // the same scale, so the two flips cancel and it reads upright. RightBottom and LeftTop
        // change nothing.
        switch (location)
        {
            case SpeakLocation.RightTop:
                obj_speak.transform.localPosition = new Vector3(40 * base_size, FixHeight * base_size / 2 - 30 * base_size, 0);
                speak_scale = new Vector3(1, 1, 1);
                txt_speak.transform.localScale = new Vector3(1, 1, 1);
                break;
            case SpeakLocation.LeftBottom:
                obj_speak.transform.localPosition = new Vector3(40 * -base_size, -(FixHeight * base_size / 2 - 30 * base_size), 0);
                speak_scale = new Vector3(-1, -1, 1);
                txt_speak.transform.localScale = new Vector3(-1, -1, 1);
                break;
            case SpeakLocation.RightBottom:
            case SpeakLocation.LeftTop:
                break;
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void init()
    {
        // With alpha 0 and the object inactive, the next Alpha(true) fades in from fully
        // transparent.
        man_img.canvasRenderer.SetAlpha(0f);
        SetActive(false);
    }

    /// <summary>
    /// 设置行人的显隐
    /// </summary>
    /// <param name="isActive"></param>
    public void SetActive(bool isActive)
    {
        obj.SetActive(isActive);
    }


    /// <summary>
    /// 获取是否激活状态
    /// </summary>
    /// <returns></returns>
    public bool GetActive()
    {
        return this.obj.activeSelf;
    }

    /// <summary>
    /// 设置行人位置
    /// </summary>
    /// <param name="pos"></param>
    public void SetManPos(Vector3 pos)
    {
        obj.transform.localPosition = pos;
    }

    /// <summary>
    /// 随机人物形象
    /// </summary>
    /// <param name="imagePathList"></param>
    public void randomImage(string[] imagePathList)
    {
        // The int overload excludes the upper bound, so every index can be picked. The array must
        // hold at least one path.
        int r = Random.Range(0, imagePathList.Length);
        man_img.sprite = ResourceMgr.BResources.Load<Sprite>(imagePathList[r]);
    }

    /// <summary>
    /// 自适应大小
    /// </summary>
    public void SetNativeSize()
    {
        man_img.SetNativeSize();
    }

    /// <summary>
    /// 设置锚点位置----定位布局
    /// </summary>
    /// <param name="min"></param>
    /// <param name="max"></param>
    public void SetAnchor(Vector2 min, Vector2 max)
    {
        obj.GetComponent<RectTransform>().anchorMin = min;
        obj.GetComponent<RectTransform>().anchorMax = max;
    }

    /// <summary>
    /// 渐显渐隐
    /// </summary>
    /// <param name="isAppear"></param>
    public void Alpha(bool isAppear)
    {
        // A fade-out also activates the object and leaves it active with an invisible image.
        if (!GetActive())
        {
            SetActive(true);
        }
        if (isAppear)
        {
            man_img.CrossFadeAlpha(1f, 2f, false);
        }
        else
        {
            man_img.CrossFadeAlpha(0f, 2f, false);
        }


    }

    /// <summary>
    /// 人物移动坐标（前段时间使用，后期优化中发现可使用回头路径的方法），作待用
    /// </summary>
    /// <param name="posPath"></param>
    /// <param name="imagePath"></param>
    /// <param name="waitTimes"></param>
    /// <param name="call"></param>
    public void MoveTo(List<Vector3> posPath, List<string[]> imagePath = null, float waitTimes = 1f, float[] moveTimeArr = null, callback call = null)
    {
        // The path and image lists are copied only on the first call; later calls reuse them.
        if (path.Count <= 0)
        {
            int i = 0;
            foreach (Vector3 p in posPath)
            {
                path.Add(p);
                if (imagePath != null)
                {
                    imagePathArr.Add(imagePath[i]);
                }
                i++;
            }
        }
        man.transform.localScale = new Vector3(base_size, base_size, base_size);
        if (posPath[0].x < posPath[1].x)
        {
            man.transform.localScale = new Vector3(-base_size, base_size, base_size);
        }
        obj.transform.localPosition = path[0];
        SetActive(true);
        // Leg 1 starts after 2 * waitTimes on TimerManager, which is 2 with the default waitTimes.
        TimerManager.Inst.Start("MoveTo" + id, 2 * waitTimes, () =>
        {
            MoveToTarget(1, moveTimeArr, call);
        });
    }

    /// <summary>
    /// 移动到下一个点
    /// </summary>
    void MoveToTarget(int Index, float[] moveTimeArr = null, callback call = null)
    {
        // The sprite set comes from the target index, so imagePath needs an entry for each point.
        if (imagePathArr.Count > 0)
        {
            string[] imagePathList = imagePathArr[Index];
            randomImage(imagePathList);
        }
        man.transform.localScale = new Vector3(base_size, base_size, base_size);
        Vector3 pos = path[Index];
        if (path[Index - 1].x < path[Index].x)
        {
            man.transform.localScale = new Vector3(-base_size, base_size, base_size);
        }
        // moveTimeArr holds an entry for each index up to path.Count - 1 (index 0 is never read);
        // without one, each leg takes a random time in move_time_range.
        float moveTime = moveTimeArr != null ? moveTimeArr[Index] : Random.Range(move_time_range[0], move_time_range[1]);
        // Example with three points: MoveToTarget(1) tweens to path[1] and then calls
        // MoveToTarget(2). Since 2 == Count - 1, that leg ends in MoveToComplete, which hides the
        // walker.
        if (Index == path.Count - 1)
        {
            moveAnim = obj.transform.DOLocalMove(pos, moveTime).SetEase(Ease.Linear).OnComplete(() =>
            {
                MoveToComplete(call);
            });
        }
        else
        {
            moveAnim = obj.transform.DOLocalMove(pos, moveTime).SetEase(Ease.Linear).OnComplete(() =>
            {
                MoveToTarget(Index + 1, moveTimeArr, call);
            });
        }
    }

    /// <summary>
    /// 移动到最后关闭行人
    /// </summary>
    void MoveToComplete(callback call = null)
    {
        this.SetActive(false);
        call?.Invoke(this.id - 20);

    }
    /// <summary>
    /// 人物移动坐标（判断当list路径走到最后是否存在返回路径，如果存在，则倒叙list后重新调用该方法即可）
    /// </summary>
    /// <param name="posPath"></param>
    /// <param name="imagePath"></param>
    /// <param name="moveTimeRange"></param>
    public void MoveReverse(List<Vector3> posPath, List<string[]> imagePath = null, float[] moveTimeRange = null)
    {
        // path is filled once and keeps its first-call order, while posPath flips each lap, so
        // path.IndexOf(posPath[0]) tells which end the lap starts from.
        if (path.Count == 0)
        {
            foreach (Vector3 p in posPath)
            {
                path.Add(p);
            }
        }
        // The int Random.Range excludes 10, so halfDelay is 3 to 9 and the wait before each lap is
        // 6 to 18.
        int halfDelay = Random.Range(3, 10);
        float delayTime = halfDelay * 2;
        TimerManager.Inst.Start("MoveReverse" + id, delayTime, () =>
        {
            if (imagePath != null)
            {
                // With path3, the first lap starts at (-196,718), index 0, and uses imgPath3[0].
                // The next lap starts at (168,541), index 1, and uses imgPath3[1].
                string[] imagePathList = imagePath[path.IndexOf(posPath[0])];
                randomImage(imagePathList);
            }
            man.transform.localScale = new Vector3(base_size, base_size, base_size);
            // The figure is mirrored when the lap heads toward larger x: -196 < 168 mirrors the
            // outbound lap of path3, and the return lap is not mirrored.
            if (posPath[0].x < posPath[1].x)
            {
                man.transform.localScale = new Vector3(-base_size, base_size, base_size);
            }
            obj.transform.localPosition = posPath[0];
            Alpha(true);
            // A given range overwrites move_time_range and stays in force, because the repeat laps
            // pass null.
            if (moveTimeRange != null)
            {
                move_time_range[0] = moveTimeRange[0];
                move_time_range[1] = moveTimeRange[1];
            }

            float ranTime = Random.Range(move_time_range[0], move_time_range[1]);
            moveAnim = obj.transform.DOLocalMove(posPath[1], ranTime).SetEase(Ease.Linear);
            // The fade-out delay comes from the lap time: with ranTime 50 it is (50 - 4) * 2 = 92
            // timer units.
            TimerManager.Inst.Start("Alpha" + id, (ranTime - 4) * 2, () =>
            {
                Alpha(false);
            });
            // This keeps the caller's own list, not a copy, so the Reverse in MoveAnimComplete
            // flips that list in place.
            posPath_Complete = posPath;
            imagePath_Complete = imagePath;
            moveAnim.onComplete = MoveAnimComplete;
        });
    }

    /// <summary>
    /// 设置动画播放完的回调
    /// </summary>
    void MoveAnimComplete()
    {
        // Each completed lap starts the next one, so the pacing repeats until StopAll kills the
        // tween and timers.
        posPath_Complete.Reverse();
        MoveReverse(posPath_Complete, imagePath_Complete, null);
    }

    /// <summary>
    /// 移动到最后1
    /// </summary>
    /// <param name="posPath"></param>
    /// <param name="imagePath"></param>
    /// <param name="moveTimeRange"></param>
    public void Move(List<Transform> posPath, List<string[]> imagePath = null, float[] moveTimeRange = null)
    {
        // Same scheme as MoveReverse but between Transforms. The sprite and the flip are set
        // before the delay instead of after it.
        if (path1.Count == 0)
        {
            foreach (Transform p in posPath)
            {
                path1.Add(p);
            }
        }
        float halfDelay = Random.Range(3f, 10f);
        float delayTime = halfDelay * 2;
        if (imagePath != null)
        {
            string[] imagePathList = imagePath[path1.IndexOf(posPath[0])];
            randomImage(imagePathList);
        }
        man.transform.localScale = new Vector3(base_size, base_size, base_size);
        if (posPath[0].position.x < posPath[1].position.x)
        {
            man.transform.localScale = new Vector3(-base_size, base_size, base_size);
        }
        TimerManager.Inst.Start("Move" + id, delayTime, () =>
        {
            // Parenting to the start point and zeroing puts the walker on it. SetParent to the end
            // point keeps the world position, so tweening localPosition to zero walks the walker
            // onto the end point.
            obj.transform.SetParent(posPath[0]);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.SetParent(posPath[1]);
            Alpha(true);
            if (moveTimeRange != null)
            {
                move_time_range[0] = moveTimeRange[0];
                move_time_range[1] = moveTimeRange[1];
            }
            float ranTime = Random.Range(move_time_range[0], move_time_range[1]);
            moveAnim = obj.transform.DOLocalMove(Vector3.zero, ranTime).SetEase(Ease.Linear);
            TimerManager.Inst.Start("Alpha" + id, (ranTime - 2) * 2, () =>
            {
                Alpha(false);
            });
            posPath1_Complete = posPath;
            imagePath_Complete = imagePath;
            moveAnim.onComplete = MoveAnimComplete1;
        });
    }

    /// <summary>
    /// 没有回头路径时设置动画播放完的回调
    /// </summary>
    void MoveAnimComplete1()
    {
        posPath1_Complete.Reverse();
        Move(posPath1_Complete, imagePath_Complete);
    }

    /// <summary>
    /// 随机提示信息
    /// </summary>
    /// <param name="time"></param>
    public void StartSpeak(float time)
    {
        // Only the first non-zero time is stored; later calls, including the one from ShowSpeak,
        // reuse it.
        if (Speakinterval == 0)
        {
            Speakinterval = time;
        }
        CloseSpeak();
        // With 6, the bubble stays hidden for 12, shows for 4 to 6, and then this call hides it
        // and waits 12 again.
        TimerManager.Inst.Start("MapManShowSpeak" + id, Speakinterval * 2, ShowSpeak);

    }

    /// <summary>
    /// 开启说话
    /// </summary>
    void ShowSpeak()
    {
        if (type == 1)
        {
            txt_speak.text = Tools.SpeakInfo(9);
        }
        else
        {
            txt_speak.text = Tools.SpeakInfo(10);
        }
        // Grows the bubble to speak_scale, so a LeftBottom bubble ends at its mirrored (-1, -1,
        // 1).
        obj_speak.transform.DOScale(speak_scale, 0.2f).SetEase(Ease.OutBack);
        TimerManager.Inst.Start("MapManStartSpeak" + id, 2 * UnityEngine.Random.Range(2f, 3f), () =>
        {
            StartSpeak(Speakinterval);
        });
    }

    /// <summary>
    /// 关闭说话框
    /// </summary>
    void CloseSpeak()
    {
        obj_speak.transform.localScale = Vector3.zero;
        txt_speak.text = "";
    }

    /// <summary>
    /// 直接销掉
    /// </summary>
    public void Destroy()
    {
        // Destroy also clears the bubble; DestroySchool leaves the bubble's scale and text as they
        // are.
        StopAll();
        SetActive(false);
        obj.transform.localPosition = new Vector3(0, 0, 0);
        CloseSpeak();
    }

    public void DestroySchool()
    {
        StopAll();
        SetActive(false);
        obj.transform.localPosition = new Vector3(0, 0, 0);
    }

    /// <summary>
    /// Stops the walk, the fades and the speech cycle, so nothing brings a put-away walker back.
    /// </summary>
    void StopAll()
    {
        obj.transform.DOKill();
        obj_speak.transform.DOKill();
        // These names must match the keys passed to Start in this class, each with the id
        // appended. A new timer name also has to be added here for StopAll to stop it.
        foreach (string key in new[] { "MoveTo", "MoveReverse", "Move", "Alpha", "MapManShowSpeak", "MapManStartSpeak" })
        {
            TimerManager.Inst.Stop(key + id);
        }
    }
}
