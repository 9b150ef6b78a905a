/*
 * Shows the upgrade panel for two kinds of building, the school and the teaching hall. It reads
 * the current and next level rows from the SQLite config tables and the player's numbers from
 * DataManager. Init caches Text components, wraps each child of the limit list in an Item and
 * wires the toggles. Open tells Win_Info which window to return to and calls setContentMsg, which
 * redraws the panel for currentSchoolType and sets finishStatus through setIsFinishStatus. The
 * build button reads that flag and the cost already written into txtNum, so a redraw must come
 * before it is pressed.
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
using BDFramework.Mgr;
using BDFramework.Sql;
using Game.Data.Local;

#region 入口
/// <summary>
/// 入口
/// </summary>
[UIAttribute((int)WinEnum.Win_School_Upgrade, "Windows/Win_School_Upgrade")]
public class Win_School_Upgrade : AWindow
{
    /// <summary>
    /// Tab kinds; the values 0 and 1 must match the child order under schoolTogs, because the tab
    /// listener casts its child index straight to this enum.
    /// </summary>
    public enum ArchitectureType
    {
        School,
        Teach
    }
    /// <summary>
    /// Picks which icon Item.SetMsg shows beside a value; SW is used for a reward of type 2 and JYB
    /// for any other type.
    /// </summary>
    public enum PicType
    {
        Arrow = 0,
        JYB = 1,
        SW = 2
    }
    /// <summary>
    /// Message that sets the window Open passes to Win_Info as the return target.
    /// </summary>
    public class SetReturnWin:UIMsgData
    {
        public WinEnum returnWin;
    }
    /// <summary>
    /// 教学任务跳进
    /// </summary>
    public class Msg_Task : UIMsgData
    {
        /// <summary>
        /// Position in togs of the tab to turn on; it must be below schoolTogs.childCount, since
        /// OnMsg_Task indexes togs with it directly.
        /// </summary>
        public int index;
    }

    /// <summary>
    /// Parent transform handed to the Pop_Tips messages sent from this window.
    /// </summary>
    [TransformPath("tips")]
    private Transform tips;
    /// <summary>
    /// Sub-menu shown only on the teaching hall tab; hidden in Init and switched by the tab
    /// listener.
    /// </summary>
    [TransformPath("school_content/top_menu")]
    private Transform topMenu;
    [TransformPath("togs")]
    private Transform schoolTogs;

    [TransformPath("school_content/content_bottom/level1/txt_level")]
    private Transform currentLevel;
    [TransformPath("school_content/content_bottom/level3/teach_txt_level")]
    private Transform teachUpdateLevel;
    [TransformPath("school_content/content_bottom/level3/school")]
    private Transform schoolUpdateLevel;
    [TransformPath("school_content/content_bottom/level3/img_status_no")]
    private Image img_status_no;
    [TransformPath("school_content/content_bottom/level3/img_status_yes")]
    private Image img_status_yes;
    [TransformPath("school_content/content_bottom/btn_update/txt_unlock/txt_num")]
    private Transform updateNum;
    /// <summary>
    /// classroomLimit and rect bind the same transform: one supplies the rows for listClassLimit,
    /// the other is the layout rebuilt at the end of setContentMsg.
    /// </summary>
    [TransformPath("school_content/content_bottom/level5/classroom")]
    private Transform classroomLimit;
    [TransformPath("school_content/content_bottom/level5/classroom")]
    private RectTransform rect;

    /// <summary>
    /// Static, so the return window set by SetReturnWin is kept across openings and shared by every
    /// instance of this window.
    /// </summary>
    private static WinEnum tarWin;

    /// <summary>
    /// Tab toggles in child order; filled in setSchoolAndTeach and indexed by Msg_Task.
    /// </summary>
    private List<Toggle> togs;

    private Text txtCurrentLevel;
    private Text txtTeach;
    private Text txtSchool;
    private Text txtNum;
    /// <summary>
    /// Tab title colours: index 0 for the selected tab, index 1 for an unselected one.
    /// </summary>
    private static Color[] colors = {
            new Color(0.4509804f,0.22352941f,0.18431373f,1),
            new Color(0.21568628f,0.21176471f,0,1),
            new Color(0.46666667f,0.2f,0.13333334f,1),
            new Color(0.9647059f,0.89411765f,0.8784314f,1)
        };
    //进行类型
    ArchitectureType currentSchoolType;
    //课程类型
    CourseType currentCourseType;
    /// <summary>
    /// One Item per child of classroomLimit, in child order; setContentMsg fills or hides each row.
    /// </summary>
    List<Item> listClassLimit;
    /// <summary>
    /// 是否完成升级条件
    /// </summary>
    bool finishStatus;

    public Win_School_Upgrade(string path) : base(path)
    {

    }

    /// <summary>
    /// Caches Text components from the bound transforms, starts on the school tab with the sub-menu
    /// hidden, then builds rows and listeners.
    /// </summary>
    public override void Init()
    {
        base.Init();
        txtCurrentLevel = currentLevel.GetComponent<Text>();
        txtTeach = teachUpdateLevel.GetComponent<Text>();
        txtSchool = schoolUpdateLevel.Find("Text").GetComponent<Text>();
        txtNum = updateNum.GetComponent<Text>();

        // Must exist before setSchoolAndTeach runs, because that method appends to it.
        listClassLimit = new List<Item>();
        topMenu.gameObject.SetActive(false);
        currentCourseType = CourseType.Classroom;
        currentSchoolType = ArchitectureType.School;
        setSchoolAndTeach();
    }

    /// <summary>
    /// Every opening tells Win_Info the current window and the stored return window, then redraws
    /// so levels changed elsewhere show up.
    /// </summary>
    public override void Open(UIMsgData uiMsg = null)
    {
        base.Open(uiMsg);
        Win_Info.Msg msg = new Win_Info.Msg()
        {
            nowWin = WinEnum.Win_School_Upgrade,
            returnWin = tarWin
        };
        UIManager.Inst.SendMessage(WinEnum.Win_Info, msg);
        //刷新
        setContentMsg();
    }

    public override void Close()
    {
        base.Close();
    }
    /// <summary>
    /// 设置学校和学堂的菜单
    /// </summary>
    void setSchoolAndTeach()
    {
        for (int i = 0; i < classroomLimit.childCount; i++)
        {
            Item item = new Item(classroomLimit.GetChild(i));
            listClassLimit.Add(item);
        }
        for (int i = 0; i < topMenu.childCount; i++)
        {
            // Copied into a local so each listener keeps its own index rather than the loop
            // variable's final value.
            int index = i;
            Toggle tog = topMenu.GetChild(i).GetComponent<Toggle>();
            Text title = topMenu.GetChild(i).Find("Text").GetComponent<Text>();
            tog.onValueChanged.AddListener(delegate (bool isOn)
            {
                // Selecting any top-menu entry after the first only shows a tip; it does not
                // change currentCourseType.
                if (isOn && index > 0)
                {
                    Pop_Tips.Msg msgTip = new Pop_Tips.Msg()
                    {
                        type = 0,
                        msg = "暂未开放",
                        parent = tips,
                    };
                    UIManager.Inst.SendMessage(WinEnum.Pop_Tips, msgTip);
                }
            });
        }
        togs = new List<Toggle>();
        for (int i = 0; i < schoolTogs.childCount; i++)
        {
            int index = i;
            Toggle tog = schoolTogs.GetChild(i).GetComponent<Toggle>();
            Text title = schoolTogs.GetChild(i).Find("Text").GetComponent<Text>();
            // Turning a tab on sets the building type from its index, shows the top menu only for
            // index 1 or above (Convert.ToBoolean gives false for 0), recolours the title and
            // redraws; turning it off only recolours.
            tog.onValueChanged.AddListener(delegate (bool isOn)
            {
                if (isOn)
                {
                    currentSchoolType = (ArchitectureType)index;
                    topMenu.gameObject.SetActive(Convert.ToBoolean(index));
                    title.color = colors[0];
                    //刷新顶部
                    setContentMsg();
                }
                else
                {
                    title.color = colors[1];
                }
            });
            togs.Add(tog);
        }
    }
    /// <summary>
    /// 设置内容
    /// </summary>
    void setContentMsg()
    {
        //更新学校等级
        if (currentSchoolType == ArchitectureType.School)
        {
            // School branch: loads rows lev and lev+1 from cfg_school by Id. The cost comes from
            // the current row, the requirement and rewards from the next; at level 3, row 3 gives
            // the cost and row 4's limit[1] is the SW needed.
            int lev = DataManager.Data.schoolLevel;
            cfg_school school = SqliteHelper.DB.GetTableRuntime().Where("Id = " + lev).From<cfg_school>("*");
            //下一级学堂配置
            cfg_school nextSchool = SqliteHelper.DB.GetTableRuntime().Where("Id = " + (lev + 1).ToString()).From<cfg_school>("*");
            txtCurrentLevel.text = string.Format("当前学校等级: <size=70><color=#267b1d>{0}级 </color></size>", DataManager.Data.schoolLevel);
            teachUpdateLevel.gameObject.SetActive(false);
            schoolUpdateLevel.gameObject.SetActive(true);
            // The cost is stored as plain text and btn_construction parses it back with int.Parse,
            // so this text must stay a bare number.
            txtNum.text = school.consume[1].ToString();
            txtSchool.text = string.Format("{0}级", nextSchool.limit[1]);
            //满足下一级条件
            setIsFinishStatus(DataManager.Data.SW, nextSchool.limit[1]);
            string[] rewards = nextSchool.reword;
            for (int i = 0; i < listClassLimit.Count; i++)
            {
                Item item = listClassLimit[i];
                // Both halves amount to i below the smaller of rewards.Length and the row count;
                // with 2 rewards and 4 rows, rows 0 and 1 show and rows 2 and 3 are hidden.
                if ((rewards.Length <= listClassLimit.Count && i < rewards.Length) || (rewards.Length > listClassLimit.Count && i < listClassLimit.Count))
                {
                    item.obj.gameObject.SetActive(true);
                    string value = rewards[i];
                    // A reward with '#' is split into title and value and shown with the arrow
                    // icon; without '#' the whole string is the title and no value or icon is
                    // shown.
                    if (value.Contains("#"))
                    {
                        string[] temp = value.Split('#');
                        item.SetMsg(temp[0], temp[1]);
                    }
                    else
                    {
                        item.SetMsg(value, "", false, PicType.Arrow);
                    }
                }
                else
                {
                    item.obj.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // Teaching hall branch: takes the Classroom course level and loads rows lev and lev+1
            // from cfg_classculture.
            int lev = DataManager.Inst.GetCourse(CourseType.Classroom).level;
            cfg_classculture course = SqliteHelper.DB.GetTableRuntime().Where("Id = " + lev).From<cfg_classculture>("*");
            //下一级学堂配置
            cfg_classculture nextCourse = SqliteHelper.DB.GetTableRuntime().Where("Id = " + (lev + 1).ToString()).From<cfg_classculture>("*");
            txtCurrentLevel.text = string.Format("当前学堂等级: <size=70><color=#267b1d>{0}级 </color></size>", lev);
            txtNum.text = course.consume[1].ToString();
            teachUpdateLevel.gameObject.SetActive(true);
            schoolUpdateLevel.gameObject.SetActive(false);
            txtTeach.text = string.Format("学校等级达到 <size=70><color=#267b1d>{0}级 </color></size>", nextCourse.school_lv);
            //满足下一级条件
            setIsFinishStatus(DataManager.Data.schoolLevel, nextCourse.school_lv);
            // Three fixed rows, filled from the current and next rows: tuition, maximum student
            // level, and the level-up reward. Rows from index 3 onwards are hidden.
            for (int i = 0; i < listClassLimit.Count; i++)
            {
                Item item = listClassLimit[i];
                item.obj.gameObject.SetActive(true);
                if (i == 0)
                {
                    item.SetMsg(string.Format("1.学费:+{0}", course.tuition), string.Format("+{0}", nextCourse.tuition));
                }
                else if (i == 1)
                {
                    item.SetMsg(string.Format("2.学生最大等级:{0}", course.student_lv), string.Format("{0}", nextCourse.student_lv));
                }
                else if (i == 2)
                {
                    // reword[0] picks the currency (2 means SW, anything else JYB) and reword[1]
                    // is the amount, the same rule btn_construction follows when paying out.
                    item.SetMsg("3.升级奖励:", string.Format("{0}+{1}", nextCourse.reword[0] == 2 ? "声望" : "金元宝", nextCourse.reword[1]),true, nextCourse.reword[0] == 2 ? PicType.SW : PicType.JYB);
                }
                else
                {
                    item.obj.gameObject.SetActive(false);
                }
            }
        }
     
        // Rebuilds the layout immediately so row sizes match the new texts and hidden rows within
        // this frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(rect);
    }
    /// <summary>
    /// 更改完成的状态
    /// </summary>
    private void setIsFinishStatus(int current,int next)
    {
        // Reaching the target exactly counts as met: current 5 against next 5 sets finishStatus
        // true and shows the yes image.
        if (current >= next)
        {
            img_status_yes.gameObject.SetActive(true);
            img_status_no.gameObject.SetActive(false);
            //可以进行升级
            finishStatus = true;
        }
        else
        {
            img_status_yes.gameObject.SetActive(false);
            img_status_no.gameObject.SetActive(true);
            finishStatus = false;
        }
    }
    #region 按钮
    /// <summary>
    /// 建设
    /// </summary>
    [ButtonOnclickAttribute("school_content/content_bottom/btn_update", true)]
    private void btn_construction()
    { 
            // The flag from the last redraw is checked first; the JYB cost is checked only once
            // the condition is met.
            if (!finishStatus)
            {
                Pop_Tips.Msg msgTip = new Pop_Tips.Msg()
                {
                    type = 0,
                    msg = "未达到升级条件",
                    parent = tips,
                };
                UIManager.Inst.SendMessage(WinEnum.Pop_Tips, msgTip);
                return;
            }

            // The cost is the number setContentMsg wrote into txtNum; a shown 500 needs at least
            // 500 JYB and then calls SetJYB(-500).
            if (DataManager.Data.JYB >= int.Parse(txtNum.text))
            {
            //扣除金元宝
             DataManager.Inst.SetJYB(-int.Parse(txtNum.text));
            // A school upgrade only increments the level. A teaching hall upgrade moves the course
            // to the next row's Id, pays that row's reward and saves the course. Both then report
            // task progress and redraw before the success tip.
            if (currentSchoolType == ArchitectureType.School)
            {
                DataManager.Data.schoolLevel++;
            }
            else
            {
                Course course = DataManager.Inst.GetCourse(currentCourseType);
                //下一级学堂配置
                cfg_classculture nextCourse = SqliteHelper.DB.GetTableRuntime().Where("Id = " + (course.level + 1).ToString()).From<cfg_classculture>("*");
                // The row was looked up by level+1, so its Id equals level+1.
                course.level = nextCourse.Id;
                //发放奖励
                if (nextCourse.reword[0] == 2)
                {
                    DataManager.Inst.SetSW(nextCourse.reword[1]);
                }
                else
                {
                    DataManager.Inst.SetJYB(nextCourse.reword[1]);
                }
                //设置课程
                DataManager.Inst.SetCourse(course);
            }
            //任务推送
            TaskManager.Inst.Complete();
                //刷新界面
                setContentMsg();
                Pop_Tips.Msg msg = new Pop_Tips.Msg()
                {
                    type = 0,
                    msg = "升级成功",
                    parent = tips,
                };
                UIManager.Inst.SendMessage(WinEnum.Pop_Tips, msg);
            }
            else
            {
                // Not enough JYB: nothing is changed and only a tip is shown.
                Pop_Tips.Msg msgTip = new Pop_Tips.Msg()
                {
                    type = 0,
                    msg = "金元宝不足",
                    parent = tips,
                };
                UIManager.Inst.SendMessage(WinEnum.Pop_Tips, msgTip);
            }
    }
    #endregion

    #region 消息
    [UIMessageListener]
    void OnMsg(SetReturnWin msg)
    {
        // Kept in the static tarWin and read by the next Open.
        tarWin = msg.returnWin;
    }
    [UIMessageListener]
    void OnMsg_Task(Msg_Task msg)
    {
        // If that toggle was off, setting isOn fires its listener, which switches the tab and
        // redraws; index 0 is the school, 1 the teaching hall.
        togs[msg.index].isOn = true;
    }
    #endregion

    /// <summary>
    /// 用于列表增加效果
    /// </summary>
    private class Item
    {
        /// <summary>
        /// Row root, shown or hidden by setContentMsg.
        /// </summary>
        public Transform obj;
        public Text txt_info;
        public Text txt_num;

        Image imgArrow;
        Image imgSW;
        Image imgYB;

        /// <summary>
        /// Each row needs children txt_level, num and img_box/ImageArrow, ImageYB and ImageSW.
        /// </summary>
        public Item(Transform o)
        {
            obj = o;
            txt_info = o.Find("txt_level").GetComponent<Text>();
            txt_num = o.Find("num").GetComponent<Text>();
            imgArrow= o.Find("img_box/ImageArrow").GetComponent<Image>();
            imgYB = o.Find("img_box/ImageYB").GetComponent<Image>();
            imgSW = o.Find("img_box/ImageSW").GetComponent<Image>();
            
        }

        /// <summary>
        /// With isShowPic the value is written and one of the three icons is active: Arrow, SW, or
        /// JYB for any other type. Without it the value is cleared and all icons are hidden.
        /// </summary>
        public void SetMsg(string title, string num,bool isShowPic= true,PicType type=PicType.Arrow)
        {
            txt_info.text = title;
            if (isShowPic)
            {
                txt_num.text = num;
                imgArrow.gameObject.SetActive(true);
                if (type == PicType.Arrow)
                {
                    imgArrow.gameObject.SetActive(true);
                    imgYB.gameObject.SetActive(false);
                    imgSW.gameObject.SetActive(false);
                }
                else if (type== PicType.SW)
                {
                    imgArrow.gameObject.SetActive(false);
                    imgYB.gameObject.SetActive(false);
                    imgSW.gameObject.SetActive(true);
                }
                else
                {
                    imgArrow.gameObject.SetActive(false);
                    imgYB.gameObject.SetActive(true);
                    imgSW.gameObject.SetActive(false);
                }
            }
            else
            {
                txt_num.text = "";
                imgArrow.gameObject.SetActive(false);
                imgYB.gameObject.SetActive(false);
                imgSW.gameObject.SetActive(false);
            }
        }
    }
}
#endregion
