// Stand-in for the Unity engine (not Unity): animators, sound, cameras, renderers and particles,
// with nothing drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Keeps the named values it is given; there is no state machine.</summary>
    public class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, bool> values = new Dictionary<string, bool>();

        public void SetTrigger(string name) => values[name] = true;
        public void SetBool(string name, bool value) => values[name] = value;
        public bool GetBool(string name) => values.TryGetValue(name, out var v) && v;
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;

        /// <summary>Nothing is heard; the host's list of played clips records it.</summary>
        public void PlayOneShot(AudioClip clip) => Host.played.Add(clip);
    }

    public class Camera : Behaviour
    {
        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main => Object.FindObjectsOfType<Camera>(false).FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        /// <summary>There is no screen: the ray leaves the camera along its forward.</summary>
        public Ray ScreenPointToRay(Vector3 position) => new Ray(transform.position, transform.forward);
    }

    public class LineRenderer : Behaviour
    {
        Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class MeshRenderer : Behaviour { }

    public struct ParticleCollisionEvent
    {
        public Component colliderComponent;
    }

    /// <summary>Particles are not simulated; the host reports their hits.</summary>
    public class ParticleSystem : Component
    {
        [NonSerialized] internal readonly List<ParticleCollisionEvent> hits = new List<ParticleCollisionEvent>();

        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;

        public int GetCollisionEvents(GameObject go, List<ParticleCollisionEvent> collisionEvents)
        {
            collisionEvents.Clear();
            collisionEvents.AddRange(hits.Where(h => h.colliderComponent.gameObject == go));
            return collisionEvents.Count;
        }
    }

    /// <summary>Editor drawing only: nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
