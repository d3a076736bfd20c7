/*
 * Builds a flat four-vertex quad in the XY plane at Z 0 and can later change which part of a
 * texture it shows. The vertex order is top-right, bottom-right, top-left, bottom-left. RemapPlane
 * assigns its UVs in that same order, so it lines up with meshes made by CreatePlaneMesh.
 */
using UnityEngine;

/// <summary>
/// Helper class with simplified mesh creation tools
/// </summary>
public static class MeshToolbox
{

    /// <summary>
    /// Create mesh for plane with provided size on Z-axis
    /// </summary>
    /// <param name="width">Specified horizontal size</param>
    /// <param name="height">Specified vertical size</param>
    /// <returns>Generated plane mesh</returns>
    public static Mesh CreatePlaneMesh (float width, float height)
    {
        return CreatePlaneMesh(width, height, 0f, 0f);
    }

    /// <summary>
    /// Create mesh for plane with provided size on Z-axis
    /// </summary>
    /// <param name="width">Specified horizontal size</param>
    /// <param name="height">Specified vertical size</param>
    /// <param name="offsetX">Additional horizontal shift</param>
    /// <param name="offsetY">Additional vertical shift</param>
    /// <returns>Generated plane mesh</returns>
    public static Mesh CreatePlaneMesh (float width, float height, 
                                        float offsetX, float offsetY)
    {
        Mesh victim = new Mesh();
        Vector3[] vertices = new Vector3[] {
            new Vector3(offsetX + width, offsetY + height, 0), 
            new Vector3(offsetX + width, offsetY + 0, 0), 
            new Vector3(offsetX + 0, offsetY + height, 0), 
            new Vector3(offsetX + 0, offsetY + 0, 0) }; 

        Vector2[] uv = { new Vector2(1, 1), new Vector2(1, 0), 
                         new Vector2(0, 1), new Vector2(0, 0) }; 

        // The two triangles 0-1-2 and 2-1-3 share the diagonal from the bottom-right vertex to the
        // top-left one.
        int[] triangles = { 0, 1, 2, 2, 1, 3 }; 

        victim.vertices = vertices;
        victim.uv = uv;
        victim.triangles = triangles;
        victim.RecalculateNormals();
        return victim; 
    }

    public static void RemapPlane (Mesh mesh, float minX, float minY, float maxX, float maxY)
    {
        // Bounds are fractions of the texture, so 0 to 0.5 on both axes shows its bottom-left
        // quarter. Only uv is replaced; vertices and triangles stay as they were.
        Vector2[] uv = { new Vector2(maxX, maxY), new Vector2(maxX, minY), 
                         new Vector2(minX, maxY), new Vector2(minX, minY) }; 

        mesh.uv = uv;
    }

}
