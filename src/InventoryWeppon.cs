using UnityEngine;

/// <summary>
/// Shows at most one weapon from weppons at a time. weponsHave is read at the same indexes, so it
/// must be at least as long as weppons.
/// </summary>
public class InventoryWeppon : MonoBehaviour {
    public int wepponID;
    public bool[] weponsHave; // Массив для отслеживания, какие оружия у игрока есть
    public GameObject[] weppons; // Массив с GameObjects всех видов оружия
    public GameObject gameUI; // UI игрока

    [System.Serializable]
    public struct WeaponTransformData {
        public Vector3 localPosition;
        public Quaternion localRotation;
        public Vector3 localScale;
    }

    private WeaponTransformData[] initialTransforms; // Массив для сохранения трансформаций оружия

    private bool inHand; // Состояние, в руке ли оружие

    void Start() {
        // Инициализация массива трансформаций
        initialTransforms = new WeaponTransformData[weppons.Length];

        // Сохраняем начальные трансформации всех видов оружия
        SaveInitialTransforms();

        gameUI.SetActive(false); // Скрыть UI при старте
        AutoDisable(); // Отключить все оружия при старте
    }

    // Сохранение трансформаций всех оружий
    private void SaveInitialTransforms() {
        for (int i = 0; i < weppons.Length; i++) {
            if (weppons[i] != null) {
                initialTransforms[i].localPosition = weppons[i].transform.localPosition;
                initialTransforms[i].localRotation = weppons[i].transform.localRotation;
                initialTransforms[i].localScale = weppons[i].transform.localScale;
            }
        }
    }

    // Возврат изначальной трансформации выбранного оружия
    private void ResetWeaponTransform(int id) {
        // Null slots are skipped here and in AutoDisable, so empty entries in weppons are
        // tolerated.
        if (weppons[id] != null) {
            weppons[id].transform.localPosition = initialTransforms[id].localPosition;
            weppons[id].transform.localRotation = initialTransforms[id].localRotation;
            weppons[id].transform.localScale = initialTransforms[id].localScale;
        }
    }

    void Update() {
        // Проверка клавиш от 1 до 9 для выбора оружия
        for (int i = 0; i < weppons.Length; i++) {
            // Index i maps to digit key i+1, so index 0 is key 1.
            if (Input.GetKeyDown(KeyCode.Alpha1 + i)) {
                SelectWeapon(i);
            }
        }

        // Проверка скролла колесиком мыши
        float scrollInput = Input.GetAxis("Mouse ScrollWheel");
        if (scrollInput != 0) {
            int scrollDirection = scrollInput > 0 ? 1 : -1;
            int nextWepponID = wepponID;

            for (int i = 0; i < weppons.Length; i++) {
                // Adding the length before % keeps the index non-negative when scrolling down. For
                // example, with 4 weapons at id 0 going down: (0 - 1 + 4) % 4 = 3.
                nextWepponID = (nextWepponID + scrollDirection + weppons.Length) % weppons.Length;

                // The loop checks each slot once and lands on the current weapon last. If that is
                // the only one owned, it selects itself, and selecting the held weapon puts it
                // away.
                if (weponsHave[nextWepponID]) {
                    SelectWeapon(nextWepponID);
                    break;
                }
            }
        }
    }

    // Выбор оружия
    void SelectWeapon(int id) {
        if (id >= 0 && id < weppons.Length && weponsHave[id]) {
            // Pressing the key of the held weapon puts it away. wepponID is kept, so scrolling
            // continues from it.
            if (wepponID == id && inHand) {
                // Отмена выбора оружия, если оно уже выбрано
                inHand = false;
            } else {
                wepponID = id;
                inHand = true;
                // Restores the transform saved at Start, undoing any local offsets left from when
                // it was last held.
                ResetWeaponTransform(id);
            }

            ApplyWeaponState();
        }
    }

    // Применение состояния оружия
    void ApplyWeaponState() {
        // Hide everything first so switching never leaves two weapons shown.
        AutoDisable();

        if (inHand) {
            weppons[wepponID].SetActive(true); // Активируем выбранное оружие
            gameUI.SetActive(true); // Включить UI игрока
        } else {
            gameUI.SetActive(false); // Скрыть UI игрока, если не в руке
        }
    }

    // Отключение всех оружий
    void AutoDisable() {
        for (int i = 0; i < weppons.Length; i++) {
            if (weppons[i] != null) {
                weppons[i].SetActive(false); // Скрыть каждое оружие
            }
        }
    }
}
