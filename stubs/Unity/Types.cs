// Stand-in for the engine's value types, maths, logging and the empty types that the project names.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => $"({x:0.##}, {y:0.##})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        /// <summary>
        /// Trailing zeros are dropped here, giving (1, 0.5, 0), while Unity's Vector3.ToString
        /// keeps a fixed number of decimals.
        /// </summary>
        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
    }

    public struct Vector4 { public float x, y, z, w; }
    public struct Rect { public float x, y, width, height; }
    public struct Bounds { public Vector3 center, extents; }
    public struct Color32 { public byte r, g, b, a; }

    public struct Quaternion
    {
        public float x, y, z, w;
        public static Quaternion identity => new Quaternion { w = 1 };

        // Rotates about z, then x, then y, as the engine does.
        public static Quaternion Euler(Vector3 euler)
        {
            double r = Math.PI / 360.0;
            double cx = Math.Cos(euler.x * r), sx = Math.Sin(euler.x * r);
            double cy = Math.Cos(euler.y * r), sy = Math.Sin(euler.y * r);
            double cz = Math.Cos(euler.z * r), sz = Math.Sin(euler.z * r);
            return new Quaternion
            {
                w = (float)(cy * cx * cz + sy * sx * sz),
                x = (float)(cy * sx * cz + sy * cx * sz),
                y = (float)(sy * cx * cz - cy * sx * sz),
                z = (float)(cy * cx * sz - sy * sx * cz),
            };
        }

        public Vector3 eulerAngles
        {
            get
            {
                double ex = Math.Asin(Math.Clamp(-2.0 * (y * z - w * x), -1.0, 1.0));
                double ey = Math.Atan2(2.0 * (x * z + w * y), 1 - 2.0 * (x * x + y * y));
                double ez = Math.Atan2(2.0 * (x * y + w * z), 1 - 2.0 * (x * x + z * z));
                return new Vector3(Degrees(ex), Degrees(ey), Degrees(ez));
            }
        }

        static float Degrees(double radians)
        {
            // Here the angle is rounded to three decimals and -0 becomes 0. Unity returns
            // unrounded angles in the range 0 to 360.
            double d = Math.Round(radians * 180.0 / Math.PI, 3) % 360.0;
            return (float)(d < 0 ? d + 360.0 : d + 0.0);
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color operator -(Color c1, Color c2) => new Color(c1.r - c2.r, c1.g - c2.g, c1.b - c2.b, c1.a - c2.a);

        public static Color Lerp(Color from, Color to, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
        }

        public override string ToString() => $"RGBA({r:0.###}, {g:0.###}, {b:0.###}, {a:0.###})";
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        /// <summary>
        /// NextDouble never returns 1, so this value lies in [0, 1). Unity's Random.value can also
        /// return 1.
        /// </summary>
        public static float value => (float)random.NextDouble();
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print(message?.ToString());
        public static void LogWarning(object message) => Engine.Print("Warning: " + message);
        public static void LogException(Exception exception) => Engine.Print("Exception: " + exception);
    }

    public class Camera : Behaviour { }
    public class Canvas : Behaviour { public Camera worldCamera; }
    public class CanvasGroup : Behaviour { public float alpha = 1f; }
    public class ParticleSystem : Component { }
    public class Sprite : Object { }
    public class Gradient { }

    // A clip is a blank placeholder; the audio source reports what it plays.
    public class AudioClip : Object
    {
        /// <summary>
        /// lengthSamples, channels, frequency and stream are ignored here, so the clip holds no
        /// samples. Unity allocates them.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name };
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) => Engine.Print("Sound: " + clip.name);
    }
}
