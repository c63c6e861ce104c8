/*
 * Runs a code-entry panel that opens a door and shuts down two vents. ShowPuzzle freezes the
 * player, clears and focuses the field and frees the cursor. ConfirmCode compares the typed text
 * with correctCode exactly, so case and spaces count. A match runs Win, which stops the vent
 * effects, sounds and animations, plays the clip, triggers the door and hides the panel through
 * ClosePuzzle. A mismatch clears the field and shows a message in the placeholder.
 */
using UnityEngine;
using TMPro;
public class CodeLock : MonoBehaviour
{
    public GameObject vent1;
    public GameObject vent2;
    public GameObject air1;
    public GameObject air2;
    public GameObject vfx1;
    public GameObject vfx2;
    public Animator animator;
    public AudioSource audioSource;
    public AudioClip audioClip;
    public SC_FPSController sC_FPSController;
    public string correctCode = "1234";
    public GameObject puzzleUI;
    public TMP_InputField inputField;


    public void ShowPuzzle()
    {
        sC_FPSController.canMove = false;
        puzzleUI.SetActive(true);
        inputField.text = "";
        inputField.ActivateInputField();
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }

    public void ConfirmCode()
    {
        if (inputField.text == correctCode)
        {
            Win();
        }
        else
        {
            inputField.text = "";
            // The placeholder is only visible while the field is empty, which the line above
            // ensures.
            inputField.placeholder.GetComponent<TextMeshProUGUI>().text = "WRONG!";
            inputField.ActivateInputField();
        }
    }

    private void Win()
    {
        sC_FPSController.canMove = true;
        vfx1.SetActive(false);
        vfx2.SetActive(false);
        air1.SetActive(false);
        air2.SetActive(false);
        vent1.GetComponent<Animator>().SetTrigger("StopVent");
        vent2.GetComponent<Animator>().SetTrigger("StopVent");
        vent1.GetComponent<AudioSource>().enabled = false;
        vent2.GetComponent<AudioSource>().enabled = false;
        audioSource.PlayOneShot(audioClip);
        animator.SetTrigger("OpenDoor");

        ClosePuzzle(); // Закрываем интерфейс после победы
    }

    public void ClosePuzzle()
    {
        sC_FPSController.canMove = true;
        puzzleUI.SetActive(false);
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }
}
