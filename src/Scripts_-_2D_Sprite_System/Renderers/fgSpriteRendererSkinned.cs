/*
 * Builds the same anchored, size-scaled sprite quad as the plain mesh renderer, but without bleed
 * compensation and with fresh arrays and a new Mesh on every call. The finished mesh is assigned
 * to the given MeshFilter, replacing whatever mesh it held. Geometry comes from the frame's crop
 * size, UVs from the sprite group's rectangle for that frame, and every vertex takes the same
 * color.
 */
using UnityEngine;

public static class fgSpriteRendererSkinned
{
    // Skinned Mesh rendering
    public static void Render(fgSpriteMesh pSpriteMesh, int pSprite, MeshFilter pMeshFilter, Renderer pRenderer, Color pMeshColor)
    {
        // Vertex positions are pixel values times this factor.
        float tSize = pSpriteMesh.Size * fgSpriteBase.SizeMod;

        // Resolution of the current image
        int tWidth = (int)pSpriteMesh.SpriteGroup.textureData[pSprite].cropRect.width;
        int tHeight = (int)pSpriteMesh.SpriteGroup.textureData[pSprite].cropRect.height;

        Rect texRect = pSpriteMesh.SpriteGroup.uvRectangles[pSprite];

        // Build mesh
        var vertices = new Vector3[4];
        Vector3 tAnchorOffset = GetAnchorOffset(pSpriteMesh, pSprite, tWidth, tHeight);
        // Corners run bottom-left, top-left, top-right, bottom-right with no inset, so the quad
        // covers the full crop size.
        vertices[0] = new Vector3(tAnchorOffset.x, tAnchorOffset.y, tAnchorOffset.z) * tSize;
        vertices[1] = new Vector3(tAnchorOffset.x, tAnchorOffset.y + tHeight, tAnchorOffset.z) * tSize;
        vertices[2] = new Vector3(tAnchorOffset.x + tWidth, tAnchorOffset.y + tHeight, tAnchorOffset.z) * tSize;
        vertices[3] = new Vector3(tAnchorOffset.x + tWidth, tAnchorOffset.y, tAnchorOffset.z) * tSize;

        var triangles = new int[6];
        // Triangles 0-1-2 and 0-2-3 split the quad along its bottom-left to top-right diagonal.
        triangles[0] = 0;
        triangles[1] = 1;
        triangles[2] = 2;

        triangles[3] = 0;
        triangles[4] = 2;
        triangles[5] = 3;

        var uvs = new Vector2[4];
        // UV corners follow the same index order as the vertices, mapping the whole atlas
        // rectangle of this frame.
        uvs[0] = new Vector2(texRect.x, texRect.y);
        uvs[1] = new Vector2(texRect.x, texRect.y + texRect.height);
        uvs[2] = new Vector2(texRect.x + texRect.width, texRect.y + texRect.height);
        uvs[3] = new Vector2(texRect.x + texRect.width, texRect.y);

        var colors = new Color[4];
        colors[0] = pMeshColor;
        colors[1] = pMeshColor;
        colors[2] = pMeshColor;
        colors[3] = pMeshColor;

        var mesh = new Mesh();
        mesh.vertices = vertices;
        mesh.triangles = triangles;
        mesh.uv = uvs;
        mesh.colors = colors;

        pMeshFilter.mesh = mesh;
    }


    /// <summary>
    /// Same anchor rule as the plain mesh renderer: centre anchors shift by half the size, right
    /// and upper anchors by the full size, FromTexture uses the crop position, then
    /// SpriteAnchorOffset is added.
    /// </summary>
    public static Vector3 GetAnchorOffset(fgSpriteMesh pSpriteMesh, int pSprite, int pWidth, int pHeight)
    {
        float x = pWidth;
        float y = pHeight;

        float tX = 0;
        float tY = 0;

        switch (pSpriteMesh.SpriteAnchor)
        {
            case fgSpriteMesh.Anchor.UpperCenter:
            case fgSpriteMesh.Anchor.MiddleCenter:
            case fgSpriteMesh.Anchor.LowerCenter:
                tX = -x * 0.5f;
                break;

            case fgSpriteMesh.Anchor.UpperRight:
            case fgSpriteMesh.Anchor.MiddleRight:
            case fgSpriteMesh.Anchor.LowerRight:
                tX = -x;
                break;
        }

        switch (pSpriteMesh.SpriteAnchor)
        {
            case fgSpriteMesh.Anchor.MiddleLeft:
            case fgSpriteMesh.Anchor.MiddleCenter:
            case fgSpriteMesh.Anchor.MiddleRight:
                tY = -y * 0.5f;
                break;

            case fgSpriteMesh.Anchor.UpperLeft:
            case fgSpriteMesh.Anchor.UpperCenter:
            case fgSpriteMesh.Anchor.UpperRight:
                tY = -y;
                break;
        }

        // If we're using original center, position mesh on top of image
        if (pSpriteMesh.SpriteAnchor == fgSpriteMesh.Anchor.FromTexture)
        {
            tX = (pSpriteMesh.SpriteGroup.textureData[pSprite].cropRect.x);
            tY = (pSpriteMesh.SpriteGroup.textureData[pSprite].cropRect.y);
        }

        return new Vector3(tX + pSpriteMesh.SpriteAnchorOffset.x, tY + pSpriteMesh.SpriteAnchorOffset.y, pSpriteMesh.SpriteAnchorOffset.z);
    }
}
