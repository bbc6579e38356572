/*
 * Packs a list of textures into one atlas texture, assigns it to a shared material and tells
 * listening sprites to rebuild. uvRectangles holds each texture's normalized rectangle in the
 * atlas, in the same order as textures, and textureData holds its pixel size.
 */
using UnityEngine;

[System.Serializable]
public class fgSpriteGroup : MonoBehaviour
{
    [System.Serializable]
    public class TextureData
    {
        public Rect cropRect;
    }

    public Texture2D[]                  textures;
    public Texture2D                    atlas;
    public Material                     material;

    public int                          padding = 1;
    public int                          pixelPerfectScreenHeight = 480;
    
    [HideInInspector]
    public Rect[]                       uvRectangles;
    [HideInInspector]
    public TextureData[]                textureData;

    public event System.Action          OnRebuiltAtlas;

    public void RebuildAtlas()
    {
        atlas = new Texture2D(1, 1);
        // PackTextures resizes the 1×1 placeholder and returns rectangles in 0–1 UV space, with
        // padding pixels between entries.
        uvRectangles = atlas.PackTextures(textures, padding);
        textureData = new TextureData[textures.Length];
        for (int i = 0; i < textures.Length; ++i)
        {
            textureData[i] = new TextureData();
            // The crop covers the whole source texture, so a 64×32 input yields a 64×32 rect.
            textureData[i].cropRect = new Rect(0, 0, textures[i].width, textures[i].height);
        }
        material.mainTexture = atlas;
        SignalAtlasRebuilt();
    }

    public void SignalAtlasRebuilt()
    { 
        if (OnRebuiltAtlas != null)
            OnRebuiltAtlas();
    }
}
