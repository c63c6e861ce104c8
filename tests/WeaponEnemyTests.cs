/*
 * Exercises the level's gun, weapon inventory and enemy by feeding simulated key presses, mouse
 * axes and elapsed time to a host, then checking object activity, animator flags, health values
 * and the ammo text. Armed loads the level with the first gun owned and drawn, optionally
 * overriding gun fields by name first, and Fire makes one press-and-release shot with an optional
 * upward look. Tests either start from Level.Load or build their own objects with Level.Make and
 * Level.Box, and Host.Step or Run must advance time before components react.
 */
using UnityEngine;
using UnityEngine.AI;
using Xunit;

/// <summary>The level's gun, inventory and enemy: choosing, shooting, reloading, enemy attacks and death.</summary>
public class WeaponEnemyTests : EngineTest
{
    [Fact]
    public void NumberKeyTakesOutAnOwnedGunAndPutsItAwayAndTheWheelTakesItOut()
    {
        var level = Level.Load();
        var gun = level.gun.gameObject;
        // The first weapon is not yet owned, so its key leaves the gun inactive.
        Press(KeyCode.Alpha1);
        Assert.False(gun.activeSelf);
        level.inventory.weponsHave[0] = true;
        Press(KeyCode.Alpha1);
        Assert.True(gun.activeSelf && level.inventory.gameUI.activeSelf);
        Press(KeyCode.Alpha1);
        Assert.False(gun.activeSelf || level.inventory.gameUI.activeSelf);
        // A positive wheel value takes the put-away gun out again.
        Scroll(0.1f);
        Assert.True(gun.activeSelf && level.inventory.gameUI.activeSelf);
    }

    [Fact]
    public void WheelWrapsAroundSkippingUnownedWeaponsAndKeepsThePutAwayOnesPlace()
    {
        var ui = Level.Make("UI");
        var guns = new[] { Level.Make("A"), Level.Make("B"), Level.Make("C"), Level.Make("D") };
        var inventory = Level.Make("Inventory").AddComponent<InventoryWeppon>();
        (inventory.weppons, inventory.weponsHave, inventory.gameUI) = (guns, new[] { true, false, true, true }, ui);
        // One frame lets the inventory run once before any scrolling, leaving A drawn as the
        // starting weapon.
        Host.Step();
        // Scrolling down from A, index 0, wraps to D, the last owned entry.
        Scroll(-0.1f);
        Assert.True(guns[3].activeSelf && !guns[0].activeSelf);
        Scroll(0.1f);
        Assert.True(guns[0].activeSelf && !guns[3].activeSelf);
        // Scrolling up from A skips the unowned B and lands on C.
        Scroll(0.1f);
        Assert.True(guns[2].activeSelf && !guns[1].activeSelf);
        Press(KeyCode.Alpha3);
        Assert.False(guns[2].activeSelf || ui.activeSelf);
        // After C is put away, scrolling up brings out D, the weapon after C, so the put-away
        // position is kept.
        Scroll(0.1f);
        Assert.True(guns[3].activeSelf && ui.activeSelf);
    }

    [Fact]
    public void FireHitsBodyForDamageAndHeadForHeadDamageAsAHeadshotWithMarkerAndRReloads()
    {
        var level = Armed();
        var marker = level.player.aimHeadShootMarck;
        // The text reads magazine/reserve.
        Assert.Equal("10/30", level.ammoText.text);
        Fire();
        Assert.Equal(90, level.enemy.health);
        Assert.False(marker.GetBool("Head"));
        Fire(LookUp);
        Assert.Equal(60, level.enemy.health);
        Assert.True(marker.GetBool("Head"));
        Inspector.Set(level.gun, "sc_FPSController", null);
        marker.SetBool("Head", false);
        Fire();
        Assert.Equal(30, level.enemy.health);
        Assert.True(marker.GetBool("Head"));
        Assert.Equal("7/30", level.ammoText.text);
        Press(KeyCode.R);
        // The reload ends between 1.4 and 1.5 seconds, filling the magazine back to 10 while the
        // reserve stays at 30.
        Run(1.4f);
        Assert.Equal("7/30", level.ammoText.text);
        Run(0.1f);
        Assert.Equal("10/30", level.ammoText.text);
    }

