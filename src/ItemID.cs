/*
 * Attaches a plain integer id to a game object as a component.
 */
using UnityEngine;

public class ItemID : MonoBehaviour
{
    public int id;
}
