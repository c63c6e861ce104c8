using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays the example's level frame by frame from standard input, one line a step, and prints a
/// status line after each.
/// </summary>
public static class Program
{
    const float Frame = 1f / 60f;

    public static void Main()
    {
        Level.Load();
        Console.WriteLine("Lines: keys (W A S D LeftShift Space E F R G K Mouse0 Alpha1..Alpha9), wait S, mouse X Y, scroll V, click NAME, type NAME TEXT.");
        Status();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string verb = words.Length > 0 ? words[0] : "";
            try
            {
                if (verb == "wait")
                {
                    for (int i = 0; i < (int)MathF.Round(Number(words[1]) / Frame); i++) Host.Step(Frame);
                }
                else if (verb == "mouse")
                {
                    Host.SetAxis("Mouse X", Number(words[1]));
                    Host.SetAxis("Mouse Y", Number(words[2]));
                    Host.Step(Frame);
                }
                else if (verb == "scroll")
                {
                    Host.SetAxis("Mouse ScrollWheel", Number(words[1]));
                    Host.Step(Frame);
                }
                else if (verb == "click")
                {
                    Named<Button>(words[1]).onClick.Invoke();
                }
                else if (verb == "type")
                {
                    Named<TMP_InputField>(words[1]).text = string.Join(" ", words.Skip(2));
                }
                else
                {
                    // The keys are held for one frame, then let go in a frame of their own, so the
                    // same key on the next line is a new press.
                    Host.Hold(words.Select(w => Enum.Parse<KeyCode>(w, true)).ToArray());
                    Host.Step(Frame);
                    Host.Hold();
                    Host.Step(Frame);
                }
            }
            catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException || e is InvalidOperationException)
            {
                Console.WriteLine("Not understood: " + line);
            }
            Status();
        }
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    static T Named<T>(string name) where T : Component =>
        UnityEngine.Object.FindObjectsOfType<T>(false).First(c => c.gameObject.name == name);

    static void Status()
    {
        var level = Level.Current;
        if (level == null || !level.player)
        {
            Console.WriteLine($"t={Time.time:0.00} scene={SceneManager.GetActiveScene().name}: the level is gone");
            return;
        }
        var open = new[] { "DeadPanel", "CodePanel", "WeaponUI", "Blood", "Parachute", "CheckPointEffect" }
            .Where(n => UnityEngine.Object.FindObjectsOfType<Transform>(false).Any(t => t.gameObject.name == n));
        string code = level.codeLock.inputField.placeholder.GetComponent<TextMeshProUGUI>().text;
        Console.WriteLine($"t={Time.time:0.00} pos={level.player.transform.position} health={level.player.heatlh:0} " +
            $"ammo={level.ammoText.text ?? "-"} cursor={Cursor.lockState} " +
            $"open=[{string.Join(", ", open)}]" + (code != null ? $" code={code}" : "") +
            $" door={(level.codeLock.animator.GetBool("OpenDoor") ? "open" : "shut")}" +
            $" enemy={(level.enemy ? level.enemy.health.ToString() : "gone")} checkpoint={GameManager.partOfTheGame}");
    }
}
