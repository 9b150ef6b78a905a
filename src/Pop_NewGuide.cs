/*
 * Drives a step-by-step tutorial overlay for new players that sits above the other game windows. A
 * GuideType value in current_type names the current step. A Msg message starts the guide at a step
 * and shows the window, a SetType message jumps to a step, and clicks on the description box or on
 * a hand marker call btnNext. btnNext picks the next step, sometimes closing one game window,
 * opening another or messaging it, and then UpdateGuideInfo switches the masks, hands and help
 * text on or off for that step. setImageAnimate makes the hands pulse, and the last step clears
 * the guide flag and closes the window.
 */
using DG.Tweening;
using UnityEngine;
using BDFramework.UFlux;
using BDFramework.UI;
using BDFramework.Mgr;

using UnityEngine.UI;

[UI((int)WinEnum.Pop_NewGuide, "Windows/Pop_NewGuide")]
public class Pop_NewGuide : AWindow
{
    [TransformPath("panel")]
    Transform win;

    [TransformPath("panel/top_mask")]
    Transform top_mask;

    [TransformPath("panel/bottom_mask")]
    Transform bottom_mask;

    [TransformPath("panel/mask")]
    Transform mask;

    [TransformPath("panel/describe_box")]
    Transform describe_box;

    [TransformPath("panel/top_back_mask")]
    Transform top_back_mask;

    /// <summary>
    /// Each hand marker holds img_circal and img_hand children, which UpdateGuideInfo looks up by
    /// name every time a step shows that marker.
    /// </summary>
    [TransformPath("panel/hand_main_one")]
    Transform hand_main_one;

    [TransformPath("panel/hand_main_two")]
    Transform hand_main_two;

    [TransformPath("panel/hand_main_three")]
    Transform hand_main_three;

    [TransformPath("panel/hand_map_one")]
    Transform hand_map_one;

    [TransformPath("panel/hand_courseroom_one")]
    Transform hand_courseroom_one;

    [TransformPath("panel/hand_courseroom_two")]
    Transform hand_courseroom_two;

    [TransformPath("panel/hand_layoutroom_one")]
    Transform hand_layoutroom_one;

    [TransformPath("panel/hand_layoutroom_two")]
    Transform hand_layoutroom_two;

    [TransformPath("panel/hand_student_one")]
    Transform hand_student_one;

    [TransformPath("panel/hand_student_two")]
    Transform hand_student_two;

    [TransformPath("panel/describe_box/img_help/txt_help")]
    Text describe_txt;

    /// <summary>
    /// The guide's current step. btnNext and all three message listeners write it, and
    /// UpdateGuideInfo reads it to draw the step.
    /// </summary>
    public GuideType current_type;

    /// <summary>
    /// Set in Open and given sorting order 500 on every redraw, so UpdateGuideInfo needs Open to
    /// have run first.
    /// </summary>
    Canvas canvas;

    public Pop_NewGuide(string path) : base(path)
    {
    }


    /// <summary>
    /// Starts the guide at type and shows this window, while SetType only changes the step.
    /// </summary>
    public class Msg : UIMsgData
    {
        public GuideType type;
    }

    public class SetType : UIMsgData
    {
        public GuideType type;
    }

