// Stand-in for Unity's Resources, SceneManager and asset types. A GameObject path loads the prefab
// file src/Resources/<path>.prefab; the art is absent, so any art path gives a blank placeholder
// named after the path; a TextAsset with a file under Resources gives its text.
using System;
using System.IO;
using StandIn;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8, RGB24, RGBA32, ARGB32 }
    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
        public Rect rect { get; internal set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { name = texture != null ? texture.name : "", texture = texture, rect = rect };
        }
    }
    public class Texture : Object
    {
        public virtual int width { get; set; } = 1;
        public virtual int height { get; set; } = 1;
    }
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D() { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        /// <summary>Nothing is drawn, so reading the screen gives a blank texture.</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) { }
        public void Apply() { }
        /// <summary>
        /// Any non-null data counts as loaded and the texture keeps its size; Unity decodes PNG or
        /// JPG data, resizes the texture and returns false when the bytes are not an image.
        /// </summary>
        public bool LoadImage(byte[] data) { return data != null; }
    }
    public class Material : Object
    {
        readonly System.Collections.Generic.Dictionary<string, object> props = new System.Collections.Generic.Dictionary<string, object>();
        public Color color { get; set; } = Color.white;
        public Shader shader { get; set; } = new Shader();
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public void SetColor(string name, Color value) { props[name] = value; }
        public void SetTexture(string name, Texture value) { props[name] = value; }
        public void SetFloat(string name, float value) { props[name] = value; }
        public Texture GetTexture(string name) { object v; return props.TryGetValue(name, out v) ? v as Texture : null; }
        public float GetFloat(string name) { object v; return props.TryGetValue(name, out v) && v is float f ? f : 0f; }
    }
    /// <summary>A shader: nothing is drawn, so it is only a handle a material carries.</summary>
    public class Shader : Object { }
    public class Font : Object { }
    public class AudioClip : Object { }
    public class TextAsset : Object
    {
        public string text { get; internal set; } = "";
        /// <summary>
        /// Gives the UTF-8 encoding of the text read from the file, so bytes that are not valid
        /// text do not come back as stored; Unity gives the file's raw bytes.
        /// </summary>
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
    }

    public static class Resources
    {
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            if (type == typeof(Object) || type == typeof(GameObject))
            {
                var prefab = Prefabs.Load(path);
                if (prefab != null || type == typeof(GameObject)) return prefab;
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                var file = Prefabs.FindFile(path, ".txt", ".json", ".sql", ".bytes", ".csv");
                if (file != null) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
                if (type == typeof(Object)) return null;
            }
            return Placeholder(path, type);
        }
        static Object Placeholder(string path, Type type)
        {
            var o = (Object)Activator.CreateInstance(type == typeof(Texture) ? typeof(Texture2D) : type, true);
            o.name = Path.GetFileName(path);
            if (o is Sprite s) s.texture = new Texture2D { name = s.name };
            return o;
        }
        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var r = new ResourceRequest();
            World.AtEndOfFrame(() => { r.loaded = Load(path, type); r.isDone = true; });
            return r;
        }
        public static void UnloadAsset(Object asset) { }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; }
        internal Scene(string name) { this.name = name; }
        public bool IsValid() { return !string.IsNullOrEmpty(name); }
    }

    public enum LoadSceneMode { Single, Additive }

    /// <summary>Loads src/Resources/Scenes/&lt;name&gt;.prefab after destroying every root not kept by DontDestroyOnLoad.</summary>
    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene(World.ActiveScene); }
        public static void LoadScene(string sceneName) { World.LoadScene(sceneName); }
        /// <summary>
        /// The mode is ignored, so Additive also destroys every root not kept by DontDestroyOnLoad,
        /// whereas Unity keeps the scenes already loaded.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) { World.LoadScene(sceneName); }
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            World.AtEndOfFrame(() => { World.LoadScene(sceneName); op.isDone = true; });
            return op;
        }
        public static void MoveGameObjectToScene(GameObject go, Scene scene) { World.MoveToScene(go, scene.name); }
    }
}
