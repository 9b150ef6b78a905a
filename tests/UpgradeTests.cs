/*
 * Exercises the upgrade window reached from the construction button on the main screen. The first
 * test raises the school through its two gates in order, reputation first and then coins; the
 * second raises the classroom from its tab.
 */
using UnityEngine;
using Xunit;
using static Play;

public class UpgradeTests
{
    const string Upgrade = "Win_School_Upgrade/school_content/content_bottom/btn_update";
    const string Cost = "Win_School_Upgrade/school_content/content_bottom/btn_update/txt_unlock/txt_num";
    const string Tip = "Pop_Tips/tips/txt_info";

    static void OpenUpgrade()
    {
        Click("Win_Info/content/SubWin_GameMain/Right/btn_construction");
        Assert.False(Shown("Win_GameMain"));
    }

    [Fact]
    public void TheSchoolRisesWhenItsReputationIsMetAndItsCostPaid()
    {
        Campus();
        OpenUpgrade();
        // Level 2 needs a reputation of 10, shown here, and 5,000 coins.
        Assert.Equal("10级", Text("Win_School_Upgrade/school_content/content_bottom/level3/school/Text"));
        Assert.Equal("5000", Text(Cost));
        Assert.True(Shown("Win_School_Upgrade/school_content/content_bottom/level3/img_status_no"));
        Click(Upgrade);
        Wait(0.6f);
        Assert.Equal("未达到升级条件", Text(Tip));
        Assert.Equal(1, DataManager.Data.schoolLevel);

        Click("Win_Info/base/top/btn_return");
        Assert.True(Shown("Win_GameMain/Centre"));
        DataManager.Inst.SetSW(10);
        // Reputation is now met, but 4,999 coins is one short of the cost.
        DataManager.Data.JYB = 4999;
        OpenUpgrade();
        Click(Upgrade);
        Wait(0.6f);
        Assert.Equal("金元宝不足", Text(Tip));
        Assert.Equal(1, DataManager.Data.schoolLevel);

        DataManager.Data.JYB = 30000;
        Click(Upgrade);
        Wait(0.6f);
        Assert.Equal("升级成功", Text(Tip));
        Assert.Equal(2, DataManager.Data.schoolLevel);
        // 30,000 less 5,000 leaves 25,000, and the next level costs 10,000.
        Assert.Equal(25000, Coins);
        Assert.Equal("10000", Text(Cost));
    }

    [Fact]
    public void TheClassroomRisesOnTheTeachTabAndGrantsItsReward()
    {
        Campus();
        // A school at level 2 is set directly.
        DataManager.Data.schoolLevel = 2;
        OpenUpgrade();
        Assert.Null(Simulation.Toggle("Win_School_Upgrade/togs/Teach"));
        Assert.True(Shown("Win_School_Upgrade/school_content/top_menu"));
        Assert.Null(Simulation.Toggle("Win_School_Upgrade/school_content/top_menu/entry1"));
        Wait(0.6f);
        Assert.Equal("暂未开放", Text(Tip));
        Assert.Equal("3000", Text(Cost));
        Click(Upgrade);
        Wait(0.6f);
        Assert.Equal("升级成功", Text(Tip));
        Assert.Equal(2, DataManager.Inst.GetCourse(CourseType.Classroom).level);
        // The classroom costs 3,000, so 30,000 drops to 27,000 while reputation stays at 10.
        Assert.Equal(27000, Coins);
        Assert.Equal(10, DataManager.Data.SW);
    }
}
