// Stand-in for Unity's assets: Resources.Load (from Assets/Resources, see UnityEngine.StandIn.AssetStore),
// TextAsset, art placeholders (Sprite, Font, Material), AudioClip and an AudioSource that plays in
// simulated time, WWW and AssetBundle for local files and the clip placeholder, and SpriteAtlas.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            return (T)AssetStore.Load(path, typeof(T));
        }
    }

    public class TextAsset : Object
    {
        internal string content;

        public string text
        {
            get { return content; }
        }
    }

    public sealed class Sprite : Object
    {
    }

    public sealed class Material : Object
    {
        /// <summary>
        /// Ignores the value in this stub; Unity stores it on the material for its shader.
        /// </summary>
        public void SetFloat(int nameID, float value)
        {
        }
    }

    public static class Shader
    {
        static readonly List<string> ids = new List<string>();

        public static int PropertyToID(string name)
        {
            if (!ids.Contains(name))
            {
                ids.Add(name);
            }
            return ids.IndexOf(name);
        }
    }

    public enum FontStyle
    {
        Normal,
        Bold,
    }

    public struct CharacterInfo
    {
        public int advance { get; set; }
    }

    public sealed class Font : Object
    {
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size)
        {
            info = new CharacterInfo();
            // Unity reads the advance from the font's glyphs and returns false for characters not
            // in its texture. This stub always returns true and makes characters from U+2E80 up a
            // full size wide and others half, rounded up. For example, size 15 gives 15 or 8.
            info.advance = ch >= 0x2E80 ? size : (size + 1) / 2;
            return true;
        }

        /// <summary>
        /// Does nothing here; Unity adds the glyphs to the font texture.
        /// </summary>
        public void RequestCharactersInTexture(string characters, int size, FontStyle style)
        {
        }
    }

    public sealed class AudioClip : Object
    {
        [SerializeField]
        internal float lengthValue;

        public float length
        {
            get { return lengthValue; }
        }
    }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField]
        AudioClip m_Clip;
        [SerializeField]
        float m_Volume = 1;
        float timeValue;
        float delay;
        bool playing;
        readonly List<float> oneShots = new List<float>();

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = value; }
        }

        public float time
        {
            get { return timeValue; }
            set { timeValue = value; }
        }

        public bool isPlaying
        {
            get { return (playing && m_Clip != null) || oneShots.Count > 0; }
        }

        public void Play()
        {
            playing = true;
            delay = 0;
        }

        public void PlayDelayed(float delay)
        {
            playing = true;
            this.delay = delay;
        }

        public void Pause()
        {
            playing = false;
        }

        public void Stop()
        {
            playing = false;
            timeValue = 0;
            oneShots.Clear();
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null)
            {
                Debug.LogWarning("PlayOneShot was called with a null AudioClip.");
                return;
            }
            oneShots.Add(clip.length);
        }

        internal void Tick(float deltaTime)
        {
            if (!enabled || !go.activeInHierarchy)
            {
                Stop();
                return;
            }
            for (int i = oneShots.Count - 1; i >= 0; i--)
            {
                oneShots[i] -= deltaTime;
                if (oneShots[i] <= 0)
                {
                    oneShots.RemoveAt(i);
                }
            }
            if (!playing || m_Clip == null)
            {
                return;
            }
            if (delay > 0)
            {
                delay -= deltaTime;
                return;
            }
            timeValue += deltaTime;
            if (timeValue >= m_Clip.length)
            {
                playing = false;
                timeValue = 0;
            }
        }
    }

    public class WWW
    {
        readonly int startFrame = Time.frameCount;
        readonly byte[] data;
        readonly string errorText;

        public WWW(string url)
        {
            // Unlike Unity's WWW, only local files are read, synchronously, and a non-file URL is
            // used as a plain path. The request reports done one frame after it was created.
            string path = url.StartsWith("file://") ? new Uri(url).LocalPath : url;
            if (!File.Exists(path))
            {
                errorText = "Couldn't open file " + path;
            }
            else
            {
                data = File.ReadAllBytes(path);
            }
        }

        public bool isDone
        {
            get { return Time.frameCount > startFrame; }
        }

        public float progress
        {
            get { return isDone ? 1 : 0; }
        }

        public string error
        {
            get { return errorText; }
        }

        public byte[] bytes
        {
            get { return data ?? new byte[0]; }
        }

        public string text
        {
            get { return data == null ? string.Empty : new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF'); }
        }

        public AssetBundle assetBundle
        {
            // Unlike a real bundle, the file is read as text through AssetStore.ReadClip and gives
            // a bundle holding one AudioClip, or null when no clip can be read.
            get { return data == null ? null : AssetBundle.FromText(text); }
        }

        /// <summary>Holds nothing native here: the read file is plain managed memory.</summary>
        public void Dispose()
        {
        }
    }

    public sealed class AssetBundle : Object
    {
        Object[] assets;

        internal static AssetBundle FromText(string text)
        {
            AudioClip clip = AssetStore.ReadClip(text);
            if (clip == null)
            {
                return null;
            }
            AssetBundle bundle = new AssetBundle();
            bundle.objectName = clip.name;
            bundle.assets = new Object[] { clip };
            return bundle;
        }

        public T[] LoadAllAssets<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (Object asset in assets)
            {
                if (asset is T)
                {
                    found.Add((T)asset);
                }
            }
            return found.ToArray();
        }

        public AssetBundleRequest LoadAllAssetsAsync<T>() where T : Object
        {
            T[] found = LoadAllAssets<T>();
            return new AssetBundleRequest(found.Length > 0 ? found[0] : null);
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            return new AssetBundleCreateRequest(File.Exists(path) ? FromText(File.ReadAllText(path)) : null);
        }
    }

    public sealed class AssetBundleCreateRequest : AsyncOperation
    {
        readonly AssetBundle bundle;

        internal AssetBundleCreateRequest(AssetBundle bundle)
        {
            this.bundle = bundle;
        }

        public AssetBundle assetBundle
        {
            get { return bundle; }
        }
    }

    public sealed class AssetBundleRequest : AsyncOperation
    {
        readonly Object loaded;

        internal AssetBundleRequest(Object loaded)
        {
            this.loaded = loaded;
        }

        public Object asset
        {
            get { return loaded; }
        }
    }
}

namespace UnityEngine.U2D
{
    public sealed class SpriteAtlas : Object
    {
        [SerializeField]
        string[] sprites = new string[0];

        public Sprite GetSprite(string name)
        {
            return Array.IndexOf(sprites, name) >= 0 ? AssetStore.Placeholder<Sprite>(name) : null;
        }
    }
}
