using UnityEngine;

public class aCTIVEsETTINGS : MonoBehaviour
{
    public GameObject settings;
    public bool isACTIVE;
    // Start is called before the first frame update
    void Start()
    {
        settings.SetActive(false);
        isACTIVE = false;
    }

    public void SettingsUse()
    {
        // Each call flips the panel between shown and hidden.
        isACTIVE = !isACTIVE;
        settings.SetActive(isACTIVE);
    }
}
