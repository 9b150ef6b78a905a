/*
 * Detail popup for a course-room item. Init caches the row templates and shrinks the panel. Open
 * fills the icon, description, reward rows and course level requirement from a Msg and sets the
 * button state, and the button runs the caller's callback. During the beginner guide the close
 * button does nothing, and the action button sends the next guide step.
 */
using System;
using System.Collections.Generic;
using BDFramework;
using BDFramework.Mgr;
using BDFramework.UFlux;
using BDFramework.UI;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[UIAttribute((int)WinEnum.Pop_GoodsInfo, "Windows/Pop_GoodsInfo")]
public class Pop_GoodsInfo : AWindow {
    [TransformPath("panel")] Transform win;
    [TransformPath("panel/img_icon")] Image img_icon;
    [TransformPath("panel/txt_info")] Text txt_info;
    [TransformPath("panel/list")] Transform obj_list;
    [TransformPath("panel/btn/txt_unlock")] Transform obj_unlock;
    [TransformPath("panel/btn/txt_unlock/txt_num")] Text txt_num;
    [TransformPath("panel/btn/txt_equip")] Text txt_equip;
    [TransformPath("panel/btn")] Transform obj_btn;
    List<Item> list_item;
    Action callback;
    Goods goods;
    public Pop_GoodsInfo(string path) : base(path) { }

    public override void Init() {
        base.Init();
        list_item = new List<Item>();
        // One Item per list child; Open uses indexes 0 to 2, so the list needs at least three
        // children.
        for (int i = 0; i < obj_list.childCount; i++) {
            Item item = new Item(obj_list.GetChild(i));
            item.Hide();
            list_item.Add(item);
        }
        // A zero-duration scale hides the panel until Open grows it over 0.3 seconds.
        win.DOScale(Vector3.zero, 0);
    }

    public override void Open(UIMsgData uiMsg = null) {
        base.Open(uiMsg);
        win.DOScale(Vector3.one, 0.3f);
        Msg msg = (Msg)uiMsg;
        callback = msg.callback;
        goods = msg.goods;
        img_icon.sprite = BDFramework.ResourceMgr.BResources.Load<Sprite>("img/goods/" + goods.goods_picture);
        img_icon.SetNativeSize();
        txt_info.text = goods.goods_describe;
        // reword[0] names the bonus kind (2 fame, 3 tuition) and reword[1] its amount; the first
        // two rows show at most one of them.
        if (goods.reword[0] == 2) {
            list_item[0].Show(string.Format("声望 <color=#19a43d>+{0}</color>", goods.reword[1]));
        } else {
            list_item[0].Hide();
        }
        if (goods.reword[0] == 3) {
            list_item[1].Show(string.Format("学生的学费 <color=#19a43d>+{0}</color>", goods.reword[1]));
        } else {
            list_item[1].Hide();
        }
        // courseId defaults to -1 in Msg, so callers must pass an id that both GetCourse and
        // Const.tf_Arr accept.
        Course course = DataManager.Inst.GetCourse(msg.courseId);
        // Dark text when the course meets the limit, red otherwise; for example, limit 5 with
        // level 3 gives red.
        string color = course.level >= goods.limit ? "3b1813" : "ec5d45";
        string courseName = Const.tf_Arr[msg.courseId][3];
        // When the limit is met only the number is coloured; when it is not, the whole line is
        // red.
        if (course.level >= goods.limit) {
            list_item[2].Show(string.Format("{2}达到<color=#{1}>{0}</color>级", goods.limit, color, courseName));
        } else {
            list_item[2].Show(string.Format("<color=#{1}>{2}达到{0}级</color>", goods.limit, color, courseName));
        }

        // N0 formats the cost with group separators and no decimals, for example 12500 as 12,500
        // in an English culture.
        txt_num.text = goods.consume[1].ToString("N0");
        obj_btn.localScale = Vector3.one;
        // Locked goods hide the button by scale. Unlocked ones show the cost until owned, then the
        // use or in-use label.
        if (msg.isUnlock) {
            obj_unlock.gameObject.SetActive(!msg.isGet);
            if (msg.isGet) {
                txt_equip.text = msg.isUse ? "使用中" : "使 用";
            } else {
                txt_equip.text = "";
            }

        } else {
            obj_btn.localScale = Vector3.zero;
        }

    }


    [ButtonOnclick("panel/btn_close", true)]
    void btn_close() {
        // While the beginner guide runs, this button does nothing and the panel stays open.
        if (DataManager.Data.isShowGuide) {
            return;
        }
        AnimClose();
    }

    [ButtonOnclick("panel/btn", true)]
    void Btn() {
        callback?.Invoke();
        if (DataManager.Data.isShowGuide) {//显示新手引导
            Pop_NewGuide.SetType msg = new Pop_NewGuide.SetType() {
                type = Pop_NewGuide.GuideType.CourseRoom_Three
            };
            UIManager.Inst.SendMessage(WinEnum.Pop_NewGuide, msg);
        }
    }

    /// <summary>
    /// 关闭动画
    /// </summary>
    void AnimClose() {
        // Close runs only after the 0.3 second shrink finishes.
        win.DOScale(Vector3.zero, 0.3f).onComplete = Close;
    }

    public class Msg : UIMsgData {
        public Action callback { get; private set; }
        public int courseId { get; private set; }
        public Goods goods { get; private set; }
        public bool isUnlock { get; private set; }
        public bool isUse { get; private set; }
        public bool isGet { get; private set; }
        public Msg(Goods goods, bool isUnlock, bool isGet, bool isUse, Action callback, int courseId = -1) {
            this.goods = goods;
            this.isUnlock = isUnlock;
            this.isGet = isGet;
            this.isUse = isUse;
            this.callback = callback;
            this.courseId = courseId;
        }
    }

    /// <summary>
    /// Wraps one requirement row: Show activates it and sets its txt_num child text, and Hide
    /// deactivates it.
    /// </summary>
    class Item {
        Transform obj;
        Text txt_num;

        public Item(Transform o) {
            obj = o;
            txt_num = o.Find("txt_num").GetComponent<Text>();
        }

        public void Show(string info) {
            obj.gameObject.SetActive(true);
            txt_num.text = info;
        }

        public void Hide() {
            obj.gameObject.SetActive(false);
        }
    }
}
