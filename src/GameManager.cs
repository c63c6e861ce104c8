using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public int specelDethEvent1 = 7;
    /// <summary>
    /// Static, so it survives the scene reload in Restart. It must stay a valid index into
    /// checkPoints.
    /// </summary>
    public static int partOfTheGame = 0;
    public GameObject[] checkPoints;
    public GameObject player;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void GoToCheckPoint()
    {
        CheckPoint checkpoint = checkPoints[partOfTheGame].GetComponent<CheckPoint>();
        CharacterController cc = player.GetComponent<CharacterController>();
        SC_FPSController sc = player.GetComponent<SC_FPSController>();

        // Вырубаем контроллер, чтобы коллайдер не мешал при переносе
        cc.enabled = false;

        // Устанавливаем позицию и поворот как у точки спавна
        player.transform.position = checkpoint.spawnPoint.position;
        player.transform.rotation = checkpoint.spawnPoint.rotation;
        cc.enabled = true;
        // At checkpoint index specelDethEvent1, 7 by default, respawning also gives the parachute.
        if(partOfTheGame == specelDethEvent1)
        {
            sc.haveParachute = true;
        }
    }
    public void Restart()
    {
        // Defeat leaves timeScale at 0.1, and a scene reload does not reset it.
        Time.timeScale = 1;
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
}
