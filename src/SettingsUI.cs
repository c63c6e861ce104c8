/*
 * Main-menu settings panel that binds its sliders, quality dropdown and save button to the
 * persistent SettingsManager, creating one if none exists yet.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;

// Этот скрипт вешается на UI в главном меню
public class SettingsUI : MonoBehaviour
{
    [Header("UI Elements")]
    public Slider sensitivitySlider;
    public Slider volumeSlider;
    public TMP_Dropdown qualityDropdown;
    public Button saveButton;

    private void Start()
    {
        // Если менеджера нет в сцене, создаем его автоматически (для теста)
        if (SettingsManager.Instance == null)
        {
            // AddComponent runs the new manager's Awake at once, so Instance is set and saved
            // values are loaded before SetupUI reads them.
            GameObject go = new GameObject("SettingsManager");
            go.AddComponent<SettingsManager>();
        }

        SetupUI();
    }

    void SetupUI()
    {
        SettingsManager manager = SettingsManager.Instance;

        // Логика ползунка чувствительности
        if (sensitivitySlider != null)
        {
            // The 0.001 minimum keeps sensitivity above zero; the FPS controller picks it up from
            // the Sensitivity key once saved.
            sensitivitySlider.minValue = 0.001f;
            sensitivitySlider.maxValue = 10f;
            // Each control gets its value before its listener is attached, so this assignment does
            // not write back or re-apply settings.
            sensitivitySlider.value = manager.mouseSensitivity;

            sensitivitySlider.onValueChanged.AddListener((val) => {
                manager.mouseSensitivity = val;
            });
        }

        // Логика ползунка громкости
        if (volumeSlider != null)
        {
            volumeSlider.minValue = 0;
            volumeSlider.maxValue = 1;
            volumeSlider.value = manager.masterVolume;

            volumeSlider.onValueChanged.AddListener((val) => {
                manager.masterVolume = val;
                // Volume reaches every audio source at once, as quality does through ApplyQuality,
                // but neither persists until Save is pressed.
                manager.ApplyAudio();
            });
        }

        // Логика выпадающего списка графики
        if (qualityDropdown != null)
        {
            qualityDropdown.ClearOptions();
            qualityDropdown.AddOptions(new List<string>(QualitySettings.names));
            qualityDropdown.value = manager.qualityLevel;
            qualityDropdown.RefreshShownValue();

            qualityDropdown.onValueChanged.AddListener((val) => {
                manager.ApplyQuality(val);
            });
        }

        // Кнопка сохранения
        if (saveButton != null)
        {
            saveButton.onClick.AddListener(() => {
                manager.SaveAllSettings();
            });
        }
    }
}
