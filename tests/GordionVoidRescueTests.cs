/*
 * Drives the GordionVoidRescue plug-in through the stubbed engine and checks which KillPlayer
 * calls should end in survival and where the player then stands. The static constructor runs Awake
 * once, and each test builds its players with Player, which first rewrites the static scene, level
 * and network state, then kills them through Survives.
 */
using System.Reflection;
using GameNetcodeStuff;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// One class: the engine's state is static.
public class GordionVoidRescueTests
{
    /// <summary>
    /// Gives every player built its own actualClientId.
    /// </summary>
    private static ulong nextId;

    static GordionVoidRescueTests()
    {
        // Loaded once, as BepInEx does: a second PatchAll would stack every patch.
        typeof(GordionVoidRescue).GetMethod("Awake", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new GordionVoidRescue(), null);
    }

    // A new controlled, living player owned by this side, in the given scene and level.
    private static PlayerControllerB Player(float y, string scene = "CompanyBuilding", string planet = "71 Gordion", bool server = true)
    {
        SceneManager.LoadScene(scene);
        StartOfRound.Instance = new StartOfRound { currentLevel = planet == null ? null : new SelectableLevel { PlanetName = planet } };
        NetworkManager.Singleton = new NetworkManager { IsServer = server };
        var p = new PlayerControllerB { isPlayerControlled = true, IsOwner = true, isInsideFactory = true, actualClientId = nextId++ };
        // Sharing the player's Transform makes a Move on the controller move the player itself.
        p.thisController = new CharacterController { transform = p.transform };
        p.transform.position = new Vector3(0f, y, 0f);
        return p;
    }

    private static bool Survives(PlayerControllerB p)
    {
        p.KillPlayer();
        return !p.isPlayerDead;
    }

    [Fact]
    public void KillBelowThresholdOnCompanyMoonMovesPlayerToShip()
    {
        var p = Player(-30f);
        Assert.True(Survives(p));
        Assert.False(p.isInsideFactory);
        Assert.Equal(new Vector3(-8f, -0.2f, -14f), p.transform.position);
    }

    [Fact]
    public void OtherKillsDieAsUsual()
    {
        // A kill at -17 should die even here, so the threshold lies between -17 and -30; each
        // later case breaks one condition: being the server, the scene and planet, or player
        // control.
        Assert.False(Survives(Player(-17f)));
        Assert.False(Survives(Player(-30f, server: false)));
        Assert.False(Survives(Player(-30f, "Level1Experimentation", "41 Experimentation")));
        var loose = Player(-30f);
        loose.isPlayerControlled = false;
        Assert.False(Survives(loose));
    }

    [Fact]
    public void GordionPlanetOrNoLevelCountsAsCompanyMoon()
    {
        Assert.True(Survives(Player(-30f, "SampleSceneRelay", "71 Gordion")));
        Assert.True(Survives(Player(-30f, "Level1Experimentation", null)));
    }

    [Fact]
    public void CooldownLetsASecondKillOfTheSamePlayerDie()
    {
        var p = Player(-30f);
        // Trace: p is rescued at 100, and another player is still rescued at 101.9. p killed again
        // at 101.9, 1.9 s later, dies, but at 102, 2 s later, it is rescued. So the cooldown is
        // per player and ends between 1.9 and 2 s.
        Time.time = 100f;
        Assert.True(Survives(p));
        Time.time = 101.9f;
        Assert.True(Survives(Player(-30f)));
        // The rescue moved p, so it is put back below the threshold.
        p.transform.position = new Vector3(0f, -30f, 0f);
        Assert.False(Survives(p));
        p.isPlayerDead = false;
        Time.time = 102f;
        Assert.True(Survives(p));
    }

    [Fact]
    public void TeleportOfAPlayerNotOwnedHereIsNotNudged()
    {
        var p = Player(0f);
        p.IsOwner = false;
        p.TeleportPlayer(new Vector3(1f, 2f, 3f), false, 0f, false, true);
        Assert.Equal(new Vector3(1f, 2f, 3f), p.transform.position);
    }
}
