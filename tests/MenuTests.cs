/*
 * Checks the main menu and the garage through the screen dump, the printed log and the saved
 * preferences file: the zero-padded high score, menu music, the new-ship badge, unlocking and
 * choosing ships, mute, click sounds, clearing data and quitting. Each test seeds the preferences
 * through Game's Key=value strings. Restart starts the program again on the same file, so the
 * tests can check what persisted.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class MenuTests : Play
{
    [Fact]
    public void MenuShowsPaddedHighScoreAndPlaysEntryThenLoopMusic()
    {
        // The entry music plays at once and the loop about 2.5 seconds later; a high score of 7
        // shows as 007.
        Game("HighScore=7");
        Assert.Contains("audio: Music plays Menu Entry", Printed());
        Do("wait 0.5");
        string screen = Screen();
        Assert.Contains("text High Score: 007", screen);
        Assert.DoesNotContain("New Ship", screen);
        Do("wait 2");
        Assert.Contains("audio: Music plays Menu Loop (loop)", Printed());
    }

    [Fact]
    public void BadgeShowsForAShipCrossedSinceTheLastGarageVisit()
    {
        // The Striker unlocks at 10, which lies between the last high score of 5 and the current
        // 12, so it counts as crossed and the badge shows.
        Game("HighScore=12", "LastHighScore=5");
        Do("wait 0.5");
        Assert.Contains("text New Ship: NEW!", Screen());
    }

    [Fact]
    public void GarageUnlocksByHighScoreAndKeepsTheChoice()
    {
        Game("HighScore=12", "LastHighScore=5");
        Do("wait 1", "press Garage", "wait 1");
        string screen = Screen();
        // At 12 the Striker is unlocked and marked NEW!, the Titan stays locked, and the preview
        // shows the default Scout.
        Assert.Contains("button Striker\n", screen);
        Assert.Contains("text New Striker: NEW!", screen);
        Assert.Contains("button Titan locked", screen);
        Assert.Contains("object Scout Preview(Clone)", screen);

        // Pressing a locked button only writes a log line; pressing Striker replaces the preview,
        // leaving a single Preview Ship.
        Do("press Titan");
        Assert.Contains("Button Titan is locked", Printed());
        Do("press Striker", "wait 0.5");
        screen = Screen();
        Assert.Single(GameObject.FindGameObjectsWithTag("Preview Ship"));
        Assert.Contains("object Striker Preview(Clone)", screen);

        // Leaving the garage removes the preview, clears the badge and saves the choice as
        // SelectedShipScore=10, the Striker's unlock score; after a restart, Play spawns the
        // Striker.
        Do("press Back", "wait 1");
        screen = Screen();
        Assert.Empty(GameObject.FindGameObjectsWithTag("Preview Ship"));
        Assert.DoesNotContain("New Ship", screen);
        Assert.Contains("SelectedShipScore=10", Saved);

        Restart();
        Do("wait 1", "press Play", "wait 0.5");
        Assert.NotNull(Find("Striker(Clone)"));
    }

    [Fact]
    public void MuteFlipsIconsAndSnapshotAndSurvivesARestart()
    {
        Game();
        Do("wait 1");
        // Empties the log so the next read holds only what Mute causes.
        Printed();
        Do("press Mute");
        Assert.Contains("audio: snapshot Muted", Printed());
        Assert.Contains("object Mute Icon Back at 0.0 0.0 heading 0 showing Sound Off", Screen());

        // The Muted snapshot is applied again on restart, and unmuting saves IsMuted=0.
        Restart();
        Assert.Contains("audio: snapshot Muted", Printed());
        Do("wait 1");
        Assert.Contains("showing Sound Off", Screen());
        Do("press Mute");
        Assert.Contains("audio: snapshot Unmuted", Printed());
        Assert.Contains("IsMuted=0", Saved);
    }

    [Fact]
    public void EachMenuClickPlaysOneShot()
    {
        Game();
        Do("wait 1", "press Mute", "press Mute");
        // Two presses must produce exactly two click lines, one for each press.
        Assert.Equal(2, Printed().Split('\n').Count(l => l.Contains("audio: Mute plays one shot Click")));
    }

    [Fact]
    public void ClearDataResetsSavesAndQuitSavesTheHighScore()
    {
        Game("HighScore=30", "LastHighScore=30", "IsMuted=1", "SelectedShipScore=25");
        // Clear Data empties the preferences file and resets the high score, mute and ship in
        // memory; a score of 4 earned afterwards is written out when Quit is pressed.
        Do("wait 1", "press Clear Data");
        Assert.Equal(0, GameManager.Instance.HighScore);
        Assert.False(GameManager.Instance.IsMuted);
        Assert.Null(GameManager.Instance.ShipData);
        Assert.Equal("", Saved.Trim());

        GameManager.Instance.ChangeScore(4);
        Do("press Quit");
        Assert.True(Host.QuitRequested);
        Assert.Contains("HighScore=4", Saved);
    }

    [Fact]
    public void HelpersLogTextChangesClicksAndSpinThePreview()
    {
        Game("HighScore=3");
        Do("wait 1");
        // This "Error" line is the helper logging the high-score text changing from 000 to 003,
        // not a failure.
        Assert.Contains("Error: High Score text changed from 000 to 003", Printed());
        Do("press Garage", "wait 1");
        Transform preview = Find("Scout Preview(Clone)").transform;
        Quaternion before = preview.rotation;
        Do("wait 0.1");
        // A different w after 0.1 seconds shows that the garage preview is rotating.
        Assert.NotEqual(before.w, preview.rotation.w);
        Do("press Back", "wait 1", "press Play");
        Assert.Contains("CLICKED!", Printed());
    }
}
