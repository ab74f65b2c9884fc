// Stand-in for the Unity engine: value types and static services (input, time, maths, random, log,
// application), with only the members that src/, the start and the tests call.
using System;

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

        /// <summary>
        /// Only a getter here; Unity's Vector3 indexer also has a setter.
        /// </summary>
        public float this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return x;
                    case 1: return y;
                    case 2: return z;
                    default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
                }
            }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(float d, Vector3 a)
        {
            return new Vector3(d * a.x, d * a.y, d * a.z);
        }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public Color(float r, float g, float b) : this(r, g, b, 1f)
        {
        }

        public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
    }

    public enum KeyCode
    {
        None,
        Return,
        Escape,
        Space,
        LeftArrow,
        RightArrow
    }

    public static class Input
    {
        internal static KeyCode down;

        /// <summary>True only in the frame in which the key went down.</summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return key != KeyCode.None && key == down;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public static class Mathf
    {
        public static float Abs(float f)
        {
            return Math.Abs(f);
        }

        public static int CeilToInt(float f)
        {
            return (int)Math.Ceiling(f);
        }

        public static float Min(float a, float b)
        {
            return a < b ? a : b;
        }
    }

    public static class Random
    {
        private static System.Random _random = new System.Random();

        /// <summary>
        /// Reseeds System.Random, so a given seed yields another sequence here than in Unity.
        /// </summary>
        public static void InitState(int seed)
        {
            _random = new System.Random(seed);
        }

        /// <summary>
        /// Unity's float Range can return max; this stub never does, as NextDouble stays below 1.
        /// </summary>
        public static float Range(float min, float max)
        {
            return min + (float)_random.NextDouble() * (max - min);
        }

        // The integer form leaves max out.
        public static int Range(int min, int max)
        {
            return _random.Next(min, max);
        }
    }

    public static class Debug
    {
        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }
    }

    public static class Application
    {
        /// <summary>
        /// Only raises a flag for EngineLoop, where Unity would quit the running application.
        /// </summary>
        public static void Quit()
        {
            EngineLoop.QuitRequested = true;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TextAreaAttribute : Attribute
    {
    }
}
