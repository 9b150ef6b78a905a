/*
 * Walks the new-player guide and the task chain that follows it. The first test clicks through
 * every guide step. It checks that popup close buttons are ignored while the guide holds them, and
 * that the guide ends with the first task ready to claim. The other tests turn the guide off and
 * set taskId, studyNum and the classroom level directly. They check going to a task's place,
 * claiming a met task, the study count of a new task, and the end of the chain.
 */
using UnityEngine;
using Xunit;
using static Play;

public class GuideTests
{
    const string Guide = "Pop_NewGuide/panel/";
    const string Task = "Win_Info/content/SubWin_GameMain/Right/btn_task";
    const string TaskButton = "Pop_Task/panel/btn";

    /// <summary>
    /// Gives the text of the guide's current step; the checks compare only its start.
    /// </summary>
    static string Step => Text(Guide + "describe_box/img_help/txt_help");

    [Fact]
    public void TheGuideLeadsAPlayerFromTheGateToTheFirstLessonAndTheTasks()
    {
        Campus();
        Assert.StartsWith("欢迎校长大人", Step);
        Click(Guide + "describe_box");
        Assert.True(Shown(Guide + "top_mask"));
        Click(WalkerButton());
        Assert.True(Shown(Guide + "hand_main_one"));
        // While the guide waits on the hire button, the student popup ignores its close button and
        // stays shown.
        Click("Pop_StudentInfo/panel/btn_close");
        Assert.True(Shown("Pop_StudentInfo/panel"));
        Click("Pop_StudentInfo/panel/btn");
        Wait(1);
        Click("Pop_GetStudent/btn_close");
        Assert.StartsWith("连续点击招生老师", Step);
        Click(Guide + "describe_box");
        Click(Guide + "hand_main_two");
        Assert.Equal("49/50", Text("Win_GameMain/Centre/obj_zsc/img/txt_num"));
        Click(Guide + "hand_main_three");
        Assert.True(Shown("Win_Map/Center/xuetang"));
        Click(Guide + "describe_box");
        Click(Guide + "hand_map_one");
        Assert.True(Shown("Win_CourseClassroom/mapLayout"));
        Click(Guide + "describe_box");
        Click(Guide + "hand_courseroom_one");
        Assert.True(Shown(Guide + "hand_layoutroom_one"));
        Click("Win_LayoutRoom/scroll/mask/content/template(Clone)/list/未获得/btn");
        // The goods popup likewise ignores its close button until the desk is bought.
        Click("Pop_GoodsInfo/panel/btn_close");
        Assert.True(Shown("Pop_GoodsInfo/panel"));
        Click("Pop_GoodsInfo/panel/btn");
        Wait(1);
        // Buying the desk fills classroom place 17 and moves the guide to its next step.
        Assert.True(Shown("Win_CourseClassroom/map/17/mapImg/image"));
        Assert.StartsWith("桌子已经放好啦", Step);
        Click(Guide + "describe_box");
        Click(Guide + "hand_main_three");
        Assert.True(Shown("Win_StudentsList/scroll"));
        Click(Guide + "describe_box");
        Click("Win_StudentsList/scroll/mask/content/template/list/0/btn");
        Click(Guide + "hand_student_two");
        // Status 1 is the running lesson that LessonTests also checks after the play button.
        Assert.Equal(1, DataManager.Inst.GetCourse(CourseType.Classroom).status);
        Assert.StartsWith("现在您就可以安排学生上课啦", Step);
        Click(Guide + "describe_box");
        Click(Guide + "hand_courseroom_two");

        // After the last step, isShowGuide is off, the guide popup is gone, and the first task
        // shows its claim label.
        Assert.False(DataManager.Data.isShowGuide);
        Assert.False(Shown("Pop_NewGuide"));
        Assert.Equal("购买一张课桌", Text("Pop_Task/panel/txt_descr"));
        Assert.Equal("领取", Text("Pop_Task/panel/btn/txt_btnName"));
        Assert.Equal(0, Simulation.Errors);
    }

    [Fact]
    public void AnOpenTaskLeadsToItsPlaceAndAMetOneIsClaimedForTheNext()
    {
        Campus();
        DataManager.Inst.SetIsShowGuide(false);
        Assert.True(Shown(Task + "/obj_red"));
        Click(Task);
        Assert.Equal("购买一张课桌", Text("Pop_Task/panel/txt_descr"));
        Assert.Equal("前往", Text("Pop_Task/panel/btn/txt_btnName"));
        Click(TaskButton);
        Assert.False(Shown("Pop_Task"));
        Assert.False(Shown("Win_GameMain"));
        // Going to the first task leaves the campus and opens the desk's goods popup at its price
        // of 1,000.
        Assert.Equal("1,000", Text("Pop_GoodsInfo/panel/btn/txt_unlock/txt_num"));
        Click("Pop_GoodsInfo/panel/btn");
        Assert.True(Shown("Win_CourseClassroom/mapLayout"));
        Assert.True(Shown(Task + "/obj_dui"));

        Click(Task);
        Assert.Equal("领取", Text("Pop_Task/panel/btn/txt_btnName"));
        Click(TaskButton);
        // The desk cost 1000 and the task pays 1000, so the coins are back at 30000 and taskId
        // moves on to 2.
        Assert.Equal(30000 - 1000 + 1000, Coins);
        Assert.Equal(2, DataManager.Data.taskId);
        Assert.Equal("招收3名学生", Text("Pop_Task/panel/txt_descr"));
        Assert.Equal("前往", Text("Pop_Task/panel/btn/txt_btnName"));
        Click(TaskButton);
        Assert.True(Shown("Win_GameMain/Centre"));
        Assert.False(Shown("Win_CourseClassroom"));
    }

    [Fact]
    public void LessonsHeldBeforeAStudyTaskDoNotCountForIt()
    {
        Campus();
        DataManager.Inst.SetIsShowGuide(false);
        // Two lessons are already counted before the study task comes up. After the claim, that
        // task still shows the same going label as an open task, so earlier lessons do not count
        // for it.
        DataManager.Data.taskId = 6;
        DataManager.Inst.GetCourse(CourseType.Classroom).level = 2;
        DataManager.Data.studyNum = 2;
        Click(Task);
        Click(TaskButton);
        Assert.Equal("上2堂课", Text("Pop_Task/panel/txt_descr"));
        Assert.Equal("前往", Text("Pop_Task/panel/btn/txt_btnName"));
    }

    [Fact]
    public void ClaimingTheLastTaskEndsTheChainAndHidesTheTaskButton()
    {
        Campus();
        DataManager.Inst.SetIsShowGuide(false);
        // Task 7 is the last one. With studyNum already at 2 it is met, so claiming it pays 5000,
        // moves taskId to 8 and hides the task button and popup.
        DataManager.Data.taskId = 7;
        DataManager.Data.studyNum = 2;
        Click(Task);
        Assert.Equal("上2堂课", Text("Pop_Task/panel/txt_descr"));
        Click(TaskButton);
        Assert.Equal(35000, Coins);
        Assert.Equal(8, DataManager.Data.taskId);
        Assert.False(Shown(Task));
        Assert.False(Shown("Pop_Task"));
    }
}
