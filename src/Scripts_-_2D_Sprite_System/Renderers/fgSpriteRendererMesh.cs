/*
 * Rebuilds a sprite's quad into a caller-supplied Mesh on each Render call. It reads the frame's
 * crop size and atlas UV rectangle from the sprite group, optionally insets both UVs and corners
 * by the bleed margins, places the quad with GetAnchorOffset, and scales pixel units by the sprite
 * size. The vertex, triangle, UV and color buffers are static and shared by every call, so each
 * call overwrites the previous contents before assigning them to the mesh.
 */
using UnityEngine;


public static class fgSpriteRendererMesh
{
    // 3D mesh rendering
    static Vector3[] vertices = new Vector3[4];
    static int[] triangles = new int[6];
    static Vector2[] uvs = new Vector2[4];
    static Color[] colors = new Color[4];
    public static void Render(fgSpriteMesh pSpriteMesh, int pSprite, Mesh pMesh, Renderer pRenderer, Color pMeshColor)
    {
        // Every vertex is multiplied by this, so with Size 0.01 and SizeMod 1 a 64-pixel frame
        // spans 0.64 units.
        float tSize = pSpriteMesh.Size * fgSpriteBase.SizeMod;

        // Resolution of the current image
        int tWidth = (int)pSpriteMesh.SpriteGroup.textureData[pSprite].cropRect.width;
        int tHeight = (int)pSpriteMesh.SpriteGroup.textureData[pSprite].cropRect.height;

        Rect texRect = pSpriteMesh.SpriteGroup.uvRectangles[pSprite];

        // Bleed UV compensation
        if (pSpriteMesh.BleedCompensation != Vector4.zero)
        {
            // Margins are stored in pixels; one over the atlas size turns a pixel into a UV
            // fraction, e.g. 1/1024 for a 1024-wide atlas.
            float texUIncr = 1 / (float)pSpriteMesh.SpriteGroup.atlas.width;
            float texVIncr = 1 / (float)pSpriteMesh.SpriteGroup.atlas.height;

            float x = texUIncr * pSpriteMesh.BleedCompensation.x;
            float y = texVIncr * pSpriteMesh.BleedCompensation.y;
            float z = texUIncr * pSpriteMesh.BleedCompensation.z;
            float w = texVIncr * pSpriteMesh.BleedCompensation.w;

            // x trims the left, z the right, w the bottom and y the top, matching the insets
            // applied to the vertices below.
            texRect = new Rect(texRect.x + x, texRect.y + w, texRect.width - x - z, texRect.height - w - y);
        }

        // Build mesh
        Vector3 tAnchorOffset = GetAnchorOffset(pSpriteMesh, pSprite, tWidth, tHeight);
        // Corners go bottom-left, top-left, top-right, bottom-right, each pulled inward by its
        // bleed margin in pixels before scaling.
        vertices[0] = new Vector3(tAnchorOffset.x + pSpriteMesh.BleedCompensation.x, tAnchorOffset.y + pSpriteMesh.BleedCompensation.w, tAnchorOffset.z) * tSize;
        vertices[1] = new Vector3(tAnchorOffset.x + pSpriteMesh.BleedCompensation.x, tAnchorOffset.y + tHeight - pSpriteMesh.BleedCompensation.y, tAnchorOffset.z) * tSize;
        vertices[2] = new Vector3(tAnchorOffset.x + tWidth - pSpriteMesh.BleedCompensation.z, tAnchorOffset.y + tHeight - pSpriteMesh.BleedCompensation.y, tAnchorOffset.z) * tSize;
        vertices[3] = new Vector3(tAnchorOffset.x + tWidth - pSpriteMesh.BleedCompensation.z, tAnchorOffset.y + pSpriteMesh.BleedCompensation.w, tAnchorOffset.z) * tSize;

        // Two triangles, 0-1-2 and 0-2-3, wound clockwise so the quad faces a camera looking down
        // +z.
        triangles[0] = 0;
        triangles[1] = 1;
        triangles[2] = 2;

        triangles[3] = 0;
        triangles[4] = 2;
        triangles[5] = 3;

        uvs[0] = new Vector2(texRect.x, texRect.y);
        uvs[1] = new Vector2(texRect.x, texRect.y + texRect.height);
        uvs[2] = new Vector2(texRect.x + texRect.width, texRect.y + texRect.height);
        uvs[3] = new Vector2(texRect.x + texRect.width, texRect.y);

        colors[0] = pMeshColor;
        colors[1] = pMeshColor;
        colors[2] = pMeshColor;
        colors[3] = pMeshColor;


        // Clearing first means the new vertex array is not checked against the previous triangle
        // indices.
        pMesh.Clear();
        pMesh.vertices = vertices;
        pMesh.triangles = triangles;
        pMesh.uv = uvs;
        pMesh.colors = colors;
    }


    /// <summary>
    /// Returns the pixel position of the quad's bottom-left corner relative to the origin, plus
    /// SpriteAnchorOffset. For a 64x32 frame, MiddleCenter gives (-32, -16) and UpperRight gives
    /// (-64, -32); left and lower anchors match neither switch and keep 0.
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
            // FromTexture overrides both axes with the crop rectangle's own position.
            tX = (pSpriteMesh.SpriteGroup.textureData[pSprite].cropRect.x);
            tY = (pSpriteMesh.SpriteGroup.textureData[pSprite].cropRect.y);
        }

        // z comes only from SpriteAnchorOffset, since the anchor never shifts depth.
        return new Vector3(tX + pSpriteMesh.SpriteAnchorOffset.x, tY + pSpriteMesh.SpriteAnchorOffset.y, pSpriteMesh.SpriteAnchorOffset.z);
    }
}
