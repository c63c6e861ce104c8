using UnityEngine;
public class FlowLogic : MonoBehaviour
{
    public float flowSpeed = 5f;
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// Pushes any CharacterController inside the trigger along this object's forward axis at
    /// flowSpeed units per second. Rigidbodies are not moved.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
       CharacterController cc = other.GetComponent<CharacterController>();

        if (cc != null)
        {
            cc.Move(transform.forward * flowSpeed * Time.deltaTime);
        }
    }
}
