/*
 * Shows one student at a time from a list passed in the opening message, with a slider of student
 * pictures and six talent rows. Init builds the rows from a template. Open points Win_Info back to
 * the students list and hands the message to SetStudentList, which finds the chosen student, adds
 * picture slots as needed and positions the slider. The arrow buttons step nowIndex and redraw
 * through UpdateInfo, which passes the current student to each TalentItem. A TalentItem fills its
 * bar from cfg_studentexp; its button raises that talent's level, saves the student and plays a
 * short highlight.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BDFramework;
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;
using BDFramework.UFlux;
using BDFramework.UI;
using BDFramework.ResourceMgr;
using BDFramework.Sql;
using Game.Data.Local;

#region 入口

/// <summary>
/// 入口
/// </summary>
[UIAttribute((int)WinEnum.Win_StudentInfo, "Windows/Win_StudentInfo")]
public class Win_StudentInfo : AWindow
{
    /// <summary>
    /// Picture template; its own Image is the first slot and SetStudentList clones it when there
    /// are more students.
    /// </summary>
    [TransformPath("top/scrollMan/mask/content/obj_man")]
    Transform obj_man;

    [TransformPath("top/scrollMan")]
    SliderControl sliderCtrl;

    [TransformPath("top/img_name/txt_name")]
    private Text txt_name;

    [TransformPath("bottom/scroll/mask/content/template")]
    Transform template;

    /// <summary>
    /// Opening message: the full list and the student to show first, matched by id.
    /// </summary>
    public class Msg : UIMsgData
    {
        public List<Student> list_allStudent;
        public Student nowStudent;
    }

    /// <summary>
    /// 学生全数据
    /// </summary>
    private List<Student> list_student;
    /// <summary>
    /// Picture slots, grown as needed and never shrunk.
    /// </summary>
    List<Image> list_studentImg;

    List<TalentItem> list_talent;

    /// <summary>
    /// Position in list_student of the student on screen; the arrow buttons keep it between 0 and
    /// Count-1.
    /// </summary>
    int nowIndex;
    public Win_StudentInfo(string path) : base(path)
    {

    }

    public override void Init()
    {
        base.Init();
        list_studentImg = new List<Image>();
        list_studentImg.Add(obj_man.GetComponent<Image>());

        list_talent = new List<TalentItem>();
        // Six rows for talent indexes 0 to 5; each TalentItem takes its name and icon from
        // Const.tf_Arr at its index.
        for (int i = 0; i < 6; i++)
        {
            Transform o = GameObject.Instantiate(template.gameObject, template.parent).transform;
            TalentItem item = new TalentItem(o, i);
            list_talent.Add(item);
        }
        // The template is hidden after cloning, so only the six copies show.
        template.gameObject.SetActive(false);
    }

    public override void Open(UIMsgData uiMsg = null)
    {
        base.Open(uiMsg);
        Win_Info.Msg msgInfo = new Win_Info.Msg()
        {
            nowWin = WinEnum.Win_StudentInfo,
            returnWin = WinEnum.Win_StudentsList
        };
        UIManager.Inst.SendMessage(WinEnum.Win_Info, msgInfo);
        // SetStudentList reads the message's fields directly, so Open expects a Msg here.
        Msg msg = uiMsg as Msg;
        SetStudentList(msg);
    }


    /// <summary>
    /// 设置学生
    /// </summary>
    /// <param name="msg"></param>
    void SetStudentList(Msg msg)
    {
        //所有学生
        list_student = msg.list_allStudent;


        // If several entries share the id, the last one wins; if none matches, nowIndex keeps its
        // earlier value.
        for (int i = 0; i < list_student.Count; i++)
        {
            if (msg.nowStudent.id == list_student[i].id)
            {
                nowIndex = i;
            }

            if (i >= list_studentImg.Count)
            {
                // Clones the picture template into the same parent when the list is longer than
                // the slots.
                Image o = GameObject.Instantiate(obj_man.gameObject, obj_man.parent).GetComponent<Image>();
                list_studentImg.Add(o);
            }
            // imgId 3 gives the path img/man_da/img_big_nan_03.
            list_studentImg[i].sprite = BResources.Load<Sprite>(string.Format("img/man_da/img_big_nan_0{0}", list_student[i].imgId));

        }
        // The slider is set up only after every slot exists and nowIndex is found.
        sliderCtrl.Init(list_student.Count, nowIndex);
        UpdateInfo();
    }

    /// <summary>
    /// 更新数据
    /// </summary>
    void UpdateInfo()
    {
        Student student = list_student[nowIndex];
        txt_name.text = student.name;
        // Updates one talent row per entry of student.exp, so exp must not be longer than the six
        // rows.
        for (int i = 0; i < student.exp.Length; i++)
        {
            list_talent[i].SetInfo(student);
        }
    }

    #region 按钮
    [ButtonOnclickAttribute("top/btn_info", true)]
    private void BtnInfo()
    {
        // Opens the detail pop-up for the current student with isPay false and no man object.
        Pop_StudentInfo.Msg msg = new Pop_StudentInfo.Msg()
        {
            student = list_student[nowIndex],
            isPay = false,
            man = null,
        };
        UIManager.Inst.SendMessage(BDFramework.UI.WinEnum.Pop_StudentInfo, msg);
    }
    [ButtonOnclickAttribute("top/btn_left", true)]
    void Btn_left()
    {
        // The slider moves first, then the index is clamped; from 0 the index goes to -1 and back
        // to 0.
        sliderCtrl.OnUp();
        nowIndex--;
        nowIndex = nowIndex <= 0 ? 0 : nowIndex;
        UpdateInfo();
    }
    [ButtonOnclickAttribute("top/btn_right", true)]
    void btn_right()
    {

        sliderCtrl.OnNext();
        nowIndex++;
        // With 5 students, index 4 goes to 5 and is clamped back to 4.
        nowIndex = nowIndex >= list_student.Count - 1 ? list_student.Count - 1 : nowIndex;
        UpdateInfo();
    }
    #endregion

    /// <summary>
    /// 天赋
    /// </summary>
    class TalentItem
    {
        /// <summary>
        /// obj_on and obj_off are switched by scale rather than SetActive: obj_on when the bar is
        /// full, obj_off otherwise.
        /// </summary>
        Transform obj_on;
        Transform obj_off;

        Transform self;

        Text txt_exp;
        Text txt_Lv;
        Image img_exp;

        /// <summary>
        /// Child images of img_icon/img_LvUp, started at zero scale and shown one at a time by
        /// AnimLvUp.
        /// </summary>
        List<Transform> list_anim;
        int animIndex;
        int index;

        Student student;

        public TalentItem(Transform o,int index)
        {
            self = o;
            this.index = index;
            Text txt_name = o.Find("txt_name").GetComponent<Text>();
            Image img_icon = o.Find("img_icon").GetComponent<Image>();
            txt_Lv = o.Find("txt_level").GetComponent<Text>();
            txt_exp = o.Find("txt_exp").GetComponent<Text>();
            img_exp = o.Find("slider_exp/img_exp").GetComponent<Image>();
            Transform tf = o.Find("img_icon/img_LvUp");
            list_anim = new List<Transform>();
            for (int i = 0; i < tf.childCount; i++)
            {
                list_anim.Add(tf.GetChild(i));
                list_anim[i].localScale = Vector3.zero;
            }

            txt_name.text = Const.tf_Arr[index][0];
            img_icon.sprite = BResources.Load<Sprite>(Const.tf_Arr[index][1]);
            o.Find("btn/obj_on").GetComponent<Button>().onClick.AddListener(OnClick);
            o.Find("btn/obj_off").GetComponent<Button>().onClick.AddListener(OnClickOff);

            obj_on = o.Find("btn/obj_on");
            obj_off = o.Find("btn/obj_off");
        }

        public void SetInfo(Student student)
        {
            this.student = student;
            int lv = student.level[index];
            // prevLv never drops below 1, so at level 1 prevLv equals lv and the branch below uses
            // the whole culture_exp as the span.
            int prevLv = lv - 1 <= 0 ? 1 : lv - 1;
            int nextLv = lv + 1;
            txt_Lv.text = "Lv." + lv.ToString();
            var list = SqliteHelper.DB.GetTableRuntime().FromAll<cfg_studentexp>("*");
            // If the last row's Id in cfg_studentexp is below lv+1, the bar shows full with MAX
            // and only obj_off is shown.
            if (list[list.Count - 1].Id < nextLv)
            {
                img_exp.fillAmount = 1;
                txt_exp.text = "MAX";
                obj_on.localScale = Vector3.zero;
                obj_off.localScale = Vector3.one;
                return;
            }
            cfg_studentexp lastStudentexp = SqliteHelper.DB.GetTableRuntime().Where("Id = " + prevLv).From<cfg_studentexp>("*");
            cfg_studentexp cfgStudentexp = SqliteHelper.DB.GetTableRuntime().Where("Id = " + lv).From<cfg_studentexp>("*");

            float exp = 0;
            float maxExp = 0;
            float exp_current = student.exp[index];

            // Only talent 0 tracks progress: exp past the previous level's culture_exp over that
            // level's span, capped at the span. With 100 at level 2, 250 at level 3 and 180 exp at
            // level 3, it shows 80/150. Other talents show 0/20 and stay on obj_off.
            if (index == 0)
            {
                if (prevLv == lv)
                {
                    exp = exp_current;
                    maxExp = cfgStudentexp.culture_exp;
                }
                else
                {
                    exp = exp_current - lastStudentexp.culture_exp;
                    maxExp = cfgStudentexp.culture_exp - lastStudentexp.culture_exp;
                }

                exp = Mathf.Min(exp, maxExp);
            }
            else
                maxExp = 20;
            txt_exp.text = string.Format("{0}/{1}", exp.ToString("f0"), maxExp);
            img_exp.fillAmount = exp / maxExp;
            // Only an exactly full bar shows obj_on; the cap above makes exp equal maxExp once
            // enough has been gained.
            if (img_exp.fillAmount == 1)
            {
                obj_on.localScale = Vector3.one;
                obj_off.localScale = Vector3.zero;
            }
            else
            {
                obj_on.localScale = Vector3.zero;
                obj_off.localScale = Vector3.one;
            }
        }

        private void OnClick()
        {
            // Raises the level on the shared Student object, saves it, starts the highlight and
            // redraws this row only.
            student.level[index]++;
            DataManager.Inst.SetStudent(student);
            Play();
            //刷新界面
            SetInfo(student);
        }

        void OnClickOff()
        {
            // Shown when the row's bar is not full.
            Pop_Tips.Msg msg = new Pop_Tips.Msg()
            {
                type = 0,
                msg = "经验不足"
            };
            UIManager.Inst.SendMessage(WinEnum.Pop_Tips, msg);
            return;
        }

        void Play()
        {
            animIndex = 0;
            AnimLvUp();
        }

        void AnimLvUp()
        {
            // After the last image this step hides it and stops.
            if (animIndex >= list_anim.Count)
            {
                list_anim[list_anim.Count - 1].localScale = Vector3.zero;
                return;
            }
            // Each step shows image animIndex and hides the previous one (for step 0 it wraps to
            // the last), then chains the next step on the onComplete of a 0.1 second DOScale tween
            // of the row. With 3 images, the steps are 0 on, then 1 on and 0 off, then 2 on and 1
            // off, then 2 off.
            list_anim[animIndex].localScale = Vector3.one;
            int lastIndex = (animIndex == 0) ? list_anim.Count - 1 : animIndex - 1;
            list_anim[lastIndex].localScale = Vector3.zero;
            animIndex++;
            self.DOScale(Vector3.one, 0.1f).onComplete = AnimLvUp;
        }
    }
}

#endregion
