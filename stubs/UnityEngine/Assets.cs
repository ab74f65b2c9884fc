// Stand-in for the Unity engine: textures, sprites, fonts, audio clips and sources, and the animator.
// Nothing is drawn or heard: textures keep their pixels, clips their length, the animator its state.
using System;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        private readonly Color[] _pixels;

        public int width { get; }
        public int height { get; }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            _pixels = new Color[width * height];
        }

        public void SetPixels(Color[] colors)
        {
            if (colors.Length != _pixels.Length)
            {
                throw new ArgumentException("Texture2D.SetPixels: size of data to be filled was larger than the texture.");
            }
            Array.Copy(colors, _pixels, colors.Length);
        }

        /// <summary>A pixel outside the texture is left alone.</summary>
        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && x < width && y >= 0 && y < height)
            {
                _pixels[y * width + x] = color;
            }
        }

        public Color GetPixel(int x, int y)
        {
            return _pixels[y * width + x];
        }

        public void Apply()
        {
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture };
        }
    }

    public class Font : Object
    {
    }

    /// <summary>A clip carries no samples: it plays as silence for its length.</summary>
    public class AudioClip : Object
    {
        private int _samples;
        private int _frequency;

        public float length { get { return (float)_samples / _frequency; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, _samples = lengthSamples, _frequency = frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        private double _remaining;

        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }

        /// <summary>With a clip it plays for the clip's length; without one, until Stop.</summary>
        public void Play()
        {
            isPlaying = true;
            _remaining = clip == null ? double.PositiveInfinity : clip.length;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        internal void Advance(float seconds)
        {
            _remaining -= seconds;
            if (_remaining <= 1e-9)
            {
                isPlaying = false;
            }
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>The state last played or cross-faded to.</summary>
        public string stateName { get; private set; }

        public void Play(string stateName)
        {
            this.stateName = stateName;
        }

        public void Play(string stateName, int layer)
        {
            this.stateName = stateName;
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer)
        {
            this.stateName = stateName;
        }
    }
}
