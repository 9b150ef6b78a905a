/*
 * Plays lessons in the classroom: picking students, starting the lesson, collecting tuition,
 * answering questions and clicking classroom events until the lesson ends. Classroom sets up desks
 * and hired students first. ClickEvents and PlayOut act for a player during the lesson.
 * AnswerQuestion looks the answers up in the question table.
 */
using System.Collections.Generic;
using System.Linq;
using BDFramework.Sql;
using Game.Data.Local;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class LessonTests
{
    const string Timer = "Win_Info/content/SubWin_Course/Bottom/obj_status/obj_status1/txt_timer";
    const string Picked = "Win_Info/content/SubWin_Course/Bottom/btn_play/img_bg/txt_sutdentNum";
    const string PlayButton = "Win_Info/content/SubWin_Course/Bottom/btn_play";

    static Course Lesson => DataManager.Inst.GetCourse(CourseType.Classroom);

    static string Slot(int i) => "Win_StudentsList/scroll/mask/content/template/list/" + i + "/btn";

    /// <summary>
    /// Returns every student the classroom has cloned, at any depth.
    /// </summary>
    static List<Transform> Students() => All(Node("Win_CourseClassroom"), "student(Clone)");

    /// <summary>Clicks what a classroom event puts up for the player (an end button, a speech bubble, an event bubble).</summary>
    static void ClickEvents()
    {
        foreach (Transform student in Students())
        {
            foreach (string part in new[] { "event/btn_endEvent", "event/obj_speak/btn_close", "event/obj_rangeEvent" })
            {
                // Builds the path a click would resolve; only the parts that are shown are
                // clicked.
                string path = PathOf(student, "Win_CourseClassroom") + "/" + part;
                if (Shown(path))
                {
                    Click(path);
                }
            }
        }
    }

    /// <summary>Answers the open question right or wrong; returns the coins it brought.</summary>
    static int AnswerQuestion(bool right)
    {
        string question = Text("Pop_Question/txt_info");
        // Finds the question by its text. The first entry of answer_a is used as the right answer
        // and the second as a wrong one.
        string[] answers = SqliteHelper.DB.GetTableRuntime().FromAll<cfg_question>("*").First(q => q.talk == question).answer_a;
        string pick = right ? answers[0] : answers[1];
        // Searches the up to four shown buttons for the one whose label matches, making no
        // assumption about their order.
        int button = Enumerable.Range(0, 4).First(i => Shown($"Pop_Question/btns/{i}") && Text($"Pop_Question/btns/{i}/txt_info") == pick);
        int coins = Coins;
        Click($"Pop_Question/btns/{button}");
        // The gain is the coin difference across the click; for example, 30000 before and 30045
        // after gives 45.
        return Coins - coins;
    }

    /// <summary>Plays the lesson to its end, answering every question rightly.</summary>
    static void PlayOut()
    {
        // Capped at 300 one-second steps so that a lesson that never ends stops the loop instead
        // of hanging the run.
        for (int i = 0; i < 300 && Lesson.status == 1; i++)
        {
            if (Shown("Pop_Question/btns"))
            {
                AnswerQuestion(true);
            }
            ClickEvents();
            Wait(1);
        }
    }

    [Fact]
    public void PickedStudentsHoldALessonAndLeaveWhenItEnds()
    {
        // With one desk and two students only one can be picked, so two slot clicks still show
        // 1/1.
        Classroom(1, 2);
        Click("Win_Info/content/SubWin_Course/Bottom/obj_status/obj_status0");
        Assert.True(Shown("Win_StudentsList/scroll"));
        // Pressing play with nobody picked keeps the list open and logs a prompt instead of
        // starting.
        Click(PlayButton);
        Assert.True(Shown("Win_StudentsList/scroll"));
        Assert.Contains("[log] >>>>请选择学生", Simulation.Lines);
        Click(Slot(0));
        Click(Slot(1));
        Wait(0.7f);
        Assert.Equal("1/1", Text(Picked));

        Click(PlayButton);
        Assert.False(Shown("Win_StudentsList"));
        Assert.Equal(1, Lesson.status);
        Assert.Equal(1, DataManager.Data.studyNum);
        Student student = DataManager.Inst.GetStudent(Lesson.studentList.Single());
        Assert.Equal(1, student.status);
        Assert.Equal(100, student.tuition);
        // The timer shows minutes and seconds without padding: it starts at 0:59 and ends at 0:0.
        Assert.Equal("0:59", Text(Timer));

        Wait(10);
        string tuition = PathOf(Students()[0], "Win_CourseClassroom") + "/event/obj_startEvent";
        int coins = Coins;
        // The tuition bubble pays 100 once. A second click does not go through, because
        // Simulation.Click returns a message, and it pays nothing.
        Click(tuition);
        Assert.Equal(coins + 100, Coins);
        Assert.NotNull(Simulation.Click(tuition));
        Assert.Equal(coins + 100, Coins);

        PlayOut();
        Assert.Equal(0, Lesson.status);
        Assert.Equal(0, student.status);
        Assert.Equal("0:0", Text(Timer));
        Wait(10);
        // Ten seconds after the end, the status panel shows the start button again.
        Assert.True(Shown("Win_Info/content/SubWin_Course/Bottom/obj_status/obj_status0"));
        Assert.Equal(0, Simulation.Errors);
    }

    [Fact]
    public void ASmallerLessonAfterABiggerOneStillHasItsEvents()
    {
        Classroom(2, 2);
        // With two desks, a two-student lesson runs first and a one-student lesson after it. Each
        // must log the same line within ten seconds of starting.
        foreach (int[] slots in new[] { new[] { 0, 1 }, new[] { 0 } })
        {
            Click("Win_Info/content/SubWin_Course/Bottom/obj_status/obj_status0");
            foreach (int slot in slots)
            {
                Click(Slot(slot));
            }
            // Clearing Lines means the check sees only what this lesson logged.
            Simulation.Lines.Clear();
            Click(PlayButton);
            Wait(10);
            Assert.Contains("[log] 学生全部回到座位", Simulation.Lines);
            PlayOut();
            Wait(10);
        }
    }

    [Fact]
    public void AQuestionAnsweredRightPaysAndAWrongOneDoesNot()
    {
        Classroom(2, 2);
        List<int> gains = new List<int>();
        // Questions come up by chance, so up to 20 lessons are played until two are answered: the
        // first rightly, the second wrongly.
        for (int lesson = 0; lesson < 20 && gains.Count < 2; lesson++)
        {
            Click("Win_Info/content/SubWin_Course/Bottom/obj_status/obj_status0");
            Click(Slot(0));
            Click(Slot(1));
            Click(PlayButton);
            for (int i = 0; i < 300 && Lesson.status == 1 && gains.Count < 2; i++)
            {
                if (Shown("Pop_Question/btns"))
                {
                    gains.Add(AnswerQuestion(gains.Count == 0));
                    // The question popup closes within 3.1 seconds of an answer.
                    Wait(3.1f);
                    Assert.False(Shown("Pop_Question"));
                }
                ClickEvents();
                Wait(1);
            }
            PlayOut();
            Wait(10);
        }
        // A right answer pays between 30 and 59 coins and a wrong one pays nothing; each plays its
        // own sound.
        Assert.InRange(gains[0], 30, 59);
        Assert.Equal(0, gains[1]);
        Assert.Contains("[audio] Music/effects_QuestionCorrect", Simulation.Lines);
        Assert.Contains("[audio] Music/effects_QuestionError", Simulation.Lines);
    }
}
