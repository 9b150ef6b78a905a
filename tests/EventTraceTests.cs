/*
 * Checks the game's event posts against Collector. The first start posts a new-user login carrying
 * the saved ID. A post to a port with no listener is logged as an error, and play goes on.
 */
using System.Threading;
using UnityEngine;
using Xunit;
using static Play;

public class EventTraceTests
{
    [Fact]
    public void AFirstStartLogsInAsANewUserAndLaterEventsFollow()
    {
        Campus();
        string login = Collector.Await("\"type\":\"login\"");
        Assert.Contains("\"is_new\":1", login);
        Assert.Contains("\"msg\":\"NewUser\"", login);
        Assert.Contains("\"uid\":\"" + DataManager.Data.ID + "\"", login);
        Click("Win_Info/content/SubWin_GameMain/Bottom/btn/btn_map");
        Assert.NotNull(Collector.Await("\"type\":\"openMap\""));
    }

    [Fact]
    public void AFailedPostIsLoggedAndTheGameGoesOn()
    {
        Campus("http://127.0.0.1:9/bury");
        // Alternates 0.1 simulated seconds with 10 real milliseconds, for at most 200 rounds,
        // until the error line appears.
        for (int i = 0; i < 200 && !Simulation.Lines.Exists(l => l.StartsWith("[error] 连接失败")); i++)
        {
            Wait(0.1f);
            Thread.Sleep(10);
        }
        Assert.Contains(Simulation.Lines, l => l.StartsWith("[error] 连接失败"));
        Click("Win_Info/content/SubWin_GameMain/Bottom/btn/btn_map");
        Assert.True(Shown("Win_Map/Center/xuetang"));
    }
}
