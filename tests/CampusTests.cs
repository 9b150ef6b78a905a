/*
 * Covers the first start and a return start. Accepting the privacy prompt loads the campus with
 * its starting counters, walkers, guide and music. A later start from the saved PlayerPrefs skips
 * the prompt and loads through the login button.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class CampusTests
{
    [Fact]
    public void AcceptingThePromptOrLoggingInLoadsTheCampus()
    {
        Start();
        Click("Pop_PrivacyAndProtocol/panel/btn_on");
        Assert.Equal("加载：2/18", Text("Win_Loading/txt_info"));
        Wait(2);
        Assert.False(Shown("Win_Loading"));
        Assert.Equal("30000", Text("Win_Info/base/top/infos/JYB/txt_num"));
        Assert.Equal("0", Text("Win_Info/base/top/infos/SW/txt_num"));
        Assert.Equal("0", Text("Win_Info/base/top/infos/student/txt_num"));
        // Adds up the students in every row under Mans; before anyone is hired there are six.
        Assert.Equal(6, Node("Win_GameMain/Centre/Mans").children.Sum(row => row.childCount));
        Assert.Equal("50/50", Text("Win_GameMain/Centre/obj_zsc/img/txt_num"));
        Assert.StartsWith("欢迎校长大人", Text("Pop_NewGuide/panel/describe_box/img_help/txt_help"));
        Assert.Contains("[audio] Music/BGM_Main", Simulation.Lines);
        Assert.Equal(0, Simulation.Errors);

        Simulation.Quit();
        Start(Prefs);
        Assert.False(Shown("Pop_PrivacyAndProtocol"));
        Click("Win_Main/btns/btn_login");
        Wait(2);
        Assert.False(Shown("Win_Main"));
        Assert.True(Shown("Win_GameMain/Centre/obj_zsc/man"));
        Assert.Equal("30000", Text("Win_Info/base/top/infos/JYB/txt_num"));
        Assert.Equal(0, Simulation.Errors);
    }
}
