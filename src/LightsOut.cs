using UnityEngine;
using UnityEngine.UI;

public class LightsOut : MonoBehaviour
{
    public GameObject puzzleUI; // UI с сеткой
    public Animator doorAnimator; // Дверь

    public Image[] lights; // Кнопки 3x3

    // Этот метод вызывает SC_FPSController при клике на дверь
    public void ShowPuzzle()
    {
        puzzleUI.SetActive(true);
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        // Сброс цвета на белый
        foreach (Image l in lights) l.color = Color.white;
    }

    public void ToggleLight(int index)
    {
        // Меняем цвет самой кнопки
        Toggle(index);

        // Соседи (Левый, Правый, Верх, Низ)
        if (index % 3 != 0) Toggle(index - 1);
        if (index % 3 != 2) Toggle(index + 1);
        if (index >= 3) Toggle(index - 3);
        // Row check: index 6 to 8 is the bottom row and has no cell below it.
        if (index <= 5) Toggle(index + 3);

        CheckWin();
    }

    private void Toggle(int i)
    {
        // Anything not exactly white turns green, so an inspector tint other than white counts as
        // lit after one press.
        lights[i].color = (lights[i].color == Color.white) ? Color.green : Color.white;
    }

    private void CheckWin()
    {
        // Если все кнопки зеленые - победа
        foreach (Image l in lights)
        {
            // A win needs every light green; the exact Color comparison works because only white
            // and green are ever assigned.
            if (l.color == Color.white) return;
        }
        Win();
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
