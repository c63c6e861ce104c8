/*
 * Plays the example's level, loaded fresh by Level.Load, through held keys, mouse axes and clicks
 * on named buttons. It checks the player's falling, jumping, walking, looking and running, the
 * canMove switch, the door's E interaction and the code lock's answers.
 */
using UnityEngine;
using Xunit;

/// <summary>The jobs of the example's level, played through the level as the example builds it.</summary>
public class LevelTests : EngineTest
{
    [Fact]
    public void PlayerFallsWalksJumpsFromTheGroundLooksAroundRunsAndStopsWhenItCannotMove()
    {
        var player = Level.Load().player;
        // One second of falling must leave the player resting at y 1 and grounded before any key
        // is held, so the later moves start from the ground.
        Run(1);
        Assert.Equal(1f, player.transform.position.y, 2);
        Assert.True(player.characterController.isGrounded);
        Host.Hold(KeyCode.Space);
        // Space held for 0.4 s (24 frames) must lift the player to between 2.4 and 2.8; the free
        // second after it lets the player land again.
        Run(0.4f);
        Assert.InRange(player.transform.position.y, 2.4f, 2.8f);
        Host.Hold();
        Run(1);
        Host.Hold(KeyCode.W);
        Run(0.5f);
        Assert.Equal(3.75f, player.transform.position.z, 1);
        Host.Hold();
        Host.SetAxis("Mouse X", 45);
        Host.SetAxis("Mouse Y", -100);
        // A single frame with these axes: a player forward of x 1 means a quarter turn, and a
        // camera forward y of -0.71 is a direction 45° below level.
        Host.Step();
        Assert.Equal(1f, player.transform.forward.x, 2);
        Assert.Equal(-0.71f, player.playerCamera.transform.forward.y, 2);
        Host.Hold(KeyCode.W, KeyCode.LeftShift);
        Run(0.5f);
        Assert.InRange(player.transform.position.x, 5.7f, 5.8f);
        // With canMove off, the same keys and mouse input must move the player less than 0.01 and
        // leave its facing unchanged.
        player.canMove = false;
        var stopped = player.transform.position;
        Host.Hold(KeyCode.W, KeyCode.Space);
        Host.SetAxis("Mouse X", 45);
        Run(0.5f);
        Assert.True(Vector3.Distance(stopped, player.transform.position) < 0.01f);
        Assert.Equal(1f, player.transform.forward.x, 2);
    }

    [Fact]
    public void EFacingTheDoorCallsItsShowPuzzleAndCloseRestoresMovementAndCursor()
    {
        var level = Level.Load();
        level.player.transform.position = new Vector3(0, 1, 12.5f);
        // The player stands at z 12.5, taken here as facing the door, so one E press opens its
        // puzzle.
        Press(KeyCode.E);
        Assert.True(level.codeLock.puzzleUI.activeSelf);
        Assert.False(level.player.canMove);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        // Click finds only an active Button named Close, so the panel must still be showing.
        Click("Close");
        Assert.False(level.codeLock.puzzleUI.activeSelf);
        Assert.True(level.player.canMove);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.False(Cursor.visible);
    }

    [Fact]
    public void CodeLockOpensTheDoorOnTheRightCodeAndShowsWrongOnAWrongOne()
    {
        var level = Level.Load();
        var codeLock = level.codeLock;
        // The puzzle is opened directly here, not through the E key.
        codeLock.ShowPuzzle();
        codeLock.inputField.text = "1111";
        Click("Confirm");
        Assert.Equal("", codeLock.inputField.text);
        Assert.Equal("WRONG!", codeLock.inputField.placeholder.GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.False(codeLock.animator.GetBool("OpenDoor"));
        codeLock.inputField.text = "1234";
        Click("Confirm");
        Assert.True(codeLock.animator.GetBool("OpenDoor"));
        Assert.True(codeLock.vent1.GetComponent<Animator>().GetBool("StopVent"));
        Assert.False(codeLock.vent2.GetComponent<AudioSource>().enabled);
        Assert.False(codeLock.air1.activeSelf || codeLock.vfx2.activeSelf || codeLock.puzzleUI.activeSelf);
        Assert.True(level.player.canMove);
    }
}
