/*
 * Shows one student's details in a pop-up and, when it is opened for sale, lets the player buy
 * that student. OnMsg stores the student, picks a price from the student's type, shows the buy
 * button only in sale mode and then calls UpdateInfo to fill the icon, aptitude, speech line,
 * talent slots and stat chart. Init must have run first, because UpdateInfo and the button
 * handlers index the slot lists it builds from child transforms. A purchase deducts JYB, gives the
 * student the next id, saves it, tells the main, info and task systems, and closes the window with
 * a shrink animation.
 */
using System.Collections.Generic;
using UnityEngine;
using BDFramework.UFlux;
using UnityEngine.UI;
using BDFramework.Mgr;
using DG.Tweening;
using Game.Data.Local;
using BDFramework.ResourceMgr;
using BDFramework.Sql;
using BDFramework.UI;


[UI((int)WinEnum.Pop_StudentInfo, path = "Windows/Pop_StudentInfo")]
public class Pop_StudentInfo : AWindow
{

    [TransformPath("panel")]
    Transform win;
    [TransformPath("panel/img_icon")]
    Image img_icon;
    [TransformPath("panel/img_zz")]
    Image img_zz;
    [TransformPath("panel/txt_name")]
    Text txt_name;
    [TransformPath("panel/txt_zz")]
    Text txt_zz;
    [TransformPath("panel/txt_tf")]
    Text txt_tf;
    [TransformPath("panel/txt_yy_info")]
    Text txt_yy_info;
    [TransformPath("panel/btn/img_bg/txt_num")]
    Text txt_num;
    [TransformPath("panel/tips")]
    Transform tipsParent;
    [TransformPath("panel/btn")]
    Transform btn;
    [TransformPath("panel/btn_help")]
    Transform btn_help;
    [TransformPath("panel/btn_help/img_help")]
    Transform img_help;
    //兴趣爱好
    [TransformPath("panel/list_tf")]
    Transform obj_list;
    /// <summary>
    /// One Item per child of list_tf, in hierarchy order; slot i shows talent i and any spare slots
    /// are hidden.
    /// </summary>
    List<Item> list_tf;
    //属性
    [TransformPath("panel/parent_sx/hex")]
    Transform obj_hex;
    /// <summary>
    /// Paired by index with list_hexPos: box i moves toward anchor i, so each list needs at least
    /// as many children as hexPro has entries.
    /// </summary>
    List<HexBox> list_hex;
    [TransformPath("panel/parent_sx/hexPos")]
    Transform obj_hexPos;
    List<Transform> list_hexPos;

    /// <summary>
    /// Set only in OnMsg when isPay is true; Btn compares JYB against it.
    /// </summary>
    int price;

    Student nowStudent;
    /// <summary>
    /// The market figure being bought; set only in sale mode and handed to Win_GameMain so that
    /// figure can be removed.
    /// </summary>
    Man_GameMain tarMan;

    /// <summary>
    /// isPay switches on sale mode (price and buy button); man is only read when isPay is set.
    /// </summary>
    public class Msg : UIMsgData
    {
        public Student student;
        public bool isPay;
        public Man_GameMain man;
    }


    /// <summary>
    /// Carries no data; receiving it runs the same purchase handler as the buy button.
    /// </summary>
    public class closePop : UIMsgData
    {

    }

    public Pop_StudentInfo(string path) : base(path)
    {

    }

    /// <summary>
    /// Visibility is controlled through scale, so the help image and the panel start at zero scale
    /// and Open grows the panel.
    /// </summary>
    public override void Init()
    {
        base.Init();
        list_tf = new List<Item>();
        for (int i = 0; i < obj_list.childCount; i++)
        {
            Item tf = new Item(obj_list.GetChild(i));
            tf.Hide();
            list_tf.Add(tf);
        }
        list_hex = new List<HexBox>();
        for (int i = 0; i < obj_hex.childCount; i++)
        {
            HexBox hex = new HexBox(obj_hex.GetChild(i));
            list_hex.Add(hex);
        }
        list_hexPos = new List<Transform>();
        for (int i = 0; i < obj_hexPos.childCount; i++)
        {
            list_hexPos.Add(obj_hexPos.GetChild(i));
        }
        img_help.localScale = Vector3.zero;
        // A zero-length tween sets the scale to zero right away, so the 0.5s tween in Open always
        // grows the panel from nothing.
        win.DOScale(Vector3.zero, 0);
    }

