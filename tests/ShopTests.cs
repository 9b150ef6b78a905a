/*
 * Exercises the classroom layout shop: OpenShop opens the layout window from the classroom, and
 * each test picks an entry and checks the goods detail popup, the coins, reputation, owned goods
 * and classroom map after buying or failing to buy. A successful purchase closes the layout
 * window, so code that buys repeatedly must open it again.
 */
using UnityEngine;
using Xunit;
using static Play;

public class ShopTests
{
    /// <summary>
    /// Path to the first entry that is not yet owned; after each purchase the next unowned item
    /// moves into this place.
    /// </summary>
    const string Unbought = "Win_LayoutRoom/scroll/mask/content/template(Clone)/list/未获得/btn";
    const string Buy = "Pop_GoodsInfo/panel/btn";

    static void OpenShop()
    {
        Campus();
        GoToClassroom();
        Click("Win_Info/content/SubWin_Course/Bottom/obj_otherBtns/btn_layout");
    }

    [Fact]
    public void BuyingADeskPutsItInTheClassroom()
    {
        OpenShop();
        Click(Unbought);
        Assert.Equal("1,000", Text("Pop_GoodsInfo/panel/btn/txt_unlock/txt_num"));
        Assert.Equal("声望 <color=#19a43d>+5</color>", Text("Pop_GoodsInfo/panel/list/0/txt_num"));
        Click(Buy);
        Wait(1);
        // The desk costs 1,000, so 30,000 coins drop to 29,000.
        Assert.Equal(29000, Coins);
        Assert.Equal(5, DataManager.Data.SW);
        Assert.Equal(1, DataManager.Data.classroomMap[0]);
        Assert.Contains(1, DataManager.Data.goods);
        Assert.False(Shown("Pop_GoodsInfo"));
        Assert.False(Shown("Win_LayoutRoom"));
        // The desk fills map cell 17 while cell 16 stays empty.
        Assert.True(Shown("Win_CourseClassroom/map/17/mapImg/image"));
        Assert.False(Shown("Win_CourseClassroom/map/16/mapImg/image"));
        Assert.Contains("[audio] Music/effects_CR_LvUp", Simulation.Lines);
        Assert.Equal(0, Simulation.Errors);
    }

    [Fact]
    public void ALecternShowsTheTuitionItGrants()
    {
        OpenShop();
        DataManager.Inst.SetIsShowGuide(false);
        // Five purchases in a row, reopening the layout each time, bring the lectern to the first
        // unowned place.
        for (int bought = 0; bought < 5; bought++)
        {
            Click(Unbought);
            Click(Buy);
            Wait(1);
            Click("Win_Info/content/SubWin_Course/Bottom/obj_otherBtns/btn_layout");
        }
        Click(Unbought);
        Assert.StartsWith("先生讲课用的桌子", Text("Pop_GoodsInfo/panel/txt_info"));
        Assert.False(Shown("Pop_GoodsInfo/panel/list/0"));
        Assert.Equal("学生的学费 <color=#19a43d>+10</color>", Text("Pop_GoodsInfo/panel/list/1/txt_num"));
        int tuition = DataManager.Inst.GetCourse(CourseType.Classroom).tuition;
        Click(Buy);
        Assert.Equal(tuition + 10, DataManager.Inst.GetCourse(CourseType.Classroom).tuition);
    }

    [Fact]
    public void WithoutTheCoinsNothingIsBought()
    {
        OpenShop();
        // With 500 coins against a 1,000 cost the buy fails, a tip appears after the wait, and no
        // state changes.
        DataManager.Data.JYB = 500;
        Click(Unbought);
        Click(Buy);
        Wait(0.6f);
        Assert.Equal("金元宝不足", Text("Pop_Tips/tips/txt_info"));
        Assert.Equal(500, Coins);
        Assert.Empty(DataManager.Data.goods);
        Assert.Equal(0, DataManager.Data.classroomMap[0]);
        Assert.True(Shown("Win_LayoutRoom"));
    }

    [Fact]
    public void ALockedEntryShowsItsNeedInRedAndNoBuyButton()
    {
        OpenShop();
        DataManager.Inst.SetIsShowGuide(false);
        Click("Win_LayoutRoom/scroll/mask/content/template(Clone)/list/未解锁/btn");
        Assert.True(Shown("Pop_GoodsInfo/panel"));
        Assert.False(Shown(Buy));
        // The requirement line carries this colour code.
        Assert.Contains("ec5d45", Text("Pop_GoodsInfo/panel/list/2/txt_num"));
    }
}
