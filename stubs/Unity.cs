// Stand-in for the Unity engine and its Netcode package: only what the plug-in and the start call.
using System.Globalization;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 down => new Vector3(0f, -1f, 0f);

        public static Vector3 operator *(Vector3 v, float d) => new Vector3(v.x * d, v.y * d, v.z * d);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
    }

    public class Transform
    {
        public Vector3 position;
    }

    public class Component
    {
        public Transform transform = new Transform();
    }

    public class MonoBehaviour : Component
    {
    }

    public class CharacterController : Component
    {
        /// <summary>
        /// Moves by the full motion with no collision checks, unlike Unity, which stops at
        /// colliders.
        /// </summary>
        public void Move(Vector3 motion)
        {
            var p = transform.position;
            transform.position = new Vector3(p.x + motion.x, p.y + motion.y, p.z + motion.z);
        }
    }

    public static class Time
    {
        /// <summary>
        /// Settable here; in Unity Time.time is read-only and advanced by the engine.
        /// </summary>
        public static float time;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        private static Scene active;

        public static void LoadScene(string name)
        {
            active = new Scene { name = name };
        }

        public static Scene GetActiveScene()
        {
            return active;
        }
    }
}

namespace Unity.Netcode
{
    public class NetworkManager
    {
        public static NetworkManager Singleton;
        public bool IsServer;
    }

    public class NetworkBehaviour : UnityEngine.MonoBehaviour
    {
        public bool IsOwner;
    }
}
