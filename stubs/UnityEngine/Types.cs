// Stand-in for the Unity engine: values, physics bodies, rendering and sound parts, and the static services.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public float magnitude => (float)Math.Sqrt(x * x + y * y);

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }
    }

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

        public static Vector3 down => new Vector3(0, -1, 0);
        public static Vector3 one => new Vector3(1, 1, 1);

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(Vector3 a, float f)
        {
            return new Vector3(a.x * f, a.y * f, a.z * f);
        }
    }

    /// <summary>
    /// Rotations are kept as Euler angles; nothing here turns an object.
    /// </summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion identity => new Quaternion();

        public static Quaternion Euler(float x, float y, float z)
        {
            return new Quaternion { eulerAngles = new Vector3(x, y, z) };
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            a = 1;
        }

        public static Color green => new Color(0, 1, 0);
        public static Color magenta => new Color(1, 0, 1);
        public static Color red => new Color(1, 0, 0);

        public static Color operator *(Color c, float f)
        {
            return new Color(c.r * f, c.g * f, c.b * f) { a = c.a * f };
        }
    }

    public enum RigidbodyConstraints2D
    {
        None,
        FreezeAll
    }

    public class Rigidbody2D : Component
    {
        /// <summary>
        /// Velocity is a field in this stub, so velocity.y can be assigned directly; Unity's
        /// property does not allow that.
        /// </summary>
        public Vector2 velocity;
        public bool isKinematic;
        public RigidbodyConstraints2D constraints;
    }

    public class Collider2D : Component
    {
        public bool isTrigger;
        internal List<Collider2D> Touching = new List<Collider2D>();
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        /// <summary>
        /// Unity scales a collider's size with its transform; this box ignores localScale.
        /// </summary>
        internal float Bottom => transform.position.y - size.y / 2;
        internal float Top => transform.position.y + size.y / 2;

        internal bool OverlapsX(BoxCollider2D other)
        {
            return Math.Abs(transform.position.x - other.transform.position.x) < (size.x + other.size.x) / 2;
        }
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1);
    }

    public class AudioClip : Object
    {
    }

    /// <summary>
    /// Stands in for the sound device: a played clip is logged by name.
    /// </summary>
    public class AudioSource : Component
    {
        public void PlayOneShot(AudioClip clip)
        {
            Debug.Log("PlayOneShot " + clip.name);
        }
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public enum KeyCode
    {
        None,
        Escape
    }

    public static class Input
    {
        internal static KeyCode? Down;

        /// <summary>
        /// The host's part: holds the key down for the next frame.
        /// </summary>
        public static void Press(KeyCode key)
        {
            Down = key;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return Down == key;
        }
    }

    public static class Application
    {
        /// <summary>
        /// Read by the host, which ends its loop.
        /// </summary>
        public static bool QuitCalled { get; internal set; }

        public static void Quit()
        {
            // Unity's Quit closes the player; this stub only sets the flag and leaves it to the
            // host to stop.
            QuitCalled = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            // Unity writes to its log; this stub prints to standard output, where tests can
            // capture the text.
            Console.WriteLine(message);
        }
    }

    public static class Random
    {
        static System.Random Source = new System.Random();

        public static void InitState(int seed)
        {
            Source = new System.Random(seed);
        }

        public static int Range(int min, int max)
        {
            return Source.Next(min, max);
        }
    }

    public class WaitForSeconds
    {
        internal float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ContextMenuAttribute : Attribute
    {
        public readonly string menuItem;

        public ContextMenuAttribute(string itemName)
        {
            menuItem = itemName;
        }
    }
}
