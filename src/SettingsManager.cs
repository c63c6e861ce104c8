using UnityEngine;
using UnityEngine.UI;

// Этот скрипт будет жить вечно и хранить данные
public class SettingsManager : MonoBehaviour
{
    // Статическая ссылка, чтобы обращаться к этому менеджеру из любого скрипта через SettingsManager.Instance
    private static SettingsManager _instance;
    public static SettingsManager Instance { get { return _instance; } }

    [Header("Settings Data")]
    public float mouseSensitivity = 1.0f;
    public float masterVolume = 0.5f;
    public int qualityLevel = 2;

    private void Awake()
    {
        // Удаляем дубликаты, если менеджер уже есть
        if (_instance == null)
        {
            _instance = this;
            // Kept across scene loads so the menu's settings are still there in gameplay scenes.
            DontDestroyOnLoad(gameObject); // КЛЮЧЕВОЙ МОМЕНТ: объект не удалится при смене сцены
            LoadSettings(); // Сразу загружаем сохраненные данные при старте игры
        }
        else
        {
            // A copy that arrives with a new scene destroys itself, so only the first manager
            // stays.
            Destroy(gameObject);
        }
    }

    // Метод установки качества
    public void ApplyQuality(int index)
    {
        qualityLevel = index;
        // The second argument also applies costly changes such as anti-aliasing at once.
        QualitySettings.SetQualityLevel(index, true);
    }

    // Метод установки громкости для ВСЕХ аудиоисточников на сцене
    public void ApplyAudio()
    {
        // Ищем все аудиоисточники, включая выключенные
        AudioSource[] allSounds = FindObjectsOfType<AudioSource>(true);
        foreach (AudioSource s in allSounds)
        {
            // Only sources that exist right now are changed; sources created later keep their own
            // volume.
            s.volume = masterVolume;
        }
    }

    // Сохранение в PlayerPrefs
    public void SaveAllSettings()
    {
        PlayerPrefs.SetFloat("Sensitivity", mouseSensitivity);
        PlayerPrefs.SetFloat("Volume", masterVolume);
        PlayerPrefs.SetInt("Quality", qualityLevel);
        // Save writes to disk right away instead of waiting for a normal quit.
        PlayerPrefs.Save();
    }

    // Загрузка при запуске
    public void LoadSettings()
    {
        mouseSensitivity = PlayerPrefs.GetFloat("Sensitivity", 1.0f);
        masterVolume = PlayerPrefs.GetFloat("Volume", 0.5f);
        // The defaults apply when nothing is saved yet; quality falls back to the current project
        // level.
        qualityLevel = PlayerPrefs.GetInt("Quality", QualitySettings.GetQualityLevel());

        QualitySettings.SetQualityLevel(qualityLevel, true);
    }
}
