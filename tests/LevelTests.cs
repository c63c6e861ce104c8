using UnityEngine;
using Xunit;

/// <summary>The jobs of the example's level, played through the level as the example builds it.</summary>
public class LevelTests : EngineTest
{
    [Fact]
    public void PlayerFallsOntoTheFloorAndWalksWithW()
    {
        var level = Level.Load();
        Run(1);
        Assert.Equal(1f, level.player.transform.position.y, 2);
        Assert.True(level.player.characterController.isGrounded);
        Host.Hold(KeyCode.W);
        Run(0.5f);
        Assert.Equal(3.75f, level.player.transform.position.z, 1);
    }

    [Fact]
    public void EFacingTheDoorCallsItsShowPuzzle()
    {
        var level = Level.Load();
        level.player.transform.position = new Vector3(0, 1, 12.5f);
        Press(KeyCode.E);
        Assert.True(level.codeLock.puzzleUI.activeSelf);
        Assert.False(level.player.canMove);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
    }

    [Fact]
    public void CodeLockOpensTheDoorOnTheRightCodeAndShowsWrongOnAWrongOne()
    {
        var level = Level.Load();
        var codeLock = level.codeLock;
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
