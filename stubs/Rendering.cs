// Stand-in for the Unity engine's rendering side: LineRenderer (points kept, nothing drawn),
// Material, Sprite, Texture2D with ImageConversion.LoadImage (reads a PNG's or JPEG's size),
// and LineUtility.Simplify (Ramer-Douglas-Peucker).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity's Material cannot be built without a shader or another material; this one has a
    /// parameterless constructor and holds no properties.
    /// </summary>
    public class Material : Object { }

    public class Sprite : Object { }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public static class ImageConversion
    {
        /// <summary>Takes the width and height from PNG or JPEG data; false for anything else.</summary>
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            // No pixels are decoded and the texture holds none, whereas Unity's LoadImage fills
            // the texture with the image's pixels.
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                tex.width = BigEndian(data, 16, 4);
                tex.height = BigEndian(data, 20, 4);
                return true;
            }
            if (data.Length > 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                for (int i = 2; i + 9 < data.Length;)
                {
                    if (data[i] != 0xFF) return false;
                    byte marker = data[i + 1];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        tex.height = BigEndian(data, i + 5, 2);
                        tex.width = BigEndian(data, i + 7, 2);
                        return true;
                    }
                    i += 2 + BigEndian(data, i + 2, 2);
                }
            }
            return false;
        }

        static int BigEndian(byte[] d, int at, int n)
        {
            int v = 0;
            for (int i = 0; i < n; i++) v = (v << 8) | d[at + i];
            return v;
        }
    }

    public class LineRenderer : Component
    {
        List<Vector3> points = new List<Vector3>();
        public float startWidth = 1, endWidth = 1;
        public Color startColor = Color.white, endColor = Color.white;
        public Material material;

        public int positionCount
        {
            get => points.Count;
            set
            {
                while (points.Count < value) points.Add(Vector3.zero);
                if (value < points.Count) points.RemoveRange(Math.Max(0, value), points.Count - Math.Max(0, value));
            }
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= points.Count)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            points[index] = position;
        }

        public Vector3 GetPosition(int index) => index >= 0 && index < points.Count ? points[index] : Vector3.zero;

        public int GetPositions(Vector3[] positions)
        {
            int n = Math.Min(positions.Length, points.Count);
            points.CopyTo(0, positions, 0, n);
            return n;
        }

        /// <summary>Points past positionCount are ignored, as Unity's are.</summary>
        public void SetPositions(Vector3[] positions)
        {
            for (int i = 0; i < Math.Min(positions.Length, points.Count); i++) points[i] = positions[i];
        }
    }

    public static class LineUtility
    {
        public static void Simplify(List<Vector3> points, float tolerance, List<Vector3> pointsToKeep)
        {
            pointsToKeep.Clear();
            if (points.Count == 0) return;
            var keep = new bool[points.Count];
            keep[0] = keep[points.Count - 1] = true;
            Reduce(points, 0, points.Count - 1, tolerance, keep);
            for (int i = 0; i < points.Count; i++)
                if (keep[i]) pointsToKeep.Add(points[i]);
        }

        static void Reduce(List<Vector3> p, int first, int last, float tolerance, bool[] keep)
        {
            if (last <= first + 1) return;
            float max = 0;
            int at = first;
            for (int i = first + 1; i < last; i++)
            {
                float d = DistanceToSegment(p[i], p[first], p[last]);
                if (d > max) { max = d; at = i; }
            }
            if (max <= tolerance) return;
            keep[at] = true;
            Reduce(p, first, at, tolerance, keep);
            Reduce(p, at, last, tolerance, keep);
        }

        static float DistanceToSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            var ab = b - a;
            float len = ab.sqrMagnitude;
            if (len < 1e-12f) return Vector3.Distance(p, a);
            float t = Mathf.Clamp01(Vector3.Dot(p - a, ab) / len);
            return Vector3.Distance(p, a + ab * t);
        }
    }
}
