/*
 * Checks that game state survives leaving and restarting: each test builds a campus, leaves
 * through Simulation.Pause or Simulation.Quit, then starts again from the Prefs file through
 * Login. EditSave rewrites the stored data in between, so it runs after the quit and before Login
 * reads the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using LitJson;
using UnityEngine;
using Xunit;
using static Play;

public class SaveTests
{
    /// <summary>Changes the saved game in the PlayerPrefs file, as time away from the game would.</summary>
    static void EditSave(Action<GameData> change)
    {
        // The prefs file is a JSON object of strings, and its GAME_DATA value is itself GameData
        // JSON written by LitJson, so it is decoded, changed and encoded again.
        Dictionary<string, string> prefs = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Prefs));
        GameData data = JsonMapper.ToObject<GameData>(prefs["GAME_DATA"]);
        change(data);
        prefs["GAME_DATA"] = JsonMapper.ToJson(data);
        File.WriteAllText(Prefs, JsonSerializer.Serialize(prefs));
    }

    static void Login()
    {
        // Start(Prefs) starts from the saved file rather than a fresh one.
        Start(Prefs);
        Click("Win_Main/btns/btn_login");
        Wait(2);
    }

    [Fact]
    public void PausingSavesAndTheNextStartBringsTheGameBack()
    {
        Campus();
        Hire(1);
        Student hired = DataManager.Inst.GetAllStudent()[0];
        int coins = Coins;
        Simulation.Pause();

        Login();
        Assert.Equal(coins, Coins);
        Assert.Equal(hired.name, DataManager.Inst.GetStudent(hired.id).name);
        Assert.Equal("1", Text("Win_Info/base/top/infos/student/txt_num"));
        Assert.Equal(coins.ToString(), Text("Win_Info/base/top/infos/JYB/txt_num"));
        // The first start and the one inside Login make two openings.
        Assert.Equal(2, DataManager.Data.openGameNum);
    }

    [Fact]
    public void WalkersArriveForTheTimeAwayUpToSix()
    {
        Campus();
        Simulation.Quit();
        EditSave(data =>
        {
            data.desktopManTimerNum = 3;
            data.offlineTime = DateTime.Now.AddSeconds(-2500);
        });
        Login();
        // Three saved walkers plus those earned by 2500 seconds away make five; another 1101
        // seconds adds one more, reaching six.
        Assert.Equal(5, Walkers().Count);
        Wait(1101);
        Assert.Equal(6, Walkers().Count);
    }

    [Fact]
    public void ALessonRunningAtQuitGoesOnWithTheTimeLeft()
    {
        Classroom(1, 1);
        Click("Win_Info/content/SubWin_Course/Bottom/obj_status/obj_status0");
        Click("Win_StudentsList/scroll/mask/content/template/list/0/btn");
        Click("Win_Info/content/SubWin_Course/Bottom/btn_play");
        // Backdating the start by ten seconds makes the restored timer read a little under a full
        // lesson.
        DataManager.Inst.GetCourse(CourseType.Classroom).dateTime = DateTime.Now.AddSeconds(-10);
        Simulation.Quit();

        Login();
        GoToClassroom();
        Assert.Equal(1, DataManager.Inst.GetCourse(CourseType.Classroom).status);
        Assert.True(Shown("Win_CourseClassroom/mapLayout/seat0/obj_parent/student(Clone)/img_man"));
        string[] left = Text("Win_Info/content/SubWin_Course/Bottom/obj_status/obj_status1/txt_timer").Split(':');
        // The minutes:seconds timer is turned into seconds, so "0:47" gives 47.
        Assert.InRange(int.Parse(left[0]) * 60 + int.Parse(left[1]), 44, 50);
    }

    [Fact]
    public void AClickPlaysTheClickSound()
    {
        Campus();
        Simulation.Lines.Clear();
        Click("Win_Info/content/SubWin_GameMain/Bottom/btn/btn_map");
        Assert.Equal("[audio] Music/effects_BtnClick", Simulation.Lines.Find(l => l.StartsWith("[audio]")));
    }

    [Fact]
    public void TheHotUpdateCheckHandsOnItsJsonAndItsPair()
    {
        string json = null;
        int first = 0, second = 0;
        // The callbacks only record what they get, so the asserts see exactly what TestAction
        // hands on.
        HotfixCheck.TestAction("", "", (a, b) => { first = a; second = b; }, s => json = s);
        Assert.Equal("{\"i\":2222}", json);
        Assert.Equal((1, 2), (first, second));
    }
}
