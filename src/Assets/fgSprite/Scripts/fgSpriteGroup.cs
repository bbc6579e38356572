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

    public void SignalAtlasRebuilt()
    { 
        if (OnRebuiltAtlas != null)
            OnRebuiltAtlas();
    }
}
