/*
 * Shows the enlarged picture of a just-chosen student. A Msg carries the image id and the figure's
 * transform, and the handler opens its own window, grows the picture from that spot to the centre
 * and plays a sound. Closing advances the beginner guide.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using BDFramework;
using BDFramework.Mgr;
using BDFramework.UFlux;
using BDFramework.UI;

[UIAttribute((int)WinEnum.Pop_GetStudent, "Windows/Pop_GetStudent")]
public class Pop_GetStudent : AWindow {
    [TransformPath("Plane")] Transform obj_plane;
    [TransformPath("Plane/img_man")] Image img_man;
    public Pop_GetStudent(string path) : base(path) { }

    public override void Init() {
        base.Init();
    }

    [ButtonOnclick("btn_close", true)]
    void Btn_Close() {
        Close();
        if (DataManager.Data.isShowGuide) {//显示新手引导
            Pop_NewGuide.SetType msg = new Pop_NewGuide.SetType() {
                type = Pop_NewGuide.GuideType.Main_Four
            };
            UIManager.Inst.SendMessage(WinEnum.Pop_NewGuide, msg);
        }
    }

    [UIMessageListener]
    void OnMsg(Msg msg) {
        // The message opens this window itself, so senders need not show it first.
        UIManager.Inst.ShowWindow(WinEnum.Pop_GetStudent, null, UILayer.Bottom);
        obj_plane.localScale = Vector3.zero;
        // The picture starts at the figure's world position, then both tweens run 0.5 seconds to
        // full size at the local origin.
        obj_plane.position = msg.parent.position;
        img_man.sprite = BDFramework.ResourceMgr.BResources.Load<Sprite>(string.Format("img/man_da/img_big_nan_0{0}", msg.manId));
        obj_plane.DOScale(Vector3.one, 0.5f);
        obj_plane.DOLocalMove(Vector3.zero, 0.5f);
        MusicManager.Inst.Play(ClipEnum.effects_GetStudent);
    }


    public class Msg : UIMsgData {
        public int manId { get; private set; }
        public Transform parent { get; private set; }

        public Msg(int manId, Transform parent) {
            this.manId = manId;
            this.parent = parent;
        }
    }
}