    public override void Open(UIMsgData uiMsg = null)
    {
        base.Open(uiMsg);
        win.DOScale(Vector3.one, 0.5f);
    }


    #region 按钮点击事件
    //点击关闭按钮
    [ButtonOnclick("panel/btn_close")]
    void btn_close()
    {
        // While isShowGuide is set the close button does nothing at all, not even hiding the info
        // bubbles.
        if (DataManager.Data.isShowGuide)
        {
            return;
        }
        img_help.localScale = Vector3.zero;
        // The talent-count guard only touches slots that UpdateInfo filled; btn_hide, Btn and
        // BtnHelp repeat the same loop.
        for (int i = 0; i < list_tf.Count; i++)
        {
            if (i < nowStudent.talent.Count)
            {
                list_tf[i].HideInfo();
            }
        }
        Close();
    }

    //点击隐藏按钮
    [ButtonOnclick("panel/btn_hide")]
    void btn_hide()
    {
        img_help.localScale = Vector3.zero;
        for (int i = 0; i < list_tf.Count; i++)
        {
            if (i < nowStudent.talent.Count)
            {
                list_tf[i].HideInfo();
            }
        }
    }

    //点击购买学生
    [ButtonOnclick("panel/btn")]
    void Btn()
    {
        img_help.localScale = Vector3.zero;
        for (int i = 0; i < list_tf.Count; i++)
        {
            if (i < nowStudent.talent.Count)
            {
                list_tf[i].HideInfo();
            }
        }
        // An exact balance is enough: with 2000 JYB and a price of 2000 the purchase goes through
        // and leaves 0.
        if (DataManager.Data.JYB >= price)
        {
            DataManager.Inst.SetJYB(-price);
            PayStudent();
        }
        else
        {
            // Type 1 makes Pop_Tips show its JYB icon, and the tip appears at tipsParent's world
            // position.
            Pop_Tips.Msg msg = new Pop_Tips.Msg
            {
                type = 1,
                msg = "元宝不足",
                parent = tipsParent
            };
            UIManager.Inst.SendMessage(WinEnum.Pop_Tips, msg);
        }

        // This is sent on every press during the guide, whether or not the purchase succeeded.
        if (DataManager.Data.isShowGuide)
        {
            Pop_NewGuide.HideImage image = new Pop_NewGuide.HideImage
            {
                ishide = true
            };
            UIManager.Inst.SendMessage(WinEnum.Pop_NewGuide, image);
        }
    }
    //兴趣帮助按钮
    [ButtonOnclick("panel/btn_help")]
    void BtnHelp()
    {
        for (int i = 0; i < list_tf.Count; i++)
        {
            if (i < nowStudent.talent.Count)
            {
                list_tf[i].HideInfo();
            }
        }
        // Toggles the help image between zero and full scale after closing any open talent
        // bubbles.
        if (img_help.localScale == Vector3.zero)
        {
            img_help.localScale = Vector3.one;
        }
        else
        {
            img_help.localScale = Vector3.zero;
        }

    }
    #endregion
    /// <summary>
    /// Starts the 0.3s close animation, then does the bookkeeping in the same frame while the panel
    /// shrinks.
    /// </summary>
    void PayStudent()
    {
        AnimClose();
        BDebug.Log("购买学生后的回调");
        tarMan.GetThisMan();
        //分配学生编号
        DataManager.Data.number += 1;
        // The counter is incremented before it is assigned, so if number was 4 the student gets id
        // 5 and the counter stays at 5.
        nowStudent.id = DataManager.Data.number;
        DataManager.Inst.SetStudent(nowStudent);
        //删除集市人员
        Win_GameMain.Msg_ClearMan msg_ClearMan = new Win_GameMain.Msg_ClearMan(this.tarMan);
        UIManager.Inst.SendMessage(WinEnum.Win_GameMain, msg_ClearMan);
        Win_Info.Msg_UpdateInfo info = new Win_Info.Msg_UpdateInfo
        {
            isUpdate = true
        };

        UIManager.Inst.SendMessage(WinEnum.Win_Info, info);

        TaskManager.Inst.Complete();

        //埋点接入
        EventTraceManager.Inst.Uploading("getStudent");
    }