    /// <summary>
    /// Only a true ishide during Main_Three has any effect; see UpdateImageStatus.
    /// </summary>
    public class HideImage : UIMsgData
    {
        public bool ishide;
    }
    /// <summary>
    /// Values run from 0 to 12 for Main_One through CourseRoom_Five. CourseRoom_Six is 18, and
    /// LayoutRoom_One restarts the count at 13, so LayoutRoom_Two through MyStudent_Three are 14 to
    /// 17 and every value stays distinct.
    /// </summary>
    public enum GuideType
    {
        Main_One,
        Main_Two,
        Main_Three,
        Main_Four,
        Main_Five,
        Main_Six,
        Map_One,
        Map_Two,
        CourseRoom_One,
        CourseRoom_Two,
        CourseRoom_Three,
        CourseRoom_Four,
        CourseRoom_Five,
        CourseRoom_Six = 18,
        LayoutRoom_One = 13,
        LayoutRoom_Two,
        MyStudent_One,
        MyStudent_Two,
        MyStudent_Three,
    }
    public override void Init()
    {
        base.Init();
    }
    #region UI事件
    /// <summary>
    /// Moves current_type along a fixed path and redraws. The main path runs Main_One to Main_Six,
    /// then Map_One and Map_Two, then the classroom and student-list steps, and ends at
    /// CourseRoom_Six.
    /// </summary>
    [ButtonOnclick("panel/describe_box", true)]
    void btnNext()
    {
        switch (current_type)
        {
            case GuideType.Main_One:
                current_type = GuideType.Main_Two;
                break;
            case GuideType.Main_Two:
                current_type = GuideType.Main_Three;
                break;
            case GuideType.Main_Three:
                current_type = GuideType.Main_Four;
                break;
            case GuideType.Main_Four:
                current_type = GuideType.Main_Five;
                break;
            case GuideType.Main_Five:
                current_type = GuideType.Main_Six;
                // Entering Main_Six also sends Win_GameMain a voucher click, so the game screen
                // reacts along with the guide.
                Win_GameMain.clickVoucher clickVoucher = new Win_GameMain.clickVoucher();
                UIManager.Inst.SendMessage(WinEnum.Win_GameMain, clickVoucher);
                break;
            case GuideType.Main_Six:
                current_type = GuideType.Map_One;
                // This step changes screens: the game main window closes and the map opens for the
                // two map steps.
                UIManager.Inst.CloseWindow(WinEnum.Win_GameMain);
                UIManager.Inst.ShowWindow(WinEnum.Win_Map);
                break;
            case GuideType.Map_One:
                current_type = GuideType.Map_Two;
                break;
            case GuideType.Map_Two:
                // classroomMap[0] picks the branch. A value of 0 gives CourseRoom_One and the
                // detour through CourseRoom_Two and the layout room. Any other value goes straight
                // to CourseRoom_Three, where the detour also rejoins after LayoutRoom_Two.
                if (DataManager.Data.classroomMap[0] != 0)
                {
                    current_type = GuideType.CourseRoom_Three;
                }
                else
                {
                    current_type = GuideType.CourseRoom_One;
                }            
                UIManager.Inst.CloseWindow(WinEnum.Win_Map);
                UIManager.Inst.ShowWindow(WinEnum.Win_CourseClassroom);
                break;
            case GuideType.CourseRoom_One:
                current_type = GuideType.CourseRoom_Two;
                break;
            case GuideType.CourseRoom_Two:
                // LayoutRoom_One has no case in this switch, so a click on that step leaves it
                // unchanged and only redraws; a SetType message can move it on.
                current_type = GuideType.LayoutRoom_One;
                UIManager.Inst.CloseWindow(WinEnum.Win_CourseClassroom);
                UIManager.Inst.ShowWindow(WinEnum.Win_LayoutRoom);
                break;
            case GuideType.CourseRoom_Three:
                current_type = GuideType.CourseRoom_Four;
                break;
            case GuideType.CourseRoom_Four:
                current_type = GuideType.MyStudent_One;
                UIManager.Inst.CloseWindow(WinEnum.Win_CourseClassroom);
                UIManager.Inst.ShowWindow(WinEnum.Win_StudentsList);
                break;
            case GuideType.CourseRoom_Five:
                current_type = GuideType.CourseRoom_Six;
                break;
            case GuideType.CourseRoom_Six:
                // Final step: the guide flag is cleared through DataManager, the window closes and
                // the task UI opens for the classroom window. UpdateGuideInfo still runs
                // afterwards with CourseRoom_Six.
                DataManager.Inst.SetIsShowGuide(false);
                Close();//关闭
                TaskManager.Inst.ShowTaskUI(WinEnum.Win_CourseClassroom);
                break;
            case GuideType.LayoutRoom_Two:
                current_type = GuideType.CourseRoom_Three;
                break;
            case GuideType.MyStudent_One:
                current_type = GuideType.MyStudent_Two;
                break;
            case GuideType.MyStudent_Two:
                current_type = GuideType.MyStudent_Three;
                break;
            case GuideType.MyStudent_Three:
                current_type = GuideType.CourseRoom_Five;
                // Leaving the student-list steps sends the student list window a play click before
                // the guide shows CourseRoom_Five.
                Win_StudentsList.clickPlay play = new Win_StudentsList.clickPlay();
                UIManager.Inst.SendMessage(WinEnum.Win_StudentsList, play);
                break;
        }
        // Runs after every click, including one that matched no case, so the current step is
        // always redrawn.
        UpdateGuideInfo();
    }
    #endregion

