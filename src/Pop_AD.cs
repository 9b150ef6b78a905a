/*
 * Ad reward popup: Open reads a Msg whose type picks which reward line is shown. The watch button
 * passes that type to ADManager.PlayAd, and a Msg_Close message closes the window only while
 * isShow says it is open.
 */
using UnityEngine;
using UnityEngine.UI;
using BDFramework;
using BDFramework.Mgr;
using BDFramework.UFlux;
[UIAttribute((int)BDFramework.UI.WinEnum.Pop_AD, "Windows/Pop_AD")]
public class Pop_AD : AWindow {
    [TransformPath("panel/txt_title")] Text txt_title;
    [TransformPath("panel/txt_info")] Text txt_info;
    [TransformPath("panel/msg/txt_cdNum")] Text txt_cdNum;
    [TransformPath("panel/msg/txt_jybNum")] Text txt_jybNum;
    [TransformPath("panel/msg/txt_cdNum")] Transform obj_cdNum;
    [TransformPath("panel/msg/txt_jybNum")] Transform obj_jybNum;
    int type;
    bool isShow;//是否显示

    public Pop_AD(string path) : base(path) { }

    public override void Init() {
        base.Init();
    }

    public override void Open(UIMsgData uiMsg = null) {
        base.Open(uiMsg);
        Msg msg = (Msg)uiMsg;
        type = msg.type;
        txt_title.text = msg.title;
        txt_info.text = msg.msg;
        // Both reward lines start hidden so only the one for this type is visible.
        obj_cdNum.localScale = UnityEngine.Vector3.zero;
        obj_jybNum.localScale = UnityEngine.Vector3.zero;
        // Type 0 shows the flyer reward, and any other type shows the coin amount taken from
        // ADManager.
        if (msg.type == 0) {//传单
            txt_cdNum.text = "传单+Max";
            obj_cdNum.localScale = UnityEngine.Vector3.one;
        } else {//经验币
            txt_jybNum.text = "+" + ADManager.Inst.AwardJYBNum.ToString();
            obj_jybNum.localScale = UnityEngine.Vector3.one;
        }

        // Set after opening so that OnMsg_Close ignores close messages that arrive while the
        // window is shut.
        isShow = true;

    }

    public override void Close() {
        base.Close();
        isShow = false;
    }


    #region 自定义

    /// <summary>
    /// 观看广告
    /// </summary>
    [ButtonOnclick("panel/btn", true)]
    void Btn() {
        ADManager.Inst.PlayAd(type);
    }

    /// <summary>
    /// 关闭
    /// </summary>
    [ButtonOnclick("panel/btn_close", true)]
    void Btn_close() {
        Close();
    }

    /// <summary>
    /// 关闭 播放广告后关闭
    /// </summary>
    /// <param name="msg"></param>
    [UIMessageListener]
    void OnMsg_Close(Msg_Close msg) {
        // Closing only while open keeps a late Msg_Close from closing the window a second time.
        if (isShow) {
            Close();
        }
    }

    #endregion
    /// <summary>
    /// Payload for Open; it is cast without a check, so the window must be opened with one of
    /// these.
    /// </summary>
    public class Msg : UIMsgData {
        public int type { get; private set; }
        public string title { get; private set; }
        public string msg { get; private set; }

        public Msg(int type, string title, string msg) {
            this.type = type;
            this.title = title;
            this.msg = msg;
        }
    }

    public class Msg_Close : UIMsgData { }
}
