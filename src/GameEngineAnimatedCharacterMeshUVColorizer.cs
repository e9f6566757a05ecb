/*
 * Recolours a skinned character that uses a texture atlas laid out as one column per named part
 * and one row per colour. Colorize works on a private copy of the mesh and moves the UVs of one
 * part into a chosen colour row. ModifyColor instead paints the pixels of one part-and-colour cell
 * in the material's texture. CreateResetMesh must run, or is run on the first Colorize call,
 * before any UV changes are made.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameEngineAnimatedCharacterMeshUVColorizer : MonoBehaviour
{
    [Header("Texture Configuration")]
    public SkinnedMeshRenderer meshRenderer;
    public string[] parts;
    public float partsSizeNormalized = 0.2f;
    public int colorsCount = 4;
    public float colorsSizeNormalized = 0.2f;

    /// <summary>
    /// The per-instance mesh copy that gets edited, so the shared asset is never changed.
    /// </summary>
    private Mesh newMesh;
    private Mesh originalMesh;
    /// <summary>
    /// UVs captured once from the original mesh; Colorize always tests against these, so repeated
    /// calls do not compound shifts.
    /// </summary>
    private List<Vector2> originalUvs;

    /// <summary>
    /// Also works as a reset: it destroys the previous copy and installs a fresh one, discarding
    /// all earlier Colorize changes.
    /// </summary>
    public void CreateResetMesh()
    {
        if (originalMesh == null)
        {
            originalMesh = meshRenderer.sharedMesh;
        }

        if (originalUvs == null)
        {
            originalUvs = new List<Vector2>();
            originalMesh.GetUVs(0, originalUvs);
        }

        if (newMesh != null)
        {
            Destroy(newMesh);
        }
        newMesh = Instantiate(originalMesh);
        meshRenderer.sharedMesh = newMesh;
    }

    public void Colorize(int part, int colorIndex)
    {
        if (part < 0 || part >= parts.Length)
        {
            return;
        }
        if (colorIndex < 0 || colorIndex >= colorsCount)
        {
            return;
        }

        if (originalMesh == null)
        {
            CreateResetMesh();
        }

        // Selects the UVs in the part's column within the top row; with size 0.2, part 2 covers x
        // 0.4 to 0.6 and y 0.8 to 1.0.
        var uvRect = new Rect(partsSizeNormalized * part, 1.0f - colorsSizeNormalized, partsSizeNormalized, colorsSizeNormalized);
        // The vertical shift shrinks as colorIndex grows: with 0.2, index 0 shifts by 1.0 and
        // index 2 by 0.6.
        var uvTranslate = new Vector2(0, 1.0f - colorIndex * colorsSizeNormalized);

        List<Vector2> uvs = new List<Vector2>();
        newMesh.GetUVs(0, uvs);
        for (var i = 0; i < uvs.Count; i++)
        {
            var uv = originalUvs[i];
            // Vertices outside the rect keep their current UVs, so earlier colours chosen for
            // other parts are kept.
            if (uvRect.Contains(uv))
            {
                var newUv = uv + uvTranslate;
                uvs[i] = newUv;
            }
        }

        newMesh.SetUVs(0, uvs);
    }

    /// <summary>
    /// Returns the first matching index, or -1 when none matches; the other methods reject -1
    /// through their range checks.
    /// </summary>
    public int GetPartIndex(string part)
    {
        int index = 0;
        foreach (var p in parts)
        {
            if (p == part)
            {
                return index;
            }
            index++;
        }

        return -1;
    }

    public void ModifyColor(int part, int colorIndex, Color color, bool applyTexture=true)
    {
        if (part < 0 || part >= parts.Length)
        {
            return;
        }

        if (colorIndex < 0 || colorIndex >= colorsCount)
        {
            return;
        }

        var texture = meshRenderer.material.mainTexture as Texture2D;

        // Sizes are truncated to whole pixels: on a 256-pixel texture with 0.2, cells are 51
        // pixels, so part 2 starts at x 102.
        int colorRectWidth = (int)(texture.width * partsSizeNormalized);
        int colorRectStartX = colorRectWidth * part;
        int colorRectHeight = (int)(texture.height * colorsSizeNormalized);
        // Rows count down from the top: colorIndex 1 on that texture starts at y 256 - 102 = 154.
        int colorRectStartY = texture.height - colorRectHeight * (colorIndex+1);

        for (int x=0; x< colorRectWidth; x++)
        {
            for (int y = 0; y < colorRectHeight; y++)
            {
                texture.SetPixel(colorRectStartX + x, colorRectStartY + y, color);
            }
        }

        // Passing false allows many cells to be painted and then uploaded once through
        // ApplyTexture.
        if (applyTexture)
        {
            texture.Apply(updateMipmaps: false, makeNoLongerReadable: false);
        }
    }

    public void ApplyTexture()
    {
        var texture = meshRenderer.material.mainTexture as Texture2D;
        texture.Apply(updateMipmaps: false, makeNoLongerReadable: false);
    }
}
