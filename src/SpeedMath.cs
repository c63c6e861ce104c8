using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class SpeedMath : MonoBehaviour
{
    [Header("Настройки UI")]
    public GameObject puzzleUI;
    public TextMeshProUGUI exampleText;
    public TMP_InputField inputField;   // Поле ввода TextMeshPro
    public TextMeshProUGUI timerText;   // Для отображения секунд
    public Slider timerSlider;          // (Опционально) Ползунок времени

    public int difficulty = 1;          // Сложность (макс число в примерах)
    public int neededCorrect = 5;       // Сколько примеров надо решить
    public float timeLimit = 20f;       // Время в секундах
    [Header("Настройки игры")]
    public Animator doorAnimator;       // Дверь

    private int currentCorrect = 0;     // Решено примеров
    private int currentResult;          // Правильный ответ на текущий пример
    private float timeLeft;
    private bool isGameActive = false;

    public SC_FPSController sC_FPSController;
    // Вызывается из FPS контроллера
    public void ShowPuzzle()
    {
        // Player movement is frozen while typing, so keyboard input does not also walk the
        // character.
        sC_FPSController.canMove = false;
        currentCorrect = 0;
        timeLeft = timeLimit;
        isGameActive = true;

        puzzleUI.SetActive(true);
        inputField.text = "";
        inputField.ActivateInputField(); // Автоматически ставим курсор в поле ввода

        GenerateExample();

        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }

    void Update()
    {
        if (!isGameActive) return;

        // Отсчет времени
        timeLeft -= Time.deltaTime;

        // Обновление UI таймера
        if (timerText != null) timerText.text = Mathf.Ceil(timeLeft).ToString();
        // Slider fraction goes from 1 to 0; timeLimit must not be zero.
        if (timerSlider != null) timerSlider.value = timeLeft / timeLimit;

        // Если время вышло - игра окончена
        if (timeLeft <= 0)
        {
            // Timeout closes the puzzle with no door opening; the player has to reopen it to try
            // again.
            GameOver();
        }
    }

    void GenerateExample()
    {
        // Генерируем два числа
        int a = Random.Range(1, 10 * difficulty);
        int b = Random.Range(1, 10 * difficulty);

        // Запоминаем правильный ответ
        currentResult = a + b;

        // Выводим пример. Например: 15 + 23 = ?
        exampleText.text = $"{a} + {b} = ?  ({currentCorrect}/{neededCorrect})";

        // Очищаем поле ввода для следующего примера
        inputField.text = "";
        // Focus is given back to the field after every example so the player can keep typing
        // without clicking.
        inputField.ActivateInputField();
    }

    // Привязываем метод Проверка Ответа к кнопке на UI или к событию OnEndEdit у инпут поля
    public void CheckAnswer()
    {
        if (!isGameActive) return;

        int userAnswer;
        // Пробуем преобразовать текст в число
        if (int.TryParse(inputField.text, out userAnswer))
        {
            // Wrong or non-numeric answers only replace the example; they never reduce the count,
            // and only the timer ends the run.
            if (userAnswer == currentResult)
            {
                // ПРАВИЛЬНО
                currentCorrect++;

                // Если все примеры решены - победа
                if (currentCorrect >= neededCorrect)
                {
                    Win();
                }
                else
                {
                    // Иначе новый пример
                    GenerateExample();
                }
            }
            else
            {
                // НЕПРАВИЛЬНО
                GenerateExample(); // За ошибку - новый пример
            }
        }
        else
        {
            // Если ввели не цифры - новый пример
            GenerateExample();
        }
    }

    void Win()
    {
        sC_FPSController.canMove = true;
        isGameActive = false;
        doorAnimator.SetTrigger("OpenDoor");
        ClosePuzzle();
    }

    void GameOver()
    {
        sC_FPSController.canMove = true;
        isGameActive = false;
        Debug.Log("Время вышло!");
        ClosePuzzle();
    }

    public void ClosePuzzle()
    {
        sC_FPSController.canMove = true;
        isGameActive = false;
        puzzleUI.SetActive(false);
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }
}
