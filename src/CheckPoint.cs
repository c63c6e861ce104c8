/*
 * Pairs a level part number with the transform a respawn uses.
 */
using UnityEngine;
public class CheckPoint : MonoBehaviour
{
    public int lvPart;
    public Transform spawnPoint;

}
