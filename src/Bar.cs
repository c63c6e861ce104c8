using UnityEngine;
using UnityEngine.UI;

public class Bar : MonoBehaviour
{
    public float helth = 100f;

    public Slider helthSlider;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // helth is capped at 100 each frame before it is shown, so the slider never goes over 100.
        if (helth > 100)
        {
            helth = 100;
        }

        helthSlider.value = helth;
    }

}
