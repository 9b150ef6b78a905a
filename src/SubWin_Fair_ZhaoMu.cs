/*
 * Drives a panel that starts 1920 units below its rest position, slides up on Open, and slides
 * back down on AnimClose before closing. The left and right buttons page a SliderControl. The
 * panel button hides itself and shows an info list whose scrollbar fills over time. Paging and
 * Close both return the panel to its base state, with the button shown and the info list hidden.
 * Showing and hiding is done by setting localScale to one or zero rather than deactivating
 * objects.
 */
using UnityEngine;
using UnityEngine.UI;
using BDFramework;
using BDFramework.Mgr;
using BDFramework.UFlux;
using BDFramework.ResourceMgr;
using BDFramework.UI;                    
using DG.Tweening;

public class SubWin_Fair_ZhaoMu : AWindow
{
    #region Msg
    public class Msg : UIMsgData
    {

    }
    #endregion

    #region UI绑定
    //窗口挂载根节点
    [TransformPath("")]
    private Transform win;
    [TransformPath("scroll/mask/content")]
    private Transform content;
    [TransformPath("obj_panle/obj_manInfo")]
    private Transform obj_manInfo;
    [TransformPath("obj_panle/btn")]
    private Transform obj_btn;
    //万人空巷
    [TransformPath("obj_panle/obj_manInfo/mask/content/template")]
    private Transform template_manInfo;
    [TransformPath("obj_panle/obj_manInfo/Scrollbar")]
    private Scrollbar manInfoBar;


    #endregion
    //input的分页滚动条
    private SliderControl scrollbar;

    public SubWin_Fair_ZhaoMu(string path) : base(path)
    {
    }
    public SubWin_Fair_ZhaoMu(Transform t) : base(t)
    {
    }

    public override void Init()
    {
        base.Init();
        // The scroll child must carry a SliderControl, and Init(3, 0) has to run here before
        // either arrow button can call OnUp or OnNext.
        scrollbar = win.Find("scroll").GetComponent<SliderControl>();
        scrollbar.Init(3, 0);
        obj_manInfo.localScale = Vector3.zero;
        // Starts off screen so that the tween to Y 0 in Open slides the window in; AnimClose moves
        // it back to this same Y of -1920.
        win.localPosition = Vector2.down * 1920;
    }

    public override void Open(UIMsgData uiMsg = null)
    {
        base.Open(uiMsg);
        win.DOLocalMoveY(0,0.5f);
    }
    public void AnimClose()
    {
        // Close is deferred to the tween's completion, so the window closes only after it has slid
        // out of view.
        win.DOLocalMoveY(-1920, 0.5f).onComplete = Close;
    }
    public override void Close()
    {
        base.Close();
        obj_btn.localScale = Vector3.one;
        obj_manInfo.localScale = Vector3.zero;
    }

    #region UI方法绑定    
    [ButtonOnclick("btn_left",true)]
    private void Btn_left()
    {
        scrollbar.OnUp();
        obj_btn.localScale = Vector3.one;
        obj_manInfo.localScale = Vector3.zero;

    }
    [ButtonOnclick("btn_right", true)]
    private void btn_right()
    {
        scrollbar.OnNext();
        obj_btn.localScale = Vector3.one;
        obj_manInfo.localScale = Vector3.zero;

    }

    [ButtonOnclick("obj_panle/btn", true)]
    private void btn_pipei()
    {
        obj_btn.localScale = Vector3.zero;
        obj_manInfo.localScale = Vector3.one;
        // Resetting to 0 first means each press replays the full 0-to-1 fill, which DOTween drives
        // over 2 seconds.
        manInfoBar.value = 0;
        DOTween.To(
            () => manInfoBar.value,
            x => manInfoBar.value = x, 
            1, 2);
    }
    #endregion

    #region 人员信息
    private class Man_Info_Item
    {
        private Transform obj;
        private Image image;
        private Text txt_name;
        private Button btn_image;
        public Man_Info_Item(Transform o, int index)
        {
            obj = o;
            image = o.Find("img_icon").Find("Image").GetComponent<Image>();
            txt_name = o.Find("txt_name").GetComponent<Text>();
            btn_image = o.Find("btn").GetComponent<Button>();
            // With int arguments Random.Range excludes the upper bound, so the suffix is 1 to 6
            // and the path ends in img_nan_01_zm through img_nan_06_zm.
            image.sprite = BResources.Load<Sprite>(string.Format("img/man/img_nan_0{0}_zm", Random.Range(1,7)));

            btn_image.onClick.AddListener(showRecruitDetails);
        }

        private void showRecruitDetails()
        {
            Win_StudentInfo.Msg msg = new Win_StudentInfo.Msg();
            // Opens the student info window on the Bottom layer with an empty message, so nothing
            // about this item is passed along.
            UIManager.Inst.ShowWindow(WinEnum.Win_StudentInfo, msg, UILayer.Bottom);
        }
    }
    #endregion
    #region 子控件
    private class Item 
    {
        private Transform obj;
        private Text txt_info;
        private Text txt_name;

        public Item(Transform o,int index)
        {
            obj = o;
            txt_info = o.Find("txt_info").GetComponent<Text>();
            txt_name = o.Find("txt_name").GetComponent<Text>();
        }
    }
    #endregion
}
