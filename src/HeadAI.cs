/*
 * Passes damage on a head collider to its EnemyAI as a headshot and logs it.
 */
using UnityEngine;
public class HeadAI : MonoBehaviour
{
    public EnemyAI enemyAI;

    public void TakeDamage(int damage)
    {
        if(enemyAI != null)
        {
            enemyAI.TakeDamage(damage, true);
            Debug.Log("Headshot for " + damage + " damage!");
        }
    }
}