    void AnimClose()
    {
        // Close runs only when the shrink finishes, not when this is called.
        win.DOScale(Vector3.zero, 0.3f).onComplete = Close;
    }

    void UpdateInfo()
    {
        // imgId goes after a fixed 0, so imgId 3 loads img_nan_03_zm.
        img_icon.sprite = BResources.Load<Sprite>(string.Format("img/man/img_nan_0{0}_zm", nowStudent.imgId));
        txt_name.text = nowStudent.name;
        txt_zz.text = "资质：";
        string[] zzName = new string[] { "pt", "zy", "jy" };
        // type must be 1 to 3; for example type 2 picks zzName[1] and loads font_zz_zy, while any
        // other value is out of range.
        img_zz.sprite = BResources.Load<Sprite>(string.Format("img/type/font_zz_{0}", zzName[nowStudent.type - 1]));
        //获取该员工的语言信息
        cfg_talk cfgTalk = SqliteHelper.DB.GetTableRuntime().Where("Id = " + nowStudent.yyID).From<cfg_talk>("*");

        // The text comes from the cfg_talk row whose Id equals the student's yyID.
        txt_yy_info.text = cfgTalk.talk;
        if (nowStudent.talent.Count == 0)
        {
            txt_tf.text = "天赋：  无";
        }
        else
        {
            txt_tf.text = "天赋：";
        }
        // Talent i reads row talent[i] of Const.tf_Arr, where entry 1 is the sprite path and entry
        // 2 is the info text; talents beyond the slot count are not shown.
        for (int i = 0; i < list_tf.Count; i++)
        {
            if (i < nowStudent.talent.Count)
            {
                //读取天赋
                int talentIndex = nowStudent.talent[i];
                list_tf[i].SetMsg(Const.tf_Arr[talentIndex][1], Const.tf_Arr[talentIndex][2]);
            }
            else
            {
                list_tf[i].Hide();
            }
        }
        //属性面板赋值
        for (int i = 0; i < nowStudent.hexPro.Length; i++)
        {
            // Each stat box is placed toward its matching anchor at distance num * 20, e.g. a stat
            // of 3 lands 60 units out.
            list_hex[i].SetMsg(list_hexPos[i], nowStudent.hexPro[i]);
        }
    }


    #region UI消息触发
    /// <summary>
    /// The window is shown before its fields are filled, and nowStudent is replaced on every
    /// message.
    /// </summary>
    [UIMessageListener]
    void OnMsg(Msg msg)
    {
        //打开界面
        UIManager.Inst.ShowWindow(WinEnum.Pop_StudentInfo);
        nowStudent = msg.student;
        if (msg.isPay)
        {
            // Type 2 costs 5000 and type 3 costs 10000; any other type, including 1, costs 2000.
            switch (nowStudent.type)
            {
                case 2:
                    price = 5000;
                    break;
                case 3:
                    price = 10000;
                    break;
                default:
                    price = 2000;
                    break;
            }
            // N0 adds group separators and no decimals, so 10000 shows as 10,000 in a culture that
            // uses commas.
            txt_num.text = price.ToString("N0");
            //记录集市人员
            tarMan = msg.man;
        }
        // When isPay is false the button is hidden, and price and tarMan keep whatever the
        // previous sale set.
        btn.gameObject.SetActive(msg.isPay);
        //读取信息
        UpdateInfo();
    }

