/*
 * Drives the network lobby scene: the match list with slot counts, joining a match so that the
 * local online player spawns with its behaviour enabled, that player turning and firing on a
 * click, and the Escape key toggling the top panel once inside a match.
 */
using System.Linq;
using Prototype.NetworkLobby;
using UnityEngine;
using UnityEngine.Networking.Match;
using Xunit;

public class LobbyTests : Play
{
    [Fact]
    public void JoiningAMatchSpawnsTheLocalPlayerWithItsOnlineBehaviourOn()
    {
        Lobby();
        string screen = Screen();
        // The screen dump lists each match as server name, slot count and join button, in that
        // order.
        Assert.Contains("text Server Info: Arena One\ntext Slot Info: 1/4\nbutton Join Arena One", screen);
        Assert.Contains("text Server Info: Deep Space\ntext Slot Info: 3/4\nbutton Join Deep Space", screen);

        Do("press Join Deep Space", "wait 0.1");
        var online = Object.FindObjectOfType<PlayerBehaviourOnline>();
        Assert.True(online.enabled);
        // Joining Deep Space, listed at 3/4, raises the second match's size to 4, and the log
        // calls it match 2.
        Assert.Equal(4, Object.FindObjectOfType<NetworkMatch>().matches[1].currentSize);
        Assert.Contains("Joined match 2", Printed());
    }

    [Fact]
    public void TheOnlinePlayerTurnsToAClickAndFiresWithRecoil()
    {
        Lobby();
        // Click (400, 500) lies toward +z of the player, so the ship faces +z, recoils toward -z
        // and its bullet travels +z.
        Do("press Join Arena One", "wait 0.1", "click 400 500", "wait 0.05");
        var online = Object.FindObjectOfType<PlayerBehaviourOnline>();
        Assert.True(online.transform.forward.z > 0.99f);
        Assert.True(online.GetComponent<Rigidbody>().velocity.z < 0);
        Assert.True(Object.FindObjectOfType<SingleBulletBehaviour>().GetComponent<Rigidbody>().velocity.z > 0);
    }

    [Fact]
    public void EscapeTogglesTheTopPanelOnlyInGame()
    {
        Lobby();
        // In the lobby Escape leaves the Title alone. After joining, it swaps the Title for the
        // Top Panel, and a second press brings the Title back.
        Do("key Escape");
        Assert.NotNull(Find("Title"));
        Do("press Join Arena One", "key Escape");
        Assert.Null(Find("Title"));
        Assert.NotNull(Find("Top Panel"));
        Do("key Escape");
        Assert.NotNull(Find("Title"));
    }
}