    [Fact]
    public void ReloadTakesTheMissingRoundsOrWhatTheReserveHolds()
    {
        var level = Armed(("maxAmmo", 12), ("infiniteAmmo", false));
        // Ten shots empty the magazine, and the run reloads it without R: 12 in reserve minus 10
        // leaves 2.
        for (int i = 0; i < 10; i++) Fire();
        Run(1.5f);
        Assert.Equal("10/2", level.ammoText.text);
        for (int i = 0; i < 7; i++) Fire();
        Press(KeyCode.R);
        Run(1.5f);
        // With 3 rounds left, the magazine is short 7 but the reserve holds only 2, giving 5/0.
        Assert.Equal("5/0", level.ammoText.text);
    }

    [Fact]
    public void InfiniteMagazineShowsInfinityAndNeverReloads()
    {
        var level = Armed(("infiniteAmmoInMagazine", true));
        level.enemy.health = 200;
        // Eleven shots exceed the 10-round magazine, yet each lands for 10 (200 to 90) and no
        // reload flag is raised.
        for (int i = 0; i < 11; i++) Fire();
        Press(KeyCode.R);
        Assert.Equal(90, level.enemy.health);
        Assert.Equal("∞/∞", level.ammoText.text);
        Assert.False(level.gun.wepponAnimator.GetBool("Reload"));
    }

    [Fact]
    public void ShotgunBlastHitsWithEveryPelletForOneRound()
    {
        var level = Armed(("isShotgun", true));
        Fire();
        // A single trigger pull costs one round but takes 80 health.
        Assert.Equal(20, level.enemy.health);
        Assert.Equal("9/30", level.ammoText.text);
    }

    [Fact]
    public void ColdGunSwingsAtOnceAndHitsAfterItsDelay()
    {
        var level = Armed(("isColdGun", true));
        Fire();
        Assert.True(level.gun.wepponAnimator.GetBool("Attack"));
        // The swing animation starts at once, but damage waits until the further 0.4 seconds have
        // passed.
        Assert.Equal(100, level.enemy.health);
        Run(0.4f);
        Assert.Equal(90, level.enemy.health);
    }

    [Fact]
    public void EnemyChasesThePlayerInRangeAndBitesWithinMeleeRange()
    {
        var level = Level.Load();
        level.player.transform.position = new Vector3(-4, 1, 4.5f);
        Run(1);
        // After one second of chasing, the enemy's x lies between -9 and -8.
        Assert.InRange(level.enemy.transform.position.x, -9, -8);
        Run(1);
        // The enemy stops between 1.9 and 2 from the player, then bites for 10.
        Assert.InRange(Vector3.Distance(level.enemy.transform.position, level.player.transform.position), 1.9f, 2);
        Assert.True(level.enemy.GetComponent<Animator>().GetBool("BitAtack"));
        Assert.Equal(90, level.player.heatlh);
    }

    [Fact]
    public void EnemyShootsOnlyWithLineOfSightAndShotAndBiteShareOneCooldown()
    {
        var level = Level.Load();
        var (enemy, animator) = (level.enemy, level.enemy.GetComponent<Animator>());
        (enemy.canShootGun, enemy.shootingAccuracy) = (true, 1);
        // Turning the agent off keeps the enemy in place, so only line of sight decides the shot.
        enemy.GetComponent<NavMeshAgent>().enabled = false;
        // The wall stands between enemy and player, so two seconds pass with no shot.
        var wall = Level.Box("Wall", new Vector3(-12, 2, 2), new Vector3(2, 4, 0.2f));
        level.player.transform.position = new Vector3(-12, 1, 0);
        Run(2);
        Assert.False(animator.GetBool("ShootAtack"));
        wall.SetActive(false);
        Host.Step();
        Assert.True(animator.GetBool("ShootAtack"));
        Assert.Equal(90, level.player.heatlh);
        level.player.transform.position = new Vector3(-12, 1, 2.7f);
        enemy.canShootGun = false;
        // The player is now in bite range with the gun off, yet no bite follows within 1.4 seconds
        // of the shot, because the bite waits on the same cooldown.
        Run(1.4f);
        Assert.False(animator.GetBool("BitAtack"));
    }

