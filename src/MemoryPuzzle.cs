using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI; // Для кнопок
using TMPro;          // Для текста

public class MemoryPuzzle : MonoBehaviour
{
    [Header("Настройки UI")]
    public GameObject puzzleUI;
    public List<Button> buttons;
    public TextMeshProUGUI roundText; // Текст для показа "Раунд 1/3"

    public int totalRounds = 3;       // СКОЛЬКО РАУНДОВ ПРОЙТИ
    public int startSequenceLength = 3; // Длина первого раунда
    public float showDelay = 0.5f;    // Начальная скорость
    [Header("Настройки сложности")]
    public Animator doorAnimator;

    private List<int> sequence = new List<int>();
    private int step = 0;
    private int currentRound = 1;     // Текущий раунд
    private bool isInputAllowed = false;

    // Вызывается двери
    public void ShowPuzzle()
    {
        // A playback still running is stopped, and its lit button cleared, before the new sequence.
        StopAllCoroutines();
        foreach (Button button in buttons)
            button.image.color = Color.white;
        puzzleUI.SetActive(true);
        currentRound = 1; // Начинаем с первого
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        StartNewRound();
    }

    /// <summary>
    /// Each round resets progress and blocks input before generating a sequence one longer than the
    /// last round.
    /// </summary>
    private void StartNewRound()
    {
        step = 0;
        isInputAllowed = false;

        // Обновляем текст раунда
        if (roundText != null)
            roundText.text = $"Раунд {currentRound}/{totalRounds}";

        // Генерируем длину в зависимости от раунда (1 раунд = 3 круга, 2 раунд = 4 круга...)
        GenerateSequence(startSequenceLength + (currentRound - 1));
        // Input stays blocked until PlaySequence finishes, so clicks made during playback are
        // ignored.
        StartCoroutine(PlaySequence());
    }

    /// <summary>
    /// Values may repeat, since each entry is drawn independently from 0 to buttons.Count - 1.
    /// </summary>
    private void GenerateSequence(int length)
    {
        sequence.Clear();
        for (int i = 0; i < length; i++)
            sequence.Add(Random.Range(0, buttons.Count));
    }

    IEnumerator PlaySequence()
    {
        // Short pause before playback so the player can look over the grid after the panel opens.
        yield return new WaitForSeconds(0.8f);

        // Ускоряем показ с каждым раундом (делим на 1 + 0.2 за каждый раунд)
        float currentDelay = showDelay / (1f + (currentRound - 1) * 0.2f);

        foreach (int index in sequence)
        {
            buttons[index].image.color = Color.yellow;
            yield return new WaitForSeconds(currentDelay);
            buttons[index].image.color = Color.white;
            yield return new WaitForSeconds(currentDelay * 0.5f);
        }
        isInputAllowed = true;
    }

    // Привязываем к кнопкам OnClick
    public void OnPlayerClick(int index)
    {
        if (!isInputAllowed) return;

        // step always stays below sequence.Count here, because reaching the end either ends input
        // or starts a new round that resets step.
        if (index == sequence[step])
        {
            step++;
            if (step >= sequence.Count)
            {
                // Проверяем: это был последний раунд или еще есть?
                if (currentRound >= totalRounds)
                {
                    // Input is turned off at once so clicks during the one second before Win
                    // cannot restart the puzzle.
                    isInputAllowed = false;
                    Invoke("Win", 1f);
                }
                else
                {
                    currentRound++;    // Увеличиваем номер раунда
                    StartNewRound();   // Запускаем следующий раунд
                }
            }
        }
        else
        {
            Debug.Log("Ошибка! Начинаем заново.");
            // A wrong click restarts from round 1 with a new sequence, rather than replaying the
            // current round.
            ShowPuzzle(); // Перезапуск с 1-го раунда
        }
    }

    private void Win()
    {
        isInputAllowed = false;
        doorAnimator.SetTrigger("OpenDoor");
        ClosePuzzle();
    }

    public void ClosePuzzle()
    {
        // Stops any playback still running so it cannot unlock input after the panel has closed.
        StopAllCoroutines();
        puzzleUI.SetActive(false);
        Cursor.lockState = CursorLockMode.Locked; // Блокируем мышь обратно
        Cursor.visible = false;
    }
}
