/*
 * Checks moving between the campus, the map and the rooms. The first test goes to the classroom
 * and back through the return and campus buttons, and reaches the map from the campus gate too.
 * The theory opens the nursery and the garden from their buildings and clicks a full-size bubble.
 * It checks that only the nursery plays the crying sound and that the sound stops once the room is
 * left.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class MapTests
{
    const string MapButton = "Win_Info/content/SubWin_GameMain/Bottom/btn/btn_map";
    const string CampusButton = "Win_Info/content/SubWin_GameMain/Bottom/btn/btn_zhaoShe";

    [Fact]
    public void TheMapLeadsToTheClassroomAndBackToTheCampus()
    {
        Campus();
        Click(MapButton);
        Assert.True(Shown("Win_Map/Center/xuetang"));
        Assert.False(Shown("Win_GameMain"));
        Assert.False(Shown(MapButton));
        Click("Win_Map/Center/xuetang");
        Assert.True(Shown("Win_CourseClassroom/mapLayout"));
        Assert.False(Shown("Win_Map"));
        // Return from the classroom leads to the map, and the button under Top leads from there to
        // the campus.
        Click("Win_Info/base/top/btn_return");
        Click("Win_Map/Top/nandexueyuan/btn");
        Assert.True(Shown("Win_GameMain/Centre"));
        Assert.False(Shown("Win_Map"));

        // The gate's map button reaches the map after a one-second wait.
        Click("Win_GameMain/Centre/Men/btn_map");
        Wait(1);
        Assert.True(Shown("Win_Map/Center/xuetang"));
        Click(CampusButton);
        Assert.True(Shown("Win_GameMain/Centre"));
        Assert.False(Shown("Win_Map"));
    }

    [Theory]
    [InlineData("Center/yuyingshi", "Win_CourseNursery")]
    [InlineData("Top/caiyuan", "Win_StudyGarden")]
    public void ARoomOpensFromItsBuildingShowsBubblesAndLeadsBackToTheMap(string building, string room)
    {
        Campus();
        Click(MapButton);
        Click("Win_Map/" + building);
        Assert.True(Shown(room + "/content"));
        Wait(4);
        // Searches the six places for a thought or speech bubble that is shown at full scale
        // (localScale.x of 1); a clicked bubble shrinks below 1.
        string bubble = Enumerable.Range(0, 6).SelectMany(i => new[] { $"{room}/content/{i}/obj_think", $"{room}/content/{i}/obj_speak" })
            .First(b => Shown(b) && Node(b).localScale.x == 1);
        Click(bubble);
        Assert.True(Node(bubble).localScale.x < 1);
        Wait(2);
        int cries = Simulation.Lines.Count(l => l == "[audio] Music/effects_BabyCryBig");
        // The crying sound must have played in the nursery and must not have played in the garden.
        Assert.Equal(room == "Win_CourseNursery", cries > 0);

        Click("Win_Info/base/top/btn_return");
        Assert.False(Shown(room));
        Assert.True(Shown("Win_Map/Center/xuetang"));
        // Five more seconds after leaving add no crying sound, so the room's sounds stopped when
        // it closed.
        Wait(5);
        Assert.Equal(cries, Simulation.Lines.Count(l => l == "[audio] Music/effects_BabyCryBig"));
        Assert.Equal(0, Simulation.Errors);
    }
}
