/*
 * Prepares an enemy when its puzzle starts: it records its parent puzzle and its position in
 * cartesian form, makes two child mesh objects for inner and outer vision sharing visionMaterial,
 * and starts its patrol; the two Create...Vision methods later refill those meshes through
 * FillVisionMesh, so Setup must run first.
 */
using UnityEngine;

public partial class EnemyController : MonoBehaviour
{
    // Called by Puzzle_Controller.StartPuzzle for each enemy of the puzzle that starts
    public virtual void Setup()
    {
        parentPuzzle = transform.parent.gameObject;
        Vector2 pos = IsoToCart(new Vector2(transform.position.x, transform.position.y));
        xPos = pos.x;
        yPos = pos.y;
        innerMesh = CreateVisionMesh("innerVision");
        outerMesh = CreateVisionMesh("outerVision");
        StartPatrol();
    }

    public virtual GameObject CreateVisionMesh(string meshName)
    {
        GameObject visionMesh = new GameObject(meshName);
        visionMesh.AddComponent(typeof(MeshFilter));
        ((Renderer)visionMesh.AddComponent(typeof(MeshRenderer))).material = visionMaterial;
        visionMesh.transform.parent = transform;
        return visionMesh;
    }

    public virtual void CreateInnerVision(UnityScript.Lang.Array shape)
    {
        FillVisionMesh(innerMesh, shape);
    }

    public virtual void CreateOuterVision(UnityScript.Lang.Array shape)
    {
        FillVisionMesh(outerMesh, shape);
    }

    // The shape's points are in world space, its first point the enemy: a triangle fan around it
    public virtual void FillVisionMesh(GameObject visionMesh, UnityScript.Lang.Array shape)
    {
        // The points are world positions, so the mesh object goes to the world origin; left at the
        // enemy, the shape would be shifted by its position.
        visionMesh.transform.position = new Vector3(0, 0, 0);
        Vector3[] vertices = new Vector3[shape.length];
        // A fan: n points give n - 2 triangles, e.g. 4 points make (0, 1, 2) and (0, 2, 3).
        int[] triangles = new int[(shape.length - 2) * 3];
        for(int i = 0; i < shape.length; i++)
            vertices[i] = (Vector3)shape[i];
        for(int i = 0; i < shape.length - 2; i++)
        {
            triangles[i * 3] = 0;
            triangles[i * 3 + 1] = i + 1;
            triangles[i * 3 + 2] = i + 2;
        }
        Mesh mesh = ((MeshFilter)visionMesh.GetComponent(typeof(MeshFilter))).mesh;
        mesh.Clear();
        mesh.vertices = vertices;
        mesh.triangles = triangles;
    }
}
