/*
 * Drives one figure in the study garden. The constructor picks random sprites, starts endless
 * looping tweens for the gatherer, the kettle and the flickering water, and hides both bubbles at
 * scale zero. OpenThink and CloseThink show and hide a thought or speech bubble chosen by id, and
 * IsShow tells Win_StudyGarden whether the figure is busy. A callback given with id 0 runs once,
 * when that bubble is closed by a click on either bubble.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using BDFramework.Mgr;
using BDFramework.ResourceMgr;

public class Win_StudyGarden_Item
{
 
    private GameObject obj;
    private Transform obj_think;
    private Transform obj_speak;
    private Transform obj_shuihu;
    private Transform obj_shui;
    private Image img_man;
    private Image img_cai;

    private Image img_thinkInfo;
    private Text txt_speakInfo;

    private string imagePath;

    private int eventId;//当前ID
    private string imgName;
    private int level;
    public bool IsShow { get; private set; }

    /// <summary>
    /// A random entry plus the random level 1 to 3 forms the sprite name under img/studyGarden/.
    /// </summary>
    private string[] arr_imgName = new string[] { "img_cy_zw_lb_0", "img_cy_zw_ng_0", "img_cy_zw_ym_0" };


    /// <summary>
    /// 修改状态之后的回调函数(说话内容什么的)
    /// </summary>
    private Action FixAction;

    public Win_StudyGarden_Item(GameObject o)
    {
        obj = o;

        obj_think = o.transform.Find("obj_think");
        obj_speak = o.transform.Find("obj_speak");

        obj_shuihu = o.transform.Find("obj_shuihu");
        obj_shui = o.transform.Find("obj_shuihu/obj_shui");

        txt_speakInfo = o.transform.Find("obj_speak/Text").GetComponent<Text>();
        img_man = o.transform.Find("img_man").GetComponent<Image>();
        img_cai = o.transform.Find("img_cai").GetComponent<Image>();

        img_thinkInfo = o.transform.Find("obj_think/img_info").GetComponent<Image>();

        // Both bubbles start at zero scale; OpenThink grows one to full size over 0.5 seconds.
        obj_think.localScale = Vector3.zero;
        obj_speak.localScale = Vector3.zero;

        imgName = arr_imgName[UnityEngine.Random.Range(0, arr_imgName.Length)];
        // Integer Random.Range excludes the top, so the level is 1 to 3.
        level = UnityEngine.Random.Range(1, 4);

        img_cai.sprite = BDFramework.ResourceMgr.BResources.Load<Sprite>("img/studyGarden/" + imgName + level.ToString());


        // Clicking either bubble runs CloseThink, which shrinks whichever bubble eventId names.
        o.transform.Find("obj_think").GetComponent<Button>().onClick.AddListener(CloseThink);
        o.transform.Find("obj_speak").GetComponent<Button>().onClick.AddListener(CloseThink);


        IsShow = false;

        // Man sprite number 1 to 6; the path is kept for getManImagePath.
        imagePath = $"img/man/img_nan_0{UnityEngine.Random.Range(1, 7)}_zm";
        img_man.sprite = BResources.Load<Sprite>(imagePath);

        //采药人(图片需要伸展动画)
        var trans = o.transform.Find("img_cai");
        // Each axis loops back and forth forever with its own random duration of 0.5 to 1.5
        // seconds.
        trans.DOScaleX(1.03f, UnityEngine.Random.Range(0.5f, 1.5f)).SetLoops(-1, LoopType.Yoyo);
        trans.DOScaleY(0.97f, UnityEngine.Random.Range(0.5f, 1.5f)).SetLoops(-1, LoopType.Yoyo);
        //水壶 扩大变成1,1,1+左右摇摆角度
        obj_shuihu.DOScale(Vector3.one, UnityEngine.Random.Range(0.5f, 1.5f));
        // Rocks to 5 degrees about z and back, one second each way, without end.
        obj_shuihu.DORotate(Vector3.forward * 5f, 1, RotateMode.Fast).SetEase(Ease.InSine).SetLoops(-1, LoopType.Yoyo);
         
        //水面扩散动画与上下动画(重复闪动)
        AnimShuiHide();
    }

    /// <summary>
    /// 闪动
    /// </summary>
    void AnimShuiHide()
    {
        this.obj_shui.gameObject.SetActive(false);
        // The 0.5-second scale tween is used for its completion: hide and show call each other, so
        // the water toggles every half second for the object's life.
        obj_shui.DOScale(Vector3.one, 0.5f).onComplete = AnimShuiShow;
    }


    /// <summary>
    /// 闪动
    /// </summary>
    void AnimShuiShow()
    {
        this.obj_shui.gameObject.SetActive(true);
        obj_shui.DOScale(Vector3.one, 0.5f).onComplete = AnimShuiHide;
    }


    public void OpenThink(int id, Action action = null)
    {
        // CloseThink later switches on eventId, so a second OpenThink before closing replaces the
        // open bubble's id and callback.
        eventId = id;
        FixAction = action;
        IsShow = true;
        // The bubble CloseThink shrinks for this id: a thought for 0 to 2, a speech bubble otherwise.
        if (id <= 2)
        {
            img_thinkInfo.sprite = BResources.Load<Sprite>("img/studyGarden/img_think_" + id);
            this.obj_think.DOScale(Vector3.one, 0.5f);
        }
        else
        {
            // The speech text comes from Tools.SpeakInfo(5), not from the id.
            txt_speakInfo.text = Tools.SpeakInfo(5);
            this.obj_speak.DOScale(Vector3.one, 0.5f);
        }
    }

    /// <summary>
    /// 关闭思考和说话
    /// </summary>
    public void CloseThink()
    {
        switch (eventId)
        {
            case 0:
                // The callback runs and is cleared only for id 0, so the fixed-bubble follow-up
                // fires once per close.
                FixAction?.Invoke();
                FixAction = null;
                this.obj_think.DOScale(Vector3.zero, 0.5f);
                break;
            case 1:
            case 2:
                this.obj_think.DOScale(Vector3.zero, 0.5f);
                break;
            default:
                this.obj_speak.DOScale(Vector3.zero, 0.5f);
                break;
        }
        IsShow = false;
    }

    /// <summary>
    /// 获得人照片路劲
    /// </summary>
    /// <returns></returns>
    public string getManImagePath()
    {
        return imagePath;
    }

    /// <summary>
    /// 修改男人图片脚跳
    /// </summary>
    /// <param name="isActive"></param>
    public void setManImageActive(bool isActive)
    {
        img_man.gameObject.SetActive(isActive);
    }

    /// <summary>
    /// 当场景变换时，销毁Item计时器
    /// </summary>
    public void Destroy()
    {
        this.obj_think.localScale = Vector3.zero;
        this.obj_speak.localScale = Vector3.zero;
        // Removes the timer keyed by the object's name plus eventId.
        TimerManager.Inst.Remove(obj.name + this.eventId);
        setManImageActive(false);
    }
}
