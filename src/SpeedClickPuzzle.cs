/*
 * Runs a timed click-in-order puzzle: ShowPuzzle spawns buttons numbered 1 to totalButtons in
 * shuffled order, which must be clicked ascending before timeLimit runs out. Each correct click
 * hides its button; a wrong click or expired timer calls ShowPuzzle again, which respawns a new
 * layout with a fresh timer. Clicking the last number opens the door and closes the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SpeedClickPuzzle : MonoBehaviour
{
    [Header("Spawn Settings")]
    public GameObject buttonPrefab;
    public Transform container;
    public int totalButtons = 10;

    [Header("UI Settings")]
    public Slider timerSlider;
    public TextMeshProUGUI timerText;
    public GameObject puzzleUI;
    public float timeLimit = 15f;

    [Header("Game Settings")]
    public Animator doorAnimator; // НУЖНО ДЛЯ ДВЕРИ

    /// <summary>
    /// The number that must be clicked next; it runs from 1 to totalButtons + 1, the value that
    /// means a win.
    /// </summary>
    private int nextNumber = 1;
    private float timeLeft;
    private bool isActive = false;
    private List<GameObject> spawnedButtons = new List<GameObject>();

    public void ShowPuzzle()
    {
        // Without a prefab or container the puzzle does not open at all and the cursor stays
        // locked.
        if (buttonPrefab == null || container == null)
        {
            return;
        }

        ClearButtons();
        SpawnButtons();

        nextNumber = 1;
        timeLeft = timeLimit;
        isActive = true;

        puzzleUI.SetActive(true);
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;

        UpdateTimerUI();
    }

    void Update()
    {
        if (!isActive) return;

        timeLeft -= Time.deltaTime;
        UpdateTimerUI();

        // Running out of time restarts rather than closing, so the panel stays open until a win or
        // ClosePuzzle.
        if (timeLeft <= 0)
        {
            // Время вышло - рестарт
            ShowPuzzle();
        }
    }

    void UpdateTimerUI()
    {
        if (timerText != null)
            timerText.text = timeLeft.ToString("F1") + "s";

        if (timerSlider != null)
            timerSlider.value = timeLeft / timeLimit;
    }

    void SpawnButtons()
    {
        List<int> availableNumbers = new List<int>();
        for (int i = 1; i <= totalButtons; i++) availableNumbers.Add(i);

        // Fisher–Yates shuffle: each slot swaps with a random slot at or after it, since
        // Random.Range on ints excludes the upper bound.
        for (int i = 0; i < availableNumbers.Count; i++)
        {
            int temp = availableNumbers[i];
            int randomIndex = Random.Range(i, availableNumbers.Count);
            availableNumbers[i] = availableNumbers[randomIndex];
            availableNumbers[randomIndex] = temp;
        }

        foreach (int num in availableNumbers)
        {
            GameObject btnObj = Instantiate(buttonPrefab, container);
            spawnedButtons.Add(btnObj);

            TextMeshProUGUI txt = btnObj.GetComponentInChildren<TextMeshProUGUI>();
            if (txt != null) txt.text = num.ToString();

            Image img = btnObj.GetComponent<Image>();
            if (img != null)
            {
                // Each channel is at least 0.4, so the colours stay light.
                float r = Random.Range(0.4f, 1f);
                float g = Random.Range(0.4f, 1f);
                float b = Random.Range(0.4f, 1f);
                img.color = new Color(r, g, b);
            }

            // Each listener captures its own number and button object, so the click reports which
            // one was pressed.
            int currentNum = num;
            Button btn = btnObj.GetComponent<Button>();
            if (btn != null)
            {
                btn.onClick.AddListener(() => OnButtonClick(currentNum, btnObj));
            }
        }
    }

    public void OnButtonClick(int number, GameObject clickedButton)
    {
        if (!isActive) return;

        if (number == nextNumber)
        {
            clickedButton.SetActive(false);
            nextNumber++;
            // With 10 buttons, the tenth correct click makes nextNumber 11 and wins.
            if (nextNumber > totalButtons)
            {
                Win();
            }
        }
        else
        {
            ShowPuzzle(); // Ошибка - рестарт
        }
    }

    void ClearButtons()
    {
        foreach (var b in spawnedButtons)
        {
            // Entries already destroyed elsewhere compare equal to null in Unity and are skipped.
            if (b != null) Destroy(b);
        }
        spawnedButtons.Clear();
    }

    // ЭТОТ МЕТОД ОТВЕЧАЕТ ЗА ОТКРЫТИЕ ДВЕРИ
    void Win()
    {
        isActive = false; // Выключаем таймер и клики сразу

        // Анимация двери
        if (doorAnimator != null)
        {
            doorAnimator.SetTrigger("OpenDoor");
        }

        ClosePuzzle();
    }

    public void ClosePuzzle()
    {
        isActive = false;
        puzzleUI.SetActive(false);
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }
}
