/*
 * A scene singleton that caches sprites and textures loaded from Resources, keyed by their load
 * path. Coroutines load assets asynchronously into the cache, the Direct methods insert ready
 * objects, and the getters read the cache. OnDestroy unloads every cached asset and empties both
 * dictionaries.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ImagePool : Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<ImagePool>
{
    private readonly Dictionary<string, Sprite> imagePoolData = new Dictionary<string, Sprite>();
    private readonly Dictionary<string, Texture2D> texturePoolData = new Dictionary<string, Texture2D>();

    /// <summary>
    /// Returns a new list on each call, so callers may change it without affecting the pool.
    /// </summary>
    public List<string> SpriteKeyList
    {
        get { return new List<string>(imagePoolData.Select(x => x.Key)); }
    }

    public List<string> TextureKeyList
    {
        get { return new List<string>(texturePoolData.Select(x => x.Key)); }
    }

    public void AddSpriteDirect(string path, Sprite sprite)
    {        
        // Dictionary.Add throws if the path is already pooled.
        imagePoolData.Add(path, sprite);
    }

    public void AddTextureDirect(string path, Texture2D texture)
    {
        texturePoolData.Add(path, texture);
    }

    public IEnumerator AddSprite(string path)
    {
        // The key is written only after the load finishes, so two overlapping calls for one path
        // both load, and the indexer lets the second overwrite the first. A path that Resources
        // cannot find is stored as null.
        if (!imagePoolData.ContainsKey(path))
        {
            ResourceRequest res = Resources.LoadAsync<Sprite>(path);
            yield return res;
            imagePoolData[path] = (Sprite) res.asset;
        }
        yield return 0;
    }

    public Sprite GetSprite(string path)
    {
        if (imagePoolData.ContainsKey(path))
        {
            return imagePoolData[path];
        }

        Debug.LogWarning("Not Image:" + path);
        return null;
    }

    public IEnumerator AddTexture(string path)
    {
        if (!texturePoolData.ContainsKey(path))
        {
            ResourceRequest res = Resources.LoadAsync<Texture2D>(path);
            yield return res;
            texturePoolData[path] = (Texture2D) res.asset;
        }
        yield return 0;
    }

    public Texture2D GetTexture(string path)
    {
        try
        {
            // A missing key throws KeyNotFoundException, which falls into the catch. There the
            // texture is loaded synchronously, pooled and returned, or null if it is not found.
            return texturePoolData[path];
        }
        catch
        {
            Debug.LogError("Not Pooled Texture => " + path);
            Texture2D texture2D = Resources.Load<Texture2D>(path);
            texturePoolData.Add(path, texture2D);
            return texturePoolData[path];
        }
    }

    private void OnDestroy()
    {
        foreach (var x in imagePoolData)
        {
            Resources.UnloadAsset(x.Value);
        }
        imagePoolData.Clear();

        foreach (var x in texturePoolData)
        {
            Resources.UnloadAsset(x.Value);
        }
        texturePoolData.Clear();
    }
}