    #region 窗口方法
    public override void Open(UIMsgData uiMsg = null)
    {
        base.Open(uiMsg);
        // Tweens the panel toward full scale over half a second each time the window opens.
        win.DOScale(Vector3.one,0.5f);
        canvas = win.GetComponentInParent<Canvas>();
    }
    //呼吸灯动画
    void setImageAnimate(Image circle,Image hand)
    {
        // Loops of -1 repeat forever, so the pulse a step left on these objects is killed before a
        // new one starts.
        circle.transform.DOKill();
        hand.transform.DOKill();
        // One-second yoyo loops grow the circle to 1.5 times and the hand to 1.01 times, then
        // shrink them back. Each tween starts from the object's scale at that moment, because
        // DOKill leaves a stopped tween's scale where it was.
        circle.transform.DOScale(Vector3.one * 1.5f, 1.0f).SetLoops(-1, LoopType.Yoyo);
        hand.transform.DOScale(Vector3.one * 1.01f, 1.0f).SetLoops(-1, LoopType.Yoyo);
    }

    /// <summary>
    /// Redraws the overlay for current_type. Each case switches on only what its step needs and
    /// switches off the hand of the step that normally comes before it. Hands from other steps keep
    /// their state, so the overlay is correct when steps are reached in btnNext order.
    /// </summary>
    void UpdateGuideInfo()
    {
        // Both full-screen masks are switched off first, so each stays on only where a case turns
        // it on again; the canvas order is then reset to 500.
        mask.gameObject.SetActive(false);
        top_back_mask.gameObject.SetActive(false);
        canvas.sortingOrder = 500;
        switch (current_type)
        {
            case GuideType.Main_One:
                describe_box.gameObject.SetActive(true);
                describe_txt.text = "欢迎校长大人前来招生，点击校门口的学生，便可了解他们的信息，从而选择您中意的学生。";
                break;
            case GuideType.Main_Two:
                // Main_Two hides the text and shows only the top and bottom masks, and Main_Three
                // removes them again.
                describe_box.gameObject.SetActive(false);
                top_mask.gameObject.SetActive(true);
                bottom_mask.gameObject.SetActive(true);
                break;
            case GuideType.Main_Three:
                top_mask.gameObject.SetActive(false);
                bottom_mask.gameObject.SetActive(false);
                hand_main_one.gameObject.SetActive(true);
                // Transform.Find returns null if the prefab lacks this child, and GetComponent on
                // that null would then throw.
                Image main_one_circle = hand_main_one.Find("img_circal").GetComponent<Image>();
                Image main_one_hand = hand_main_one.Find("img_hand").GetComponent<Image>();
                setImageAnimate(main_one_circle, main_one_hand);
                break;
            case GuideType.Main_Four:
                hand_main_one.gameObject.SetActive(false);
                describe_box.gameObject.SetActive(true);
                describe_txt.text = "连续点击招生老师，可让招生老师多发传单，增加学校的名气，吸引更多的学生哦。";
                break;
            case GuideType.Main_Five:
                mask.gameObject.SetActive(true);
                describe_box.gameObject.SetActive(false);
                hand_main_two.gameObject.SetActive(true);
                Image main_two_circle = hand_main_two.Find("img_circal").GetComponent<Image>();
                Image main_two_hand = hand_main_two.Find("img_hand").GetComponent<Image>();
                setImageAnimate(main_two_circle, main_two_hand);
                break;
            case GuideType.Main_Six:
                mask.gameObject.SetActive(true);
                hand_main_two.gameObject.SetActive(false);
                hand_main_three.gameObject.SetActive(true);
                Image main_three_circle = hand_main_three.Find("img_circal").GetComponent<Image>();
                Image main_three_hand = hand_main_three.Find("img_hand").GetComponent<Image>();
                setImageAnimate(main_three_circle, main_three_hand);
                break;
            case GuideType.Map_One:
                hand_main_three.gameObject.SetActive(false);
                describe_box.gameObject.SetActive(true);
                describe_txt.text = "这里就是学校的地图版面啦，点击已经开放的教学楼，就可以开始培养学生上课了。";
                break;
            case GuideType.Map_Two:
                mask.gameObject.SetActive(true);
                describe_box.gameObject.SetActive(false);
                hand_map_one.gameObject.SetActive(true);
                Image map_one_circle = hand_map_one.Find("img_circal").GetComponent<Image>();
                Image map_one_hand = hand_map_one.Find("img_hand").GetComponent<Image>();
                setImageAnimate(map_one_circle, map_one_hand);
                break;
            case GuideType.CourseRoom_One:
                hand_map_one.gameObject.SetActive(false);
                describe_box.gameObject.SetActive(true);
                describe_txt.text = "教室空荡荡的，需要添置一些物品。点击【布置】先添置点桌子吧。";
                break;
            case GuideType.CourseRoom_Two:
                mask.gameObject.SetActive(true);
                describe_box.gameObject.SetActive(false);
                hand_courseroom_one.gameObject.SetActive(true);
                Image classroom_one_circle = hand_courseroom_one.Find("img_circal").GetComponent<Image>();
                Image classroom_one_hand = hand_courseroom_one.Find("img_hand").GetComponent<Image>();
                setImageAnimate(classroom_one_circle, classroom_one_hand);
                break;
            case GuideType.CourseRoom_Three:
                // CourseRoom_Three can be reached from Map_Two or from LayoutRoom_Two, so it
                // switches off the hands of both.
                hand_map_one.gameObject.SetActive(false);
                hand_layoutroom_two.gameObject.SetActive(false);
                describe_box.gameObject.SetActive(true);
                describe_txt.text = "桌子已经放好啦，可以选择学生上课了。记得入口在【学生】这里哦！";
                break;
            case GuideType.CourseRoom_Four:
                describe_box.gameObject.SetActive(false);
                mask.gameObject.SetActive(true);
                // The student entrance reuses hand_main_three, the same marker Main_Six showed,
                // and MyStudent_One switches it off again.
                hand_main_three.gameObject.SetActive(true);
                Image classroom_two_circle = hand_main_three.Find("img_circal").GetComponent<Image>();
                Image classroom_two_hand = hand_main_three.Find("img_hand").GetComponent<Image>();
                setImageAnimate(classroom_two_circle, classroom_two_hand);
                break;
            case GuideType.CourseRoom_Five:
                hand_student_two.gameObject.SetActive(false);
                describe_box.gameObject.SetActive(true);
                describe_txt.text = "现在您就可以安排学生上课啦！我这边还准备了任务引导，可以帮助您更好的经营学院。";
                // The pulse on hand_courseroom_two starts here, but this case does not switch the
                // hand on; CourseRoom_Six makes it visible.
                Image task_circle = hand_courseroom_two.Find("img_circal").GetComponent<Image>();
                Image task_hand = hand_courseroom_two.Find("img_hand").GetComponent<Image>();
                setImageAnimate(task_circle, task_hand);
                break;
            case GuideType.CourseRoom_Six:
                describe_box.gameObject.SetActive(false);
                mask.gameObject.SetActive(true);
                hand_courseroom_two.gameObject.SetActive(true);
                break;
            case GuideType.LayoutRoom_One:
                // top_back_mask is on only during LayoutRoom_One and MyStudent_Two; the reset at
                // the top turns it off on every other step.
                top_back_mask.gameObject.SetActive(true);
                hand_courseroom_one.gameObject.SetActive(false);
                hand_layoutroom_one.gameObject.SetActive(true);
                Image layout_one_circle = hand_layoutroom_one.Find("img_circal").GetComponent<Image>();
                Image layout_one_hand = hand_layoutroom_one.Find("img_hand").GetComponent<Image>();
                setImageAnimate(layout_one_circle, layout_one_hand);
                break;
            case GuideType.LayoutRoom_Two:
                hand_layoutroom_one.gameObject.SetActive(false);
                hand_layoutroom_two.gameObject.SetActive(true);
                Image layout_two_circle = hand_layoutroom_two.Find("img_circal").GetComponent<Image>();
                Image layout_two_hand = hand_layoutroom_two.Find("img_hand").GetComponent<Image>();
                setImageAnimate(layout_two_circle, layout_two_hand);
                break;
            case GuideType.MyStudent_One:
                hand_main_three.gameObject.SetActive(false);
                describe_box.gameObject.SetActive(true);
                describe_txt.text = "这里就是您招到的学生，选择想要培养的学生，开始上课吧！";
                break;
            case GuideType.MyStudent_Two:
                top_back_mask.gameObject.SetActive(true);
                describe_box.gameObject.SetActive(false);
                hand_student_one.gameObject.SetActive(true);
                Image student_one_circle = hand_student_one.Find("img_circal").GetComponent<Image>();
                Image student_one_hand = hand_student_one.Find("img_hand").GetComponent<Image>();
                setImageAnimate(student_one_circle, student_one_hand);
                break;
            case GuideType.MyStudent_Three:
                mask.gameObject.SetActive(true);
                hand_student_one.gameObject.SetActive(false);
                hand_student_two.gameObject.SetActive(true);
                Image student_two_circle = hand_student_two.Find("img_circal").GetComponent<Image>();
                Image student_two_hand = hand_student_two.Find("img_hand").GetComponent<Image>();
                setImageAnimate(student_two_circle, student_two_hand);
                break;
        }    
    }
    #endregion

