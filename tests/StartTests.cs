/*
 * Checks the privacy prompt on a first start: declining requests quit and writes no privacy key,
 * so the next start asks again, while a stored value of 1 skips the prompt and leaves the exit
 * button working.
 */
using System.IO;
using UnityEngine;
using Xunit;
using static Play;

public class StartTests
{
    [Fact]
    public void FirstStartShowsThePrivacyPromptUntilAccepted()
    {
        Start();
        Assert.True(Shown("Win_Main/btns/btn_login"));
        Assert.True(Shown("Pop_PrivacyAndProtocol/panel/btn_on"));

        Click("Pop_PrivacyAndProtocol/panel/btn_off");
        Assert.True(Simulation.QuitRequested);
        Assert.DoesNotContain("PrivacyAndProtocol", File.ReadAllText(Prefs));

        Start(Prefs);
        Assert.True(Shown("Pop_PrivacyAndProtocol/panel/btn_on"));
        PlayerPrefs.SetInt("PrivacyAndProtocol", 1);

        Start(Prefs);
        Assert.True(Shown("Win_Main/btns/btn_exit"));
        Assert.False(Shown("Pop_PrivacyAndProtocol/panel"));
        Click("Win_Main/btns/btn_exit");
        Assert.True(Simulation.QuitRequested);
        Assert.Equal(0, Simulation.Errors);
    }
}
