/*
 * Plays the example's level to check health and death, checkpoints and respawning, the parachute,
 * tagged zones, the win zone and the weapon pickup. Positions are set directly and frames stepped.
 * Cross moves the player through a checkpoint in two frames so that leaving it can take effect.
 * GameManager.partOfTheGame is static, which is why every test starts with it reset to zero.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The player's health, checkpoints, parachute, zones and pickup, played through the example's level.</summary>
public class PlayerTests : EngineTest
{
    [Fact]
    public void DamageShowsHealthAndBloodForHalfASecondAndZeroHealthKills()
    {
        var player = Level.Load().player;
        player.TakeDamage(30);
        // The slider and text need a frame to show 70; the blood overlay must still be up at 0.4 s
        // and gone by 0.6 s.
        Host.Step();
        Assert.Equal(70, player.healthSlider.value);
        Assert.Equal("70", player.healthText.text);
        Run(0.4f);
        Assert.True(player.bloodUI.activeSelf);
        Run(0.2f);
        Assert.False(player.bloodUI.activeSelf);
        // The other 70 takes health to zero; the death panel, the 0.1 time scale and the free
        // cursor must follow at once, with no frame.
        player.TakeDamage(70);
        Assert.True(player.deadPanel.activeSelf);
        Assert.Equal(0.1f, Time.timeScale);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Cursor.visible);
    }

    [Fact]
    public void ContinueAfterKRespawnsAtTheFurthestCheckPointWithTheParachute()
    {
        var level = Level.Load();
        var player = level.player;
        level.gameManager.specelDethEvent1 = 1;
        // Crossing the checkpoint at z 10 comes before the death, so Continue must respawn the
        // player at checkpoint 1's spawn point.
        Cross(player, 10);
        Press(KeyCode.K);
        Assert.True(player.deadPanel.activeSelf);
        // Continue must restore full health, full speed and the locked cursor, and give back the
        // parachute.
        Click("Continue");
        Assert.Equal(100, player.heatlh);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.Equal(level.checkPoints[1].spawnPoint.position, player.transform.position);
        Assert.True(player.haveParachute);
    }

    [Fact]
    public void LeavingACheckPointFiresItAndRaisesProgressButNeverLowersIt()
    {
        var level = Level.Load();
        Host.Hold(KeyCode.W);
        // Two seconds of W carry the player past checkpoint 1, firing its animator's do flag and
        // raising progress to 1.
        Run(2);
        Assert.True(level.checkPoints[1].GetComponent<Animator>().GetBool("do"));
        Assert.Equal(1, GameManager.partOfTheGame);
        Host.Hold();
        // Crossing the checkpoint at z 0 afterwards must leave progress at 1.
        Cross(level.player, 0);
        Assert.Equal(1, GameManager.partOfTheGame);
    }

    [Fact]
    public void RestartReloadsTheLevelAtFullSpeed()
    {
        var old = Level.Load().player;
        // Restart must set full speed right away; the old player is gone and a new level is
        // current only after the next frame.
        Press(KeyCode.K);
        Click("Restart");
        Assert.Equal(1f, Time.timeScale);
        Host.Step();
        Assert.True(old == null);
        Assert.True(Level.Current.player != null);
        Assert.Equal("Level", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void FOpensTheParachuteOnceAndLandingClosesIt()
    {
        var player = Level.Load().player;
        // Five units up gives the chute room to open in the air.
        player.transform.position = new Vector3(0, 5, 0);
        player.haveParachute = true;
        Press(KeyCode.F);
        Assert.Equal(player.parachute_gravity, player.gravity);
        Assert.True(player.parachuteObj.activeSelf);
        Assert.True(player.parachuteObj.GetComponent<Animator>().GetBool("Open"));
        Assert.False(player.haveParachute);
        // F swaps in parachute_gravity and uses up haveParachute; within two seconds landing must
        // restore player_gravity and hide the chute.
        Run(2);
        Assert.Equal(player.player_gravity, player.gravity);
        Assert.False(player.parachuteObj.activeSelf);
    }

    [Fact]
    public void ForwardAddPushesUpForceLiftsAndKillKills()
    {
        var player = Level.Load().player;
        // After the 90° yaw the belt's forward is +x; the player set down on it must end between x
        // 20 and 21 a second later.
        Level.Box("Belt", new Vector3(20, 0, 0), new Vector3(10, 1, 4), tag: "forwardAdd").transform.rotation = Quaternion.Euler(0, 90, 0);
        player.transform.position = new Vector3(16, 1.6f, 0);
        Run(1);
        Assert.InRange(player.transform.position.x, 20, 21);
        // This spot is a lift in the level itself: within a second y must go from 1.1 to about
        // 6.1, five units up.
        player.transform.position = new Vector3(8, 1.1f, 5);
        Run(1);
        Assert.Equal(6.1f, player.transform.position.y, 1);
        Level.Box("Spikes", new Vector3(-20, 0, 0), new Vector3(4, 1, 4), tag: "kill");
        player.transform.position = new Vector3(-20, 1.6f, 0);
        Run(1);
        Assert.True(player.deadPanel.activeSelf);
    }

    [Fact]
    public void StayingInTheWinZoneShowsTheEffectAndLoadsTheCreditsThreeSecondsLater()
    {
        var player = Level.Load().player;
        // This spot lies in the level's win zone. The effect must show on the first frame, and the
        // scene must still be Level after 175 frames (about 2.92 s) but Titri after 187 (about
        // 3.12 s).
        player.transform.position = new Vector3(8, 1.1f, 15);
        Host.Step();
        Assert.True(player.checkPointEffect.activeSelf);
        Run(2.9f);
        Assert.Equal("Level", SceneManager.GetActiveScene().name);
        Run(0.2f);
        Assert.Equal("Titri", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void WalkingIntoThePickupOwnsTheWeaponPlaysTheSoundAndRemovesIt()
    {
        var level = Level.Load();
        level.player.pickUpSound = new AudioClip();
        Host.Hold(KeyCode.W);
        // A second of walking forward from the start reaches the pickup.
        Run(1);
        Assert.True(level.inventory.weponsHave[0]);
        Assert.Contains(level.player.pickUpSound, Host.Played);
        Assert.True(level.pickup == null);
    }

    /// <summary>Puts the player inside the checkpoint at that z for a frame, then beside it.</summary>
    static void Cross(SC_FPSController player, float z)
    {
        // One frame inside the checkpoint at x 0, then one at x 20 beside it, so both the entry
        // and the exit are seen.
        player.transform.position = new Vector3(0, 1.1f, z);
        Host.Step();
        player.transform.position = new Vector3(20, 1.1f, z);
        Host.Step();
    }
}
