// Stands in for the Unity engine so that the game's scripts run here: math, time, logging, sound,
// renderers, UI text and scene loading, each only as far as the scripts and the host call them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);

        public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object other) => other is Vector3 vector && vector == this;
        public override int GetHashCode() => (x, y, z).GetHashCode();
        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";

        /// <summary>
        /// Moves at most maxDistanceDelta toward target, landing exactly on it once within reach.
        /// </summary>
        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            float dx = target.x - current.x, dy = target.y - current.y, dz = target.z - current.z;
            float distance = (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
            if (distance <= maxDistanceDelta)
            {
                return target;
            }
            float step = maxDistanceDelta / distance;
            return new Vector3(current.x + dx * step, current.y + dy * step, current.z + dz * step);
        }
    }

    /// <summary>
    /// Keeps the Euler angles it was made from; nothing here turns them into a rotation.
    /// </summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion Euler(Vector3 euler) => new Quaternion { eulerAngles = euler };
    }

    public static class Random
    {
        private static readonly System.Random _random = new System.Random();

        // Like Unity's integer Range, max is never returned.
        public static int Range(int min, int max) => _random.Next(min, max);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public class WaitForEndOfFrame
    {
    }

    public class Collider : Component
    {
    }

    public class AudioSource : Component
    {
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
            Debug.Log("Sound: " + name);
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        private readonly Dictionary<int, float> _weights = new Dictionary<int, float>();

        public void SetBlendShapeWeight(int index, float value) => _weights[index] = value;
        public float GetBlendShapeWeight(int index) => _weights.TryGetValue(index, out float value) ? value : 0;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class Sprite : Object
    {
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The build settings: the host puts the builder of scene i at index i.
        public static Action[] sceneBuilders = new Action[0];

        /// <summary>
        /// Drops every object, builds scene sceneBuildIndex, then wakes its active behaviours.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            GameObject._all.Clear();
            sceneBuilders[sceneBuildIndex]();
            GameObject.Awake(GameObject._all.ToList());
        }
    }
}
