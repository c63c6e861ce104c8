/*
 * Builds each script's objects by hand in an empty world and drives them with frames, key presses,
 * button clicks and scene loads. The tests cover picking up and throwing, the settings singleton
 * and its saved values, the settings panel, scene buttons, the cutscene timer, distance and flow
 * triggers, pits, the health bar, decals, particles and dropdowns. Private fields are set through
 * Inspector.Set, and widgets are plain objects made by Level.Make.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The jobs outside the level, built in each test.</summary>
public class OtherTests : EngineTest
{
    [Fact]
    public void EPicksUpAPickableObjectInRangeAndGThrowsItWhereThePlayerLooks()
    {
        // The camera stands at (0, 1, 0) with its hand one unit ahead; after the 90° turn below,
        // the camera looks along +x and the hand is at world (1, 1, 0).
        var camera = Level.Make("Camera", null, Vector3.up);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        var picUp = camera.AddComponent<PicUp>();
        picUp.hand = Level.Make("Hand", camera.transform, Vector3.forward).transform;
        camera.transform.rotation = Quaternion.Euler(0, 90, 0);
        // At x 4 the crate is four units from the camera and the first E must not take it; moved
        // to x 2 it is within reach, yet while untagged E still ignores it.
        var crate = Level.Box("Crate", new Vector3(4, 1, 0), new Vector3(1, 1, 1), tag: "Pickable");
        crate.AddComponent<Rigidbody>();
        Press(KeyCode.E);
        Assert.Null(crate.transform.parent);
        crate.transform.position = new Vector3(2, 1, 0);
        crate.tag = "Untagged";
        Press(KeyCode.E);
        Assert.Null(crate.transform.parent);
        crate.tag = "Pickable";
        Press(KeyCode.E);
        Assert.Equal(picUp.hand, crate.transform.parent);
        // G must clear the parent; half a second later the crate must sit at x 2 to one decimal.
        Press(KeyCode.G);
        Assert.Null(crate.transform.parent);
        Run(0.5f);
        Assert.Equal(2f, crate.transform.position.x, 1);
    }

    [Fact]
    public void OneSettingsManagerIsKeptAcrossScenesAndACopyDestroysItself()
    {
        // Both scenes run the same builder, so loading Game creates a second SettingsManager; the
        // only one left, searched for even among inactive objects, must be the first.
        System.Action build = () => Level.Make("Settings").AddComponent<SettingsManager>();
        Host.SetScenes(("Menu", build), ("Game", build));
        SceneManager.LoadScene(0);
        Host.Step();
        var first = SettingsManager.Instance;
        SceneManager.LoadScene("Game");
        Run(0.1f);
        Assert.Same(first, Assert.Single(Object.FindObjectsOfType<SettingsManager>(true)));
    }

    [Fact]
    public void SettingsControlsApplyAndSaveGivesThePlayerTheSensitivity()
    {
        var ui = Settings();
        var music = Level.Make("Music").AddComponent<AudioSource>();
        // A frame runs before the values change. The stub Slider clamps to minValue..maxValue,
        // which is 0..1 by default, so a sensitivity of 4 only sticks if the range has been
        // widened by then. Each assignment that changes a value fires onValueChanged at once,
        // which is why volume and quality are checked with no further frame.
        Host.Step();
        (ui.sensitivitySlider.value, ui.volumeSlider.value, ui.qualityDropdown.value) = (4, 0.2f, 1);
        Assert.Equal(0.2f, music.volume);
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        ui.saveButton.onClick.Invoke();
        // The saved sensitivity must reach the player of a newly loaded level as its lookSpeed.
        Assert.Equal(4f, Level.Load().player.lookSpeed);
    }

    [Fact]
    public void SavedSettingsComeBackOnTheNextStart()
    {
        var ui = Settings();
        Host.Step();
        (ui.sensitivitySlider.value, ui.volumeSlider.value, ui.qualityDropdown.value) = (7.5f, 0.9f, 3);
        ui.saveButton.onClick.Invoke();
        // Host.Reset clears the objects; the test expects the saved values to outlast it and to
        // come back on the first frame of a new SettingsUI.
        Host.Reset();
        ui = Settings();
        Host.Step();
        Assert.Equal(7.5f, ui.sensitivitySlider.value);
        Assert.Equal(0.9f, ui.volumeSlider.value);
        Assert.Equal(3, QualitySettings.GetQualityLevel());
    }

    [Fact]
    public void SettingsPanelStartsHiddenAndSettingsUseTogglesIt()
    {
        var menu = Level.Make("Menu").AddComponent<aCTIVEsETTINGS>();
        var panel = menu.settings = Level.Make("Panel");
        var button = Level.MakeButton("Button", null, menu.SettingsUse);
        // After one frame the panel must be hidden; each click then flips it.
        Host.Step();
        Assert.False(panel.activeSelf);
        button.onClick.Invoke();
        Assert.True(panel.activeSelf);
        button.onClick.Invoke();
        Assert.False(panel.activeSelf);
    }

    [Fact]
    public void SceneButtonsLoadByNameAndByBuildIndex()
    {
        Host.SetScenes(("Menu", () => { }), ("Game", () => { }), ("Credits", () => { }));
        var loader = Level.Make("Loader").AddComponent<SceneLoader>();
        // DontDestroyOnLoad keeps the loader through both loads; each button is made in the scene
        // active at that moment.
        Object.DontDestroyOnLoad(loader.gameObject);
        Level.MakeButton("Button", null, () => loader.LoadNextScene("Credits")).onClick.Invoke();
        Host.Step();
        Assert.Equal("Credits", SceneManager.GetActiveScene().name);
        // Build index 1 is Game, the second entry given to SetScenes.
        Level.MakeButton("Button", null, () => loader.LoadByBuildIndex(1)).onClick.Invoke();
        Host.Step();
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void CutsceneHidesThePlayerUntilItsTimeAndPlaysItsSoundsOnTime()
    {
        var cut = Level.Make("Cut").AddComponent<CutSceneEnable>();
        (cut.player, cut.cutSceneObject) = (Level.Make("Player"), Level.Make("CutScene"));
        cut.audioSource = cut.gameObject.AddComponent<AudioSource>();
        (cut.knock, cut.cutSceneAudio) = (new AudioClip(), new AudioClip());
        (cut.knock_time, cut.time, cut.fall_time) = (1, 2, 3);
        Run(1.1f);
        Assert.False(cut.player.activeSelf);
        Assert.Equal(new[] { cut.knock }, Host.Played);
        Run(1);
        Assert.True(cut.player.activeSelf);
        Run(1);
        Assert.Equal(new[] { cut.knock, cut.cutSceneAudio }, Host.Played);
    }

    [Fact]
    public void DistanceCheckTurnsTheTargetOnWithinTargetDistance()
    {
        // The player starts 6 units away and is then moved to 4; the target must be off after the
        // first frame and on after the second.
        var player = Level.Make("Player", null, new Vector3(0, 0, 6)).transform;
        var check = Level.Make("Check").AddComponent<DistanceCheck>();
        check.player = player;
        var target = check.monoBehaviour_ = check.gameObject.AddComponent<SceneLoader>();
        Host.Step();
        Assert.False(target.enabled);
        player.position = new Vector3(0, 0, 4);
        Host.Step();
        Assert.True(target.enabled);
    }

    [Fact]
    public void FlowPushesACharacterControllerAlongItsForward()
    {
        // After the 90° yaw the trigger's forward is +x; the controller inside it must move 1 unit
        // in 0.2 s (12 frames), a push of 5 units per second.
        var flow = Level.Box("Flow", Vector3.zero, new Vector3(4, 4, 4), trigger: true);
        flow.transform.rotation = Quaternion.Euler(0, 90, 0);
        flow.AddComponent<FlowLogic>();
        var body = Level.Make("Body").AddComponent<CharacterController>();
        Run(0.2f);
        Assert.Equal(1f, body.transform.position.x, 2);
    }

    [Fact]
    public void FallingOntoAKillOrFloorObjectShowsTheLosePanelAndStopsThePlayer()
    {
        var player = Level.Load().player;
        // ToList runs the builder at once, so both pits and fallers exist before the frames run; a
        // lazily evaluated Select would build nothing.
        var panels = new[] { ("kill", 40f), ("Floor", 50f) }.Select(((string tag, float x) pit) =>
        {
            Level.Box("Pit", new Vector3(pit.x, 0, 0), new Vector3(4, 1, 4), tag: pit.tag);
            var kill = Level.Box("Faller", new Vector3(pit.x, 2, 0), new Vector3(1, 1, 1)).AddComponent<Miis_Kill>();
            kill.gameObject.AddComponent<Rigidbody>();
            (kill.fpsController, kill.loosPanel) = (player, Level.Make("LosePanel"));
            kill.loosPanel.SetActive(false);
            return kill.loosPanel;
        }).ToList();
        // Each faller drops 2 units onto its pit, one tagged kill and one Floor; within a second
        // both lose panels must show, the player must stop and time must slow to 0.1.
        Run(1);
        Assert.All(panels, panel => Assert.True(panel.activeSelf));
        Assert.False(player.canMove);
        Assert.Equal(0.1f, Time.timeScale);
    }

    [Fact]
    public void BarShowsHelthCappedAt100()
    {
        var bar = Level.Make("Bar").AddComponent<Bar>();
        bar.helthSlider = Level.Make("Slider").AddComponent<Slider>();
        bar.helthSlider.maxValue = 200;
        // 150 is below the slider's maximum of 200, so the 100 shown must come from the bar's own
        // cap and not from Slider clamping.
        bar.helth = 150;
        Host.Step();
        Assert.Equal(100f, bar.helthSlider.value);
    }

    [Fact]
    public void DecalIsGoneAfterItsLifeTime()
    {
        var decal = Level.Make("Decal");
        decal.AddComponent<DecalDestroyer>().lifeTime = 1;
        Run(0.9f);
        // The == and != checks treat a destroyed object as null, as in Unity; the 1 s lifetime
        // must run out between 0.9 s and 1.1 s.
        Assert.True(decal != null);
        Run(0.2f);
        Assert.True(decal == null);
    }

    [Fact]
    public void DevObjectHidesItsMeshAtPlay()
    {
        var mesh = Level.Make("Dev").AddComponent<MeshRenderer>();
        mesh.gameObject.AddComponent<DevCs>();
        Host.Step();
        Assert.False(mesh.enabled);
    }

    [Fact]
    public void ParticlesPutOutTheFireAndASecondHitChangesNothing()
    {
        var spray = Level.Make("Hose").AddComponent<ParticleSystem>();
        spray.gameObject.AddComponent<ParticleCollision>();
        var fire = Level.Box("Fire", Vector3.zero, new Vector3(1, 1, 1));
        var flames = fire.AddComponent<ParticleSystem>();
        // Smoke is a child of the fire, so putting the fire out must stop the particle systems on
        // both the object and its child.
        var smoke = Level.Make("Smoke", fire.transform).AddComponent<ParticleSystem>();
        fire.AddComponent<ExtinguishableFire>();
        flames.Play();
        smoke.Play();
        Host.Step();
        // Two hits on the fire's BoxCollider: after the second, both must still be stopped.
        for (int i = 0; i < 2; i++)
        {
            Host.ParticleHit(spray, fire.GetComponent<BoxCollider>());
            Assert.False(flames.isPlaying || smoke.isPlaying);
        }
    }

    [Fact]
    public void DropdownButtonShowsBothValuesOrTheErrorIfNoneIsChosen()
    {
        var sample = Level.Make("Sample").AddComponent<DropdownSample>();
        var text = Level.Make("Text").AddComponent<TextMeshProUGUI>();
        var plain = Level.Make("Plain").AddComponent<TMP_Dropdown>();
        var choice = Level.Make("Choice").AddComponent<TMP_Dropdown>();
        Inspector.Set(sample, "text", text);
        Inspector.Set(sample, "dropdownWithoutPlaceholder", plain);
        Inspector.Set(sample, "dropdownWithPlaceholder", choice);
        var button = Level.MakeButton("Button", null, sample.OnButtonClick);
        // Only the dropdown without a placeholder has a value; the other stays at -1, nothing
        // chosen, so the button reports the error. Once it is 0, the text joins both values as 2 -
        // 0.
        plain.value = 2;
        button.onClick.Invoke();
        Assert.Equal("Error: Please make a selection", text.text);
        choice.value = 0;
        button.onClick.Invoke();
        Assert.Equal("Selected values:\n2 - 0", text.text);
    }

    /// <summary>
    /// Wires a SettingsUI to fresh sliders, a quality dropdown and a Save button without running a
    /// frame, so each caller decides when the first frame runs.
    /// </summary>
    static SettingsUI Settings()
    {
        var ui = Level.Make("Menu").AddComponent<SettingsUI>();
        ui.sensitivitySlider = Level.Make("Sensitivity").AddComponent<Slider>();
        ui.volumeSlider = Level.Make("Volume").AddComponent<Slider>();
        ui.qualityDropdown = Level.Make("Quality").AddComponent<TMP_Dropdown>();
        ui.saveButton = Level.Make("Save").AddComponent<Button>();
        return ui;
    }
}
