/*
 * Floating tip shown on the top layer. GetMsg opens the window if needed, sets the text, shows the
 * JYB icon for type 1 or the CD icon for type 2, and places the tip over the given parent or at
 * the centre. A three-step DOTween chain then fades it in over 0.5s, holds it for 1s, fades it out
 * over 0.3s and closes the window. Each step has a fixed id so that a new tip can cancel the old
 * chain.
 */
using BDFramework.Mgr;
using BDFramework.UFlux;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
[UI((int)BDFramework.UI.WinEnum.Pop_Tips, path = "Windows/Pop_Tips")]
public class Pop_Tips : AWindow
{
    public class Msg : UIMsgData
    {
        public int type;
        public Transform parent;
        public string msg = "默认内容";
    }

    [TransformPath("tips")]
    RectTransform rect;
    [TransformPath("tips")]
    CanvasGroup cg_tips;
    [TransformPath("tips/obj_JYB")]
    Transform obj_JYB;
    [TransformPath("tips/obj_CD")]
    Transform obj_CD;
    [TransformPath("tips/txt_info")]
    Text txt_info;

    bool isShow;

    public Pop_Tips(string path) : base(path)
    {

    }

    public override void Init()
    {
        base.Init();
    }

    public override void Open(UIMsgData uiMsg = null)
    {
        base.Open(uiMsg);
        isShow = true;
    }

    public override void Close()
    {
        base.Close();
        isShow = false;
    }

    [UIMessageListener]
    void GetMsg(Msg msg)
    {
        if (!isShow)
        {
            UIManager.Inst.ShowWindow(BDFramework.UI.WinEnum.Pop_Tips, null, UILayer.Top);
        }
        // Resets the fade so each tip fades in from zero even if the previous one was still
        // visible.
        cg_tips.alpha = 0;
        switch (msg.type)
        {
            case 0:
            case 1:
            case 2:
                txt_info.text = msg.msg;
                obj_JYB.gameObject.SetActive(msg.type == 1);
                obj_CD.gameObject.SetActive(msg.type == 2);
                if (msg.parent == null)
                {
                    cg_tips.transform.localPosition = Vector3.zero;
                }
                else
                {
                    // Uses the parent's world position so the tip sits over that object whatever
                    // its hierarchy.
                    cg_tips.transform.position = msg.parent.position;
                }
                ShowTips();
                // Rebuilds the layout at once so the rect fits the new text in this frame.
                UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(rect);
                break;
            default:
                break;
        }
    }
    void ShowTips()
    {
        // Kills any running stage of the previous tip so its pending Close doesn't cut the new
        // one short.
        DOTween.Kill("POPTipsAnim1");
        DOTween.Kill("POPTipsAnim2");
        DOTween.Kill("POPTipsAnim3");
        var t1 = cg_tips.DOFade(1, 0.5f);
        t1.onComplete = HideTimer;
        t1.SetId("POPTipsAnim1");
    }

    void HideTimer()
    {
        // Scales to one over 1s; if the tip is already at scale one this works as a 1s pause
        // before the fade-out.
        var t = cg_tips.transform.DOScale(Vector3.one, 1f);
        t.onComplete = HideTips;
        t.SetId("POPTipsAnim2");
    }

    void HideTips()
    {
        var t = cg_tips.DOFade(0, 0.3f);
        t.SetId("POPTipsAnim3");
        // Close clears isShow, so the next message opens the window again.
        t.onComplete = Close;
    }
}
