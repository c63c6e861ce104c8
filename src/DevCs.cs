using UnityEngine;

public class DevCs : MonoBehaviour
{
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        // Only the renderer is turned off at play time, so the object is still visible while
        // editing.
        GetComponent<MeshRenderer>().enabled = false;
    }
}