    #region 按钮事件
    /// <summary>
    /// Clicking any of these pulsing hands advances the guide just as clicking the description box
    /// does. hand_main_one, both layout-room hands and hand_student_one have no click handler in
    /// this class.
    /// </summary>
    [ButtonOnclick("panel/hand_main_two", true)]
    void btnHandMainTwo()
    {
        btnNext();
    }

    [ButtonOnclick("panel/hand_main_three", true)]
    void btnHandMainThree()
    {
        btnNext();
    }

    [ButtonOnclick("panel/hand_map_one", true)]
    void btnHandMapOne()
    {
        btnNext();
    }

    [ButtonOnclick("panel/hand_courseroom_one", true)]
    void btnHandCourseroomOne()
    {
        btnNext();
    }

    [ButtonOnclick("panel/hand_courseroom_two", true)]
    void btnHandCourseroomTwo()
    {
        btnNext();
    }

    [ButtonOnclick("panel/hand_student_two", true)]
    void btnHandStudentTwo()
    {
        btnNext();
    }
    #endregion

    #region 消息接口
    /// <summary>
    /// Entry point: sets the step, shows this window on the Top layer and draws the step.
    /// </summary>
    [UIMessageListener]
    void GetMsg(Msg msg)
    {
        this.current_type = msg.type;
        UIManager.Inst.ShowWindow(WinEnum.Pop_NewGuide, null, UILayer.Top);
        UpdateGuideInfo();
    }

    /// <summary>
    /// Jumps to a step and redraws without showing the window, so it relies on the canvas that Open
    /// cached.
    /// </summary>
    [UIMessageListener]
    void UpdateType(SetType msg)
    {
        this.current_type = msg.type;
        UpdateGuideInfo();
    }

    /// <summary>
    /// Hides the first main hand only during Main_Three. A false ishide, or any other step, leaves
    /// everything unchanged.
    /// </summary>
    [UIMessageListener]
    void UpdateImageStatus(HideImage msg)
    {
        if (msg.ishide && current_type == GuideType.Main_Three)
        {
            hand_main_one.gameObject.SetActive(false);
        }
    }
    #endregion
}
