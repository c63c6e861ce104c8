/*
 * Runs a sum puzzle: each AddNumber call adds to a running total shown as text, reaching targetSum
 * opens the door a second later, and going past it resets the total.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
public class MathBalance : MonoBehaviour
{
    public GameObject puzzleUI;
    public Animator doorAnimator;
    public TextMeshProUGUI sumText;

    public int targetSum = 21;
    private int currentSum = 0;

    public void ShowPuzzle()
    {
        currentSum = 0;
        sumText.text = "0";
        puzzleUI.SetActive(true);
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }

    public void AddNumber(int value)
    {
        currentSum += value;
        sumText.text = currentSum.ToString();

        // With targetSum 21, adding 10, 8 and 3 wins; adding 10, 8 and 5 gives 23, which resets
        // the sum to 0.
        if (currentSum == targetSum)
        {
            Invoke("Win", 1f); // Задержка 1 сек, чтобы увидеть результат
        }
        else if (currentSum > targetSum)
        {
            currentSum = 0; // Перебор - сброс
        }
    }

    private void Win()
    {
        doorAnimator.SetTrigger("OpenDoor");
        ClosePuzzle();
    }

    public void ClosePuzzle()
    {
        puzzleUI.SetActive(false);
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }
}