    [Fact]
    public void EnemyDiesAtZeroTakesNoMoreDamageAndIsGoneAfterTimeToDestroy()
    {
        var level = Armed();
        level.enemy.health = 10;
        Fire();
        Assert.True(level.enemy.GetComponent<Animator>().GetBool("Dead"));
        Fire();
        // The second shot leaves health at 0 rather than going below it.
        Assert.Equal(0, level.enemy.health);
        Run(2.6f);
        Assert.False(level.enemy == null);
        Run(0.2f);
        // The enemy is destroyed between 2.6 and 2.8 seconds after death.
        Assert.True(level.enemy == null);
    }

    [Fact]
    public void JumpingEnemyLeavesItsAgentForPhysicsEveryIntervalThenHandsBack()
    {
        Level.Box("Floor", new Vector3(0, -0.5f, 0), new Vector3(10, 1, 10));
        var body = Level.Box("Jumper", new Vector3(0, 1, 0), new Vector3(1, 2, 1));
        var rb = body.AddComponent<Rigidbody>();
        rb.isKinematic = true;
        var enemy = body.AddComponent<EnemyAI>();
        (enemy.isJumping, enemy.rb) = (true, rb);
        var agent = body.GetComponent<NavMeshAgent>();
        Run(2.9f);
        Assert.True(agent.enabled && rb.isKinematic);
        Run(0.4f);
        // Between 2.9 and 3.3 seconds the agent is off and the body is non-kinematic, lifted above
        // its starting height of 1.
        Assert.False(agent.enabled || rb.isKinematic);
        Assert.True(body.transform.position.y > 1.5f);
        Run(1.5f);
        // Within another 1.5 seconds control returns to the agent.
        Assert.True(agent.enabled && rb.isKinematic);
    }

    /// <summary>Mouse Y that raises the view 12 degrees, from 2.5 in front of the enemy onto its head.</summary>
    const float LookUp = 6;

    /// <summary>The level with the gun in hand, its fields set first; the player stands 2.5 in front of an enemy that does not chase.</summary>
    static Level Armed(params (string field, object value)[] fields)
    {
        var level = Level.Load();
        foreach (var (field, value) in fields) Inspector.Set(level.gun, field, value);
        level.inventory.weponsHave[0] = true;
        // A detection radius of 0 keeps the enemy from noticing the player, so it does not chase.
        level.enemy.detectionRadius = 0;
        level.player.transform.position = new Vector3(-12, 1, 1);
        Press(KeyCode.Alpha1);
        return level;
    }

    /// <summary>One shot: the mouse first raised that much, Fire1 held for less than the fire rate, then let go past it.</summary>
    static void Fire(float mouseY = 0)
    {
        Host.SetAxis("Mouse Y", mouseY);
        Host.Hold(KeyCode.Mouse0);
        Run(0.05f);
        // Holding no key releases Mouse0, and the next 0.1 seconds carry the press past the fire
        // rate.
        Host.Hold();
        Run(0.1f);
    }

    /// <summary>
    /// Sets the wheel axis and advances one frame; the tests show positive values select the next
    /// owned weapon and negative values the previous one.
    /// </summary>
    static void Scroll(float value)
    {
        Host.SetAxis("Mouse ScrollWheel", value);
        Host.Step();
    }
}
