using UnityEngine;
using UnityEngine.SceneManagement; // Подключи это!

public class SceneLoader : MonoBehaviour
{
    public void LoadNextScene(string sceneName)
    {
        // The scene name has to be in the build settings or the load fails.
        SceneManager.LoadScene(sceneName);
    }

    // Метод для перехода по номеру сцены
    public void LoadByBuildIndex(int index)
    {
        // The index counts in the build settings' scene list.
        SceneManager.LoadScene(index);
    }
}
