// A plain stand-in for the Unity engine, which can't be had here: only the members that
// src/Struct.cs and its callers use. Images are decoded with StbImageSharp; nothing is rendered.
using System;
using StbImageSharp;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 one => new Vector2(1f, 1f);
        public static Vector2 operator /(Vector2 v, float d) => new Vector2(v.x / d, v.y / d);
    }

    public struct Rect
    {
        public float width, height;
        public Rect(float x, float y, float width, float height) { this.width = width; this.height = height; }
    }

    public class Texture2D
    {
        public int width { get; private set; }
        public int height { get; private set; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        public bool LoadImage(byte[] data)
        {
            ImageResult image;
            try { image = ImageResult.FromMemory(data); }
            catch (Exception) { return false; }
            width = image.Width;
            height = image.Height;
            return true;
        }

        // Uploading to and compressing on the GPU is a renderer's work, which this stand-in has none of.
        public void Apply() { }
        public void Compress(bool highQuality) { }
    }

    public class Sprite
    {
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { rect = rect };
    }

    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
    }
}
