/*
 * Shows every student in a grid of three per row, sorted in ascending order by a chosen score. The
 * player can either pick students for a class or open one student's details. Messages arriving
 * before Open fill the static mode fields and the header callback. Open informs Win_Info and runs
 * a sort, which rebuilds rows through SetMsg and clears the selection. Slot clicks add to or
 * remove from the shared static id list, capped at manNum, and refresh the header through
 * UpdateInfo. Btn_Play, reached from Win_Info's callback or a clickPlay message, hands that list
 * to the classroom window.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using BDFramework.Mgr;
using BDFramework.UFlux;
using BDFramework.UI;
using System.Linq;
using BDFramework.ResourceMgr;

/// <summary>
///	学生列表
/// </summary>
[UIAttribute((int)WinEnum.Win_StudentsList, "Windows/Win_StudentsList")]
public class Win_StudentsList : AWindow
{
    /// <summary> 跳转的窗口，用来加载不同的子页面 </summary>
    private static WinEnum tarWin;

    #region 按钮

    /// <summary>
    /// Same path as sortContent below; this reference is only used to slide the sort panel in and
    /// out.
    /// </summary>
    [TransformPath("sort/content")]
    private Transform content;

    [TransformPath("togs/tog_sort")]
    private Toggle tog_sort;

    #endregion

    [TransformPath("scroll/mask/content/template")]
    private Transform template;

    /// <summary>
    /// 总的物体
    /// </summary>
    [TransformPath("sort/content")]
    private Transform sortContent;
    /// <summary>
    /// 排序分类
    /// 0:综合排序
    /// 1:资质排序
    /// 2:编程排序
    /// 3:美术排序
    /// 4:音乐排序
    /// 5:数学排序
    /// </summary>
    private List<Toggle> list_togSort;
    /// <summary>
    /// Label of each sort toggle, at the same index as list_togSort; SortList recolours it with
    /// color[1] when on and color[0] when off.
    /// </summary>
    private List<Text> list_togSortText;
    /// <summary> 选中的颜色 </summary>
    private Color[] color = new Color[] {
        new Color(246 / 255f, 228 / 255f, 214 / 255f),
        new Color(125 / 255f, 51 / 255f, 38 / 255f)
    };

    /// <summary>
    /// OnMsg sets its bottom padding: 80 in classroom mode, 0 otherwise.
    /// </summary>
    [TransformPath("scroll/mask/content")]
    private UnityEngine.UI.VerticalLayoutGroup layoutGroup;

    /// <summary> 上课类型 </summary>
    private CourseType tarStudyType;
    /// <summary> 当前状态 </summary>
    private static int tarStatus;

    /// <summary>
    ///  课程的最大人数
    /// (仅作用于上课中的学生列表)
    /// </summary>
    private static int manNum;

    /// <summary>
    /// 点击选中的学生ID
    /// </summary>
    private static List<int> list_studentsID;

    /// <summary>
    /// 排序后的学生信息
    /// </summary>
    private static List<Student> list_sortList;


    /// <summary> item </summary>
    private List<Item> list_item;

    /// <summary> 更新窗口 </summary>
    private Action<string> winInfo_updateInfo;
    public Win_StudentsList(string path) : base(path) { }

    public override void Init()
    {
        base.Init();

        // Starts the sort panel at y 765, the same hidden position ShowSort returns it to when
        // tog_sort turns off.
        content.localPosition = Vector2.up * 765;

        tog_sort.onValueChanged.AddListener(ShowSort);
        tog_sort.isOn = false;

        // The template row is row 0, and SetMsg clones it when more rows are needed. Every slot's
        // click calls UpdateInfo to refresh the header text.
        list_item = new List<Item>()
        {
            new Item(template,UpdateInfo)
        };

        list_togSort = new List<Toggle>();
        list_togSortText = new List<Text>();

        // Created here so UpdateInfo and slot clicks can use it before any sort has run; being
        // static, it is shared by every slot.
        list_studentsID = new List<int>();

        for (int i = 0; i < sortContent.childCount; i++)
        {
            // Copy of i for the closure, so each toggle passes its own sort index rather than the
            // loop's final value.
            var index = i;
            var item = sortContent.GetChild(i).GetComponent<Toggle>();

            // Each sort toggle child must have a child named "Text"; otherwise Find returns null
            // and GetComponent throws.
            var txt = sortContent.GetChild(i).Find("Text").GetComponent<Text>();
            item.onValueChanged.AddListener((isOn) =>
            {
                SortList(index, isOn);
            });
            list_togSort.Add(item);
            list_togSortText.Add(txt);

        }
    }

    public override void Open(UIMsgData uiMsg = null)
    {
        base.Open(uiMsg);
        // Two messages go to Win_Info. The first names this window and where its back action
        // returns. The second passes the class status and makes Btn_Play the play-button callback.
        Win_Info.Msg msg = new Win_Info.Msg()
        {
            nowWin = WinEnum.Win_StudentsList,
            returnWin = tarWin,
        };
        UIManager.Inst.SendMessage(WinEnum.Win_Info, msg);

        var subWinMsg = new Win_Info.Msg_SubWinCourse()
        {
            tarStatus = tarStatus,
            onClickCallback = Btn_Play
        };
        UIManager.Inst.SendMessage(WinEnum.Win_Info, subWinMsg);

        //学生排序

        int curID = (int)tarStudyType + 1;
        // The toggle index is the course type's integer value plus one, past the combined sort at
        // index 0. Setting isOn only fires the listener when the value changes, so SortList is
        // also called directly below to force a rebuild.
        list_togSort[curID].isOn = true;
        UpdateInfo();

        SortList(curID, true);
    }

    public override void Close()
    {
        base.Close();
        // Resetting the toggle runs ShowSort, which slides the panel back to y 765 unless the
        // guide is showing.
        tog_sort.isOn = false;
    }


    private void UpdateInfo()
    {
        // Status 1 shows a fixed in-class label. Any other status shows the selected count over
        // capacity, e.g. 2 picked with manNum 4 gives "2/4". Nothing happens until Msg_WinInfo has
        // supplied the callback.
        if (tarStatus == 1)
        {
            winInfo_updateInfo?.Invoke("上课中");
        }
        else
        {
            winInfo_updateInfo?.Invoke($"{list_studentsID.Count}/{manNum}");
        }
    }

    private void ShowSort(bool isOn)
    {
        // While the guide is showing the panel stays put, though the toggle's value has still
        // changed.
        if (DataManager.Data.isShowGuide)
        {
            return;
        }

        if (isOn)
        {
            // Tweens over 0.3 seconds between y 0 (shown) and y 765 (hidden).
            content.DOLocalMoveY(0, 0.3f);
        }
        else
        {
            content.DOLocalMoveY(765, 0.3f);
        }
    }

    /// <summary>
    /// 排列学生信息
    /// </summary>
    /// <param name="sortType"></param>
    private void SortList(int sortType, bool isOn = true)
    {
        // Runs for both on and off, so a toggle being switched off has its label recoloured even
        // though no sort happens.
        list_togSortText[sortType].color = isOn ? color[1] : color[0];

        if (isOn)
        {
            BDebug.Log("学生排序");
            // The returned list is sorted in place and kept in the static list_sortList, which the
            // details window later receives.
            list_sortList = DataManager.Inst.GetAllStudent();
            // Bubble sort, ascending: a pair swaps only when the left value is strictly larger, so
            // equal values keep their order. Scores 5, 3, 4 become 3, 5, 4 then 3, 4, 5 in the
            // first pass, and the second pass changes nothing.
            for (int i = 0; i < list_sortList.Count - 1; i++)
            {
                for (int j = 0; j < list_sortList.Count - 1 - i; j++)
                {
                    float curNum;
                    float nextNum;

                    // Sort type 0 uses AllLevel; types 1 to 5 read hexPro at index sortType - 1,
                    // so type 2 reads hexPro[1].
                    if (sortType == 0)
                    {
                        curNum = list_sortList[j].AllLevel();
                        nextNum = list_sortList[j + 1].AllLevel();
                    }
                    else
                    {
                        curNum = list_sortList[j].hexPro[sortType - 1];
                        nextNum = list_sortList[j + 1].hexPro[sortType - 1];

                    }
                    if (curNum > nextNum)
                    {
                        var item = list_sortList[j];
                        list_sortList[j] = list_sortList[j + 1];
                        list_sortList[j + 1] = item;
                    }
                }
            }

            SetMsg(list_sortList, sortType);

            // A re-sort drops any earlier selection, so the header falls back to 0 over manNum;
            // SetMsg has already cleared each slot's marker through StudentItem.Show.
            list_studentsID.Clear();
            UpdateInfo();

            foreach (var item in list_sortList)
            {
                float sortValue = sortType == 0 ? item.AllLevel() : item.hexPro[sortType - 1];
                BDebug.Log($"Name:{item.name}  pro:{sortValue} \nHex{ item.hexPro}");
            }
        }
    }

    /// <summary>
    /// 设置学生信息
    /// </summary>
    /// <param name="list"></param>
    /// <param name="sortType">0:综合排序，1~5：具体分数</param>
    private void SetMsg(List<Student> list, int sortType)
    {
        // Three students per row, rounded up: 7 students give ceil(7/3) = 3 rows.
        var row = Mathf.CeilToInt(list.Count / 3f);
        BDebug.Log("学生总数：" + list.Count.ToString() + "\t排：" + row.ToString());

        for (int i = 0; i < row; i++)
        {
            // Rows are only ever added and never removed; surplus ones are hidden below.
            if (i >= list_item.Count)
            {
                // Clones go under the template's parent, so the layout group stacks them; the new
                // Item hides itself on creation.
                GameObject obj = GameObject.Instantiate(this.template.gameObject, this.template.parent);
                var item = new Item(obj.transform, UpdateInfo);
                list_item.Add(item);
            }
        }

        // Every row is hidden first, including rows left over from a longer earlier list, before
        // the current students are shown.
        foreach (var item in list_item)
        {
            item.Hide();
        }

        // Student i goes to row i / 3, slot i % 3; student 4 lands in row 1, slot 1.
        for (int i = 0; i < DataManager.Data.studentList.Count; i++)
        {
            var itemIndex = i / 3;//当前Item
            var slotIndex = i % 3;
            BDebug.Log($"第{itemIndex}排  第{slotIndex}个  Name：{list[i].name}");
            list_item[itemIndex].Show(slotIndex, list[i], sortType);
        }
    }

    private void Btn_Play()
    {
        // With nothing picked, only a log line is written and the window stays open.
        if (list_studentsID.Count > 0)
        {

            // The window closes first, then the classroom window receives the static selection
            // list itself.
            this.Close();
            Win_CourseClassroom.Msg_PlayGame msg = new Win_CourseClassroom.Msg_PlayGame()
            {
                list_studentsID = Win_StudentsList.list_studentsID
            };
            UIManager.Inst.SendMessage(WinEnum.Win_CourseClassroom, msg);
        }
        else
        {
            BDebug.Log(">>>>请选择学生");
        }
    }

    #region 消息

    /// <summary>
    /// The opener sends this before Open; OnMsg copies its fields into the statics that Open,
    /// UpdateInfo and the slots read.
    /// </summary>
    public class Msg : UIMsgData
    {
        public WinEnum tarWin;
        /// <summary>
        /// 课程类型
        /// </summary>
        public CourseType tarCourseType;
        /// <summary>
        /// 当前状态
        /// </summary>
        public int tarStatus;
    }
    [UIMessageListener]
    void OnMsg(Msg msg)
    {
        tarWin = msg.tarWin;
        tarStudyType = msg.tarCourseType;
        tarStatus = msg.tarStatus;
        // Capacity is recounted from zero on each message and stays 0 outside classroom mode.
        manNum = 0;
        if (tarWin == WinEnum.Win_CourseClassroom)
        {
            for (int i = 0; i < DataManager.Data.classroomMap.Length; i++)
            {
                // Only these twelve 1-based positions of classroomMap count, each non-zero one
                // adding a place. If entries 0, 3 and 4 are non-zero, positions 1, 4 and 5 are
                // checked; 4 is not listed, so manNum becomes 2.
                switch (i + 1)
                {

                    case 1:
                    case 2:
                    case 3:
                    case 5:
                    case 6:
                    case 7:
                    case 10:
                    case 11:
                    case 12:
                    case 14:
                    case 15:
                    case 16:
                        {
                            if (DataManager.Data.classroomMap[i] != 0)
                            {
                                manNum++;
                            }
                        }
                        break;
                }
            }
            layoutGroup.padding.bottom = 80;
        }
        else
        {
            layoutGroup.padding.bottom = 0;
        }
    }

    /// <summary>
    /// 更新
    /// </summary>
    public class Msg_WinInfo : UIMsgData
    {
        public Action<string> updateInfo;
    }
    [UIMessageListener]
    void OnMsg_WinInfo(Msg_WinInfo msg)
    {
        // This stored callback is what UpdateInfo calls to set Win_Info's header text.
        winInfo_updateInfo = msg.updateInfo;
    }

    /// <summary>
    /// 更新窗口信息（上课状态）
    /// </summary>
    public class Msg_UpdateInfo : UIMsgData
    {
        public WinEnum msgWin;
        public int tarStatus;
    }
    [UIMessageListener]
    public void OnMsg_Update(Msg_UpdateInfo msg)
    {
        // A status update applies only when it names the window this list was opened from.
        if (tarWin == msg.msgWin)
        {
            tarStatus = msg.tarStatus;
        }

    }


    /// <summary>
    /// Carries no data; receiving it runs Btn_Play as if the play button were pressed.
    /// </summary>
    public class clickPlay : UIMsgData
    {

    }
    [UIMessageListener]
    void StartPlay(clickPlay msg)
    {
        Btn_Play();
    }
    #endregion


    /// <summary>
    /// 学生列表
    /// </summary>
    class Item
    {
        /// <summary>
        /// 每一行 3个item
        /// </summary>
        private Transform obj;

        /// <summary>
        /// One StudentItem per child of the row's "list" node, in child order, which SetMsg
        /// addresses as slots 0 to 2.
        /// </summary>
        private List<StudentItem> list_subItems;

        public Item(Transform o, Action callback)
        {
            // The row is switched on while its slots are wired, then Hide switches the row and all
            // its slots off.
            o.gameObject.SetActive(true);

            obj = o;
            list_subItems = new List<StudentItem>();

            var list = o.Find("list");
            for (int i = 0; i < list.childCount; i++)
            {
                this.list_subItems.Add(new StudentItem(list.GetChild(i), callback));
            }

            this.Hide();

        }

        public void Hide()
        {
            this.obj.gameObject.SetActive(false);

            foreach (var item in list_subItems)
            {
                item.Hide();
            }
        }

        public void Show(int index, Student student, int sortType)
        {
            // Only the addressed slot is shown; the rest stay hidden from the last Hide.
            obj.gameObject.SetActive(true);
            list_subItems[index].Show(student, sortType);
        }



        class StudentItem
        {
            private Transform obj;

            /// <summary> 标识物体 </summary>
            private GameObject obj_tag;
            /// <summary> 选中 </summary>
            private GameObject obj_isOn;

            private Text txt_name;
            private Text txt_zz;
            private Text txt_lv;

            private Image img_icon;

            /// <summary>
            /// The student currently displayed; clicks act on this one.
            /// </summary>
            private Student student;

            /// <summary>
            /// Local marker flag, reset on every Show; the real selection is the shared
            /// list_studentsID.
            /// </summary>
            private bool isOn = false;

            /// <summary>
            /// 回调函数
            /// </summary>
            private Action updateTextInfo;


            public StudentItem(Transform o, Action callback)
            {
                updateTextInfo = callback;

                obj = o;
                obj_tag = o.Find("obj_tag").gameObject;
                obj_isOn = o.Find("obj_isOn").gameObject;
                txt_name = o.Find("txt_name").GetComponent<Text>();
                txt_zz = o.Find("txt_zz").GetComponent<Text>();
                txt_lv = o.Find("txt_level").GetComponent<Text>();
                img_icon = o.Find("img_icon").GetComponent<Image>();

                o.Find("btn").GetComponent<Button>().onClick.AddListener(OnClick);

            }

            /// <summary>
            /// 设置学生信息
            /// </summary>
            /// <param name="student"></param>
            /// <param name="sortType"></param>
            public void Show(Student student, int sortType)
            {
                isOn = false;

                this.obj.gameObject.SetActive(true);
                this.student = student;
                img_icon.sprite = BResources.Load<Sprite>("img/studentIcon/img_nan_tx_0" + student.imgId.ToString());
                txt_name.text = student.name;
                // Const.studentPro is indexed by type - 1, so student.type counts from 1.
                txt_zz.text = $"资质： <color=#008d9e><size=36>{Const.studentPro[student.type - 1]}</size></color>";

                int num = 0;
                // Same sort-type rule as SortList, but the shown level comes from level[sortType -
                // 1] rather than hexPro.
                if (sortType == 0)
                {
                    num = student.AllLevel();
                }
                else
                {
                    num = student.level[sortType - 1];
                }
                txt_lv.text = $"等级： <color=#e64209><size=36>{num}级</size></color>";
                //选中
                obj_isOn.SetActive(isOn);

                
                // The tag marks status 1 students; in classroom mode only status 0 students react
                // to clicks.
                obj_tag.SetActive(student.status == 1);

            }

            /// <summary>
            /// 左侧的点击
            /// </summary>
            private void OnClick()
            {
                // In guide mode the guide popup is told to move to its MyStudent_Three step, and
                // the click is still handled below.
                if (DataManager.Data.isShowGuide)
                {
                    var guideMsg = new Pop_NewGuide.SetType
                    {
                        type = Pop_NewGuide.GuideType.MyStudent_Three
                    };
                    UIManager.Inst.SendMessage(WinEnum.Pop_NewGuide, guideMsg);
                }
          

                if (tarWin == WinEnum.Win_CourseClassroom)
                {
                    //教室
                 
                    if (student.status == 0)
                    {
                        // A click selects only when the slot is unselected and places remain;
                        // otherwise it deselects. List.Remove does nothing for an absent id, so
                        // with manNum 2 and two already picked, clicking a third student leaves it
                        // unselected.
                        if (!isOn && list_studentsID.Count < manNum)
                        {

                            isOn = true;
                            list_studentsID.Add(student.id);
                        }
                        else
                        {
                            isOn = false;
                            list_studentsID.Remove(student.id);
                        }

                        obj_isOn.SetActive(isOn);
                        // Refreshes the header count through UpdateInfo.
                        updateTextInfo();
                    }
                }
                else
                {
                    //学生详细信息

                    Win_StudentInfo.Msg msg = new Win_StudentInfo.Msg()
                    {
                        list_allStudent = list_sortList,
                        nowStudent = student
                    };
                    // Outside classroom mode, the details window gets the whole sorted list plus
                    // this student, and this list window is closed.
                    UIManager.Inst.ShowWindow(WinEnum.Win_StudentInfo, msg);

                    UIManager.Inst.CloseWindow(WinEnum.Win_StudentsList);
                  
                }


            }

            public void Hide()
            {
                this.obj.gameObject.SetActive(false);
            }
        }
    }
}
