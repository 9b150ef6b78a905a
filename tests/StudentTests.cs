/*
 * Exercises the student list and detail pages with three hired students and the guide turned off.
 * Row reads the names in the first three rows, matching the three hires, so tests can compare the
 * list's order before and after sorting or paging.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class StudentTests
{
    const string List = "Win_StudentsList/scroll/mask/content/template/list/";
    const string Name = "Win_StudentInfo/top/img_name/txt_name";
    const string Culture = "Win_StudentInfo/bottom/scroll/mask/content/template(Clone)/";

    static void StudentList()
    {
        Campus();
        DataManager.Inst.SetIsShowGuide(false);
        Hire(3);
        Click("Win_Info/content/SubWin_GameMain/Bottom/btns/btn_1");
    }

    static List<string> Row() => Enumerable.Range(0, 3).Select(i => Text(List + i + "/txt_name")).ToList();

    [Fact]
    public void ASortToggleOrdersTheRows()
    {
        StudentList();
        Assert.False(Shown("Win_GameMain"));
        Click("Win_StudentsList/togs/tog_sort");
        for (int sort = 1; sort <= 5; sort++)
        {
            Click("Win_StudentsList/sort/content/" + sort);
            // Sort option k orders ascending by hexPro[k - 1], so option 3 sorts on hexPro[2].
            Assert.Equal(DataManager.Inst.GetAllStudent().OrderBy(s => s.hexPro[sort - 1]).Select(s => s.name), Row());
        }
        Click("Win_Info/base/top/btn_return");
        Assert.True(Shown("Win_GameMain/Centre"));
    }

    [Fact]
    public void StudentDetailsPageThroughTheListAndStopAtItsEnds()
    {
        StudentList();
        List<string> names = Row();
        Click(List + "0/btn");
        Assert.Equal(names[0], Text(Name));
        // Paging left from the first student stays on it.
        Click("Win_StudentInfo/top/btn_left");
        Assert.Equal(names[0], Text(Name));
        Click("Win_StudentInfo/top/btn_right");
        // From the first of three students, the third click to the right still stops on the last
        // one.
        Click("Win_StudentInfo/top/btn_right");
        Click("Win_StudentInfo/top/btn_right");
        // The wait lets the page scroll finish before its position is read.
        Wait(0.5f);
        Assert.Equal(names[2], Text(Name));
        Assert.Equal(-1200, Node("Win_StudentInfo/top/scrollMan/mask/content").localPosition.x, 1);

        Click("Win_StudentInfo/top/btn_info");
        Assert.Equal(names[2], Text("Pop_StudentInfo/panel/txt_name"));
        Assert.False(Shown("Pop_StudentInfo/panel/btn"));
        Click("Pop_StudentInfo/panel/btn_close");
        Click("Win_Info/base/top/btn_return");
        // Returning from the details leaves the list in its earlier order.
        Assert.Equal(names, Row());
    }

    [Fact]
    public void AFullCultureBarRaisesTheTalentAndAnEmptyOneSaysSo()
    {
        StudentList();
        Click(List + "0/btn");
        Assert.Equal("0/20", Text(Culture + "txt_exp"));
        // With 0 of 20 experience the bar is off and clicking it only shows a tip.
        Click(Culture + "btn/obj_off");
        Wait(0.6f);
        Assert.Equal("经验不足", Text("Pop_Tips/tips/txt_info"));

        Student student = DataManager.Inst.GetAllStudent().First(s => s.name == Text(Name));
        // Experience is set straight on the data, so paging away and back makes the page read the
        // student again.
        student.exp[0] = 20;
        Click("Win_StudentInfo/top/btn_right");
        Click("Win_StudentInfo/top/btn_left");
        Assert.Equal("20/20", Text(Culture + "txt_exp"));
        Click(Culture + "btn/obj_on");
        Assert.Equal(2, student.level[0]);
        Assert.Equal("Lv.2", Text(Culture + "txt_level"));
        // Levelling up empties the bar, and the next level needs 30.
        Assert.Equal("0/30", Text(Culture + "txt_exp"));
        Assert.True(Shown(Culture + "btn/obj_off"));
    }
}
