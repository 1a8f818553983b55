/*
 * Reference-counted cache for textures loaded from the Resources folder under gfx/. A resource
 * that is a texture goes into Textures and is later unloaded with Resources.UnloadAsset. One
 * stored as raw image bytes in a TextAsset is decoded into a new Texture2D, kept in TextTextures
 * and later destroyed. Get raises a count and Release lowers it; nothing is freed until Purge
 * removes entries at zero or Clear drops everything.
 */
using System.Collections.Generic;
using UnityEngine;

public class TexturesContainer : MonoBehaviour
{
    // actual texture containers
    public static Dictionary<string, Texture2D> Textures = new Dictionary<string, Texture2D>();
    public static Dictionary<string, Texture2D> TextTextures = new Dictionary<string, Texture2D>();

    // ref counters
    private static Dictionary<string, int> TexRefCnt = new Dictionary<string, int>();
    private static Dictionary<string, int> TextTexRefCnt = new Dictionary<string, int>();

    /// <summary>
    /// Scratch list for Purge, reused for both dictionaries.
    /// </summary>
    public static List<string> killlist = new List<string>();


    // get a texture
    public static Texture2D Get(string texname)
    {
        // already loaded
        if (Textures.ContainsKey(texname))
        {
            // A hit only raises the count, so each Get must be matched by one Release.
            TexRefCnt[texname]++;
            return Textures[texname];
        }
        if (TextTextures.ContainsKey(texname))
        {
            TextTexRefCnt[texname]++;
            return TextTextures[texname];
        }
        // load it
        Texture2D tex = null;
        // try to load it as a texture resource
        try
        {
            // The cast throws when the resource is a TextAsset, which sends control to the catch.
            // A missing resource yields null and no entry.
            tex = (Texture2D)Resources.Load ("gfx/" + texname);

            // loaded ok
            if (tex != null)
            {
                Textures[texname] = tex;
                TexRefCnt[texname] = 1;
            }
        }
        // not a texture, maybe is a text asset
        catch
        {
            TextAsset ta = (TextAsset)Resources.Load ("gfx/" + texname);
            if (ta != null)
            {
                // The 4x4 size is only a starting size; LoadImage resizes the texture to the
                // decoded image.
                tex = new Texture2D(4, 4);
                tex.LoadImage (ta.bytes);
                // release asset
                Resources.UnloadAsset (ta);
                TextTextures[texname] = tex;
                TextTexRefCnt[texname] = 1;
            }
        }

        return tex;
    }

    // release a texture
    public static void Release(string texname)
    {
        // Unknown names are ignored, and the texture stays loaded until Purge.
        if (Textures.ContainsKey(texname))
        {
            TexRefCnt[texname]--;
        }
        else if (TextTextures.ContainsKey(texname))
        {
            TextTexRefCnt[texname]--;
        }
    }

    public static void Release(Texture2D texture)
    {
        // Finds the entry by reference, checking Textures before TextTextures, and lowers only the
        // first match.
        bool found = false;
        // textures
        foreach (KeyValuePair<string, Texture2D> kv in Textures)
        {
            if (kv.Value == texture)
            {
                TexRefCnt[kv.Key]--;
                found = true;
                break;
            }
        }
        // none found
        if (!found)
        {
            foreach (KeyValuePair<string, Texture2D> kv in TextTextures)
            {
                if (kv.Value == texture)
                {
                    TextTexRefCnt[kv.Key]--;
                    found = true;
                    break;
                }
            }
        }

    }

    // clear all textures
    public static void Clear()
    {
        // clear atlas-derived textures
        foreach (KeyValuePair<string, Texture2D> kv in Textures)
        {
            Resources.UnloadAsset(kv.Value);
        }
        Textures.Clear();
        TexRefCnt.Clear();

        // clear text textures
        foreach (KeyValuePair<string, Texture2D> kv in TextTextures)
        {
            // Decoded textures were created at runtime, so they are destroyed rather than
            // unloaded.
            Destroy(kv.Value);
        }
        TextTextures.Clear();
        TextTexRefCnt.Clear();
    }

    // purge unnecessary textures
    public static void Purge()
    {
        // textures

        // obtain list of entries with 0 ref count
        foreach (KeyValuePair<string, int> kv in TexRefCnt)
        {
            // A count of zero or below counts as unused. Keys are removed afterwards through
            // killlist because the dictionary is being enumerated.
            if (kv.Value <= 0)
            {
                Resources.UnloadAsset(Textures[kv.Key]);
                killlist.Add(kv.Key);
            }
        }
        // delete 'em
        foreach (string killid in killlist)
        {
            Textures.Remove(killid);
            TexRefCnt.Remove(killid);
        }
        killlist.Clear();

        // text textures
        // obtain list of entries with 0 ref count
        foreach (KeyValuePair<string, int> kv in TextTexRefCnt)
        {
            if (kv.Value <= 0)
            {
                Destroy(TextTextures[kv.Key]);
                killlist.Add(kv.Key);
            }
        }
        // delete 'em
        foreach (string killid in killlist)
        {
            TextTextures.Remove(killid);
            TextTexRefCnt.Remove(killid);
        }
        killlist.Clear();
    }
}
