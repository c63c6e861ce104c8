/*
 * While touching anything tagged kill or Floor, shows the loss panel, freezes movement, slows time
 * to a tenth and frees the cursor.
 */
using UnityEngine;

public class Miis_Kill : MonoBehaviour
{
    public SC_FPSController fpsController;
    public GameObject loosPanel;

    private void OnCollisionStay(Collision other)
    {
        if (other.gameObject.CompareTag("kill") || other.gameObject.CompareTag("Floor"))
        {
            loosPanel.SetActive(true);
            fpsController.canMove = false;
            Time.timeScale = 0.1f;
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }
    }
}
