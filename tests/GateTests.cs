/*
 * Covers the campus gate: hiring a walking student, trying to hire without enough coins, the
 * teacher's flyer, and the coin counter and tips. Each test starts from Campus, so coins begin at
 * 30000 and leaflets at 50/50.
 */
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;
using static Play;

public class GateTests
{
    const string Leaflets = "Win_GameMain/Centre/obj_zsc/img/txt_num";
    const string Teacher = "Win_GameMain/Centre/obj_zsc/man";
    const string CoinsShown = "Win_Info/base/top/infos/JYB/txt_num";

    [Fact]
    public void HiringAWalkerPaysItsPriceAndANewOneComesLater()
    {
        Campus();
        Click(WalkerButton());
        // The price text has thousands separators, such as "10,000", and they are removed before
        // parsing.
        int price = int.Parse(Text("Pop_StudentInfo/panel/btn/img_bg/txt_num").Replace(",", ""));
        Assert.Contains(price, new[] { 2000, 5000, 10000 });
        Click("Pop_StudentInfo/panel/btn");
        Wait(1);
        Assert.Equal(30000 - price, Coins);
        Assert.Single(DataManager.Data.studentList);
        Student hired = DataManager.Inst.GetAllStudent()[0];
        Assert.Equal(hired.talent.Count, hired.talent.Distinct().Count());
        // The hired student's talents are distinct. The lowest hexPro value among them is at least
        // the highest hexPro value of the six indices that are not talents.
        Assert.True(hired.talent.Min(t => hired.hexPro[t]) >= Enumerable.Range(0, 6).Except(hired.talent).Max(i => hired.hexPro[i]));
        Assert.Equal("1", Text("Win_Info/base/top/infos/student/txt_num"));
        Assert.False(Shown("Pop_StudentInfo/panel"));
        Assert.True(Shown("Pop_GetStudent/Plane/img_man"));
        // The hired walker fades out but stays in its row, so five walkers remain. A sixth appears
        // only after 1201 more seconds.
        Assert.Equal(5, Walkers().Count);
        Wait(1201);
        Assert.Equal(6, Walkers().Count);
        Assert.NotEqual("", Text("Win_GameMain/Centre/obj_speak/Text"));
        Assert.Equal(0, Simulation.Errors);
    }

    [Fact]
    public void HiringWithoutTheCoinsHiresNobody()
    {
        Campus();
        DataManager.Data.JYB = 1000;
        Click(WalkerButton());
        Click("Pop_StudentInfo/panel/btn");
        Wait(0.6f);
        Assert.True(Shown("Pop_Tips/tips"));
        Assert.Equal("元宝不足", Text("Pop_Tips/tips/txt_info"));
        Assert.Empty(DataManager.Data.studentList);
        Assert.Equal(1000, Coins);
        Assert.Equal(6, Walkers().Count);
    }

    [Fact]
    public void ThreeClicksOnTheTeacherSendAFlyerThatPaysWhenItLands()
    {
        Campus();
        DataManager.Inst.SetIsShowGuide(false);
        // Only the third click sends a flyer: two clicks leave 50/50, and the third spends one
        // leaflet. Fourteen seconds later it has paid 10 or 100 coins, and after six more the
        // count is back at 50/50.
        Click(Teacher);
        Click(Teacher);
        Assert.Equal("50/50", Text(Leaflets));
        Click(Teacher);
        Assert.Equal("49/50", Text(Leaflets));
        Wait(14);
        Assert.Contains(Coins, new[] { 30010, 30100 });
        Wait(6);
        Assert.Equal("50/50", Text(Leaflets));

        // With five real seconds between the first click and the other two, the three clicks do
        // not add up, and no leaflet is spent.
        Click(Teacher);
        Thread.Sleep(5100);
        Click(Teacher);
        Click(Teacher);
        Assert.Equal("50/50", Text(Leaflets));
    }

    [Fact]
    public void WithNoLeafletsLeftNoFlyerIsSent()
    {
        Campus();
        DataManager.Inst.SetIsShowGuide(false);
        // Spending 50 leaflets leaves none, so three clicks send nothing and pay nothing.
        DataManager.Inst.SetLeafletTimes(-50);
        Assert.Equal("0/50", Text(Leaflets));
        Click(Teacher);
        Click(Teacher);
        Click(Teacher);
        Wait(14);
        Assert.Equal(30000, Coins);
        Assert.Equal("0/50", Text(Leaflets));
    }

    [Fact]
    public void TheStatusBarCountsToNewCoinsAndShowsNotOpenTips()
    {
        Campus();
        // SetJYB adds 1000 to the coins. After 0.2 seconds the shown number is between 30001 and
        // 30999, and within 0.6 seconds it reaches 31000.
        DataManager.Inst.SetJYB(1000);
        Wait(0.2f);
        Assert.InRange(int.Parse(Text(CoinsShown)), 30001, 30999);
        Wait(0.4f);
        Assert.Equal("31000", Text(CoinsShown));

        Click("Win_Info/content/SubWin_GameMain/Bottom/btns/btn_2");
        Wait(0.6f);
        Assert.True(Shown("Pop_Tips/tips"));
        Assert.Equal("暂未开放", Text("Pop_Tips/tips/txt_info"));
        // The tips close on their own within three seconds.
        Wait(3);
        Assert.False(Shown("Pop_Tips/tips"));
    }
}
