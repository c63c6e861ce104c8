/*
 * Lets the player carry one object at a time. E casts a ray from the camera through the mouse
 * position. Within pickUpRange it takes a Pickable object by making its Rigidbody kinematic,
 * disabling its BoxCollider and parenting it to hand. G restores physics and the collider and
 * pushes the object along the camera's forward direction. haveObject guards both keys.
 */
using UnityEngine;

public class PicUp : MonoBehaviour
{
    public float pickUpRange = 3f;
    public Transform hand;
    public float throwForce = 2f;
    public bool haveObject;
    GameObject objInHand;

    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        haveObject = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.E) && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, pickUpRange))
        {
            if (hit.transform != null && hit.transform.CompareTag("Pickable") && !haveObject)
            {
                if (hit.transform.GetComponent<Rigidbody>() != null)
                {
                    hit.transform.GetComponent<Rigidbody>().isKinematic = true;
                }

                if (hit.transform.GetComponent<BoxCollider>() != null)
                {
                    hit.transform.GetComponent<BoxCollider>().enabled = false;
                }
                // The object takes the hand's pose before parenting, so it sits exactly at the
                // hand.
                hit.transform.position = hand.position;
                hit.transform.rotation = hand.rotation;
                hit.transform.SetParent(hand);
                objInHand = hit.transform.gameObject;
                haveObject = true;
            }
            
        }
        if (Input.GetKeyDown(KeyCode.G) && haveObject)
        {
            objInHand.transform.parent = null;
            Rigidbody rb = objInHand.GetComponent<Rigidbody>();
            BoxCollider bc = objInHand.GetComponent<BoxCollider>();

            if (rb != null)
            {
                // In Impulse mode throwForce becomes a velocity change divided by mass: a force of
                // 2 on a mass of 1 gives 2 units per second.
                rb.isKinematic = false;
                // Thrown where the camera looks, as the pick-up ray is cast.
                rb.AddForce(Camera.main.transform.forward * throwForce, ForceMode.Impulse);
            }
            if (bc != null)
            {
                bc.enabled = true;
            }

            haveObject = false;
        }
    }
}
