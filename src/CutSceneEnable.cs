/*
 * Swaps the player for a cutscene object at start, then uses name-based Invoke timers to swap them
 * back and play two one-shot clips.
 */
using UnityEngine;

public class CutSceneEnable : MonoBehaviour
{
    public GameObject cutSceneObject;
    public GameObject player;
    public AudioSource audioSource;
    public AudioClip cutSceneAudio;
    public AudioClip knock;
    public float time;
    public float knock_time = 215f;
    public float fall_time = 375f;


    private void Start()
    {
        player.SetActive(false);
        cutSceneObject.SetActive(true);

        // The three timers run independently in seconds, so with the defaults the knock plays at
        // 215 s and the fall clip at 375 s, whatever time is.
        Invoke("EndCutScene", time);
        Invoke("PlayKnockSound", knock_time);
        Invoke("PlayFallSound", fall_time);
    }

    void EndCutScene()
    {
        player.SetActive(true);
        cutSceneObject.SetActive(false);
    }

    void PlayKnockSound()
    {
        audioSource.PlayOneShot(knock);
    }

    void PlayFallSound()
    {
        audioSource.PlayOneShot(cutSceneAudio);
    }
}