    /// <summary>
    /// Runs the full buy path: bubbles hidden, JYB checked and charged, guide message sent.
    /// </summary>
    [UIMessageListener]
    private void OnMsg_ClosePop(closePop msg)
    {
        Btn();
    }
    #endregion
    //个别构造体自定义
    class Item
    {
        /// <summary>
        /// Shown and hidden by scale, so the slot keeps its place in the layout's child order.
        /// </summary>
        Transform obj;
        public Transform obj_img_sm;
        public Image img_icon;
        public Image img_sm;
        public Text txt_info;
        /// <summary>
        /// Looks up fixed child names under the slot; the show_info button toggles the info bubble,
        /// which starts at zero scale.
        /// </summary>
        public Item(Transform o)
        {
            obj = o;
            img_icon = o.Find("img_icon").GetComponent<Image>();
            obj_img_sm = o.Find("img_sm").transform;
            img_sm = o.Find("img_sm").GetComponent<Image>();
            txt_info = o.Find("img_sm/txt_info").GetComponent<Text>();
            o.Find("img_icon/show_info").GetComponent<Button>().onClick.AddListener(ShowInfo);
            obj_img_sm.localScale = Vector3.zero;
        }

        public void SetMsg(string imgName, string info)
        {
            // Restores full scale, undoing an earlier Hide, before setting the sprite and text.
            obj.localScale = Vector3.one;
            img_icon.sprite = BResources.Load<Sprite>(imgName);
            txt_info.text = info;
        }

        public void Hide()
        {
            obj.localScale = Vector3.zero;
        }
        void ShowInfo()
        {
            // Opens the bubble when its scale is zero and closes it otherwise.
            if (obj_img_sm.localScale == Vector3.zero)
            {
                obj_img_sm.localScale = Vector3.one;
            }
            else
            {
                obj_img_sm.localScale = Vector3.zero;
            }
        }
        public void HideInfo()
        {
            obj_img_sm.localScale = Vector3.zero;
        }
    }

    /// <summary>
    /// Pairs a stat box's transform with the digit display that shows its value.
    /// </summary>
    class HexBox
    {
        private Transform obj;
        //图片数字
        ImgNum imgNum;
        public HexBox(Transform o)
        {
            obj = o;
            imgNum = new ImgNum(o.Find("imgNum"));
        }

        /// <summary>
        /// The direction runs from the chart's centre, where the boxes and anchors are laid out
        /// around 0,0, to the anchor, whatever an earlier call left the box at.
        /// </summary>
        public void SetMsg(Transform transform, float num)
        {
            // The value is shown through its ToString text, so 3 shows as "3" and 2.5 as "2.5",
            // with the point drawn by ImgNum.
            imgNum.SetNum(num.ToString());
            Vector2 dir = transform.localPosition.normalized;
            obj.localPosition = dir * num * 20;
        }

    }

    /// <summary>
    /// Draws a number one character per child Image, in child order.
    /// </summary>
    class ImgNum
    {
        List<Image> list;
        public ImgNum(Transform o)
        {
            list = new List<Image>();
            for (int i = 0; i < o.childCount; i++)
            {
                list.Add(o.GetChild(i).GetComponent<Image>());
            }
        }

        /// <summary>
        /// A digit d uses sprite font_sx_d and '.' uses font_sx_10; "2.5" on four images shows 2,
        /// point and 5 and hides the fourth image, while characters beyond the image count are
        /// dropped.
        /// </summary>
        public void SetNum(string num)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (i < num.Length)
                {
                    int n = 0;
                    if (num[i] == '.')
                    {
                        n = 10;
                    }
                    else
                    {
                        // Any character other than a digit or '.', such as '-', makes int.Parse
                        // throw.
                        n = int.Parse(num[i].ToString());
                    }

                    list[i].gameObject.SetActive(true);
                    // The sprite sheet is loaded again for every character; if no name matches,
                    // the image gets a null sprite.
                    var numImg = BResources.LoadALL<Sprite>("img/imgNum/font_sx");
                    Sprite sprite = null;
                    foreach (var tar in numImg)
                    {
                        if (tar.name == ("font_sx_" + n))
                        {
                            sprite = tar;
                            break;
                        }
                    }
                    list[i].sprite = sprite;

                    // Resizes each image to its sprite, so digits of different widths keep their
                    // natural size.
                    list[i].SetNativeSize();
                }
                else
                {
                    list[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
