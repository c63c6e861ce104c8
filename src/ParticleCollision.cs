/*
 * Calls Extinguish on each ExtinguishableFire component that this object's particles collide with,
 * walking every collision event reported for the collided object.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleCollision : MonoBehaviour
{
    private List<ParticleCollisionEvent> m_CollisionEvents = new List<ParticleCollisionEvent>();
    private ParticleSystem m_ParticleSystem;


    private void Start()
    {
        m_ParticleSystem = GetComponent<ParticleSystem>();
    }


    private void OnParticleCollision(GameObject other)
    {
        // The list is reused between calls, and the loop is bounded by the returned count for this
        // object.
        int collisionEventsCount = m_ParticleSystem.GetCollisionEvents(other, m_CollisionEvents);

        for (int i = 0; i < collisionEventsCount; i++)
        {
            var extinguishable = m_CollisionEvents[i].colliderComponent.GetComponent<ExtinguishableFire>();

            if (extinguishable != null)
            {
                extinguishable.Extinguish();
            }
        }
    }
}
