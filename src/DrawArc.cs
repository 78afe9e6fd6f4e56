/*
 * Draws a green ring segment on the UI layer each frame, through the UI camera, with an angle that
 * keeps widening and wraps. Start creates the mesh and material once. Each Update widens the angle
 * and has DrawTheArc rebuild all vertices, triangles and UVs into that mesh before submitting it
 * with Graphics.DrawMesh, which draws only for the current frame.
 */
using UnityEngine;

public class DrawArc: MonoBehaviour
{
    public Material material;
    Mesh mesh;
    /// <summary>
    /// This is the number of quads the arc is split into; each quad uses 4 vertices and 6 triangle
    /// indices.
    /// </summary>
    int quality = 30;
    float angle_fov = 40;

    /// <summary>
    /// These are the inner and outer radius of the band in world units, measured from the object's
    /// position.
    /// </summary>
    float dist_min = 0.025f;
    float dist_max = 0.075f;


    void Start()
    {
        mesh = new Mesh();
        mesh.vertices = new Vector3[4 * quality];
        mesh.triangles = new int[6 * quality];
        Vector3[] normals = new Vector3[4 * quality];
        Vector2[] uv = new Vector2[4 * quality];

        for(int i = 0; i < uv.Length; i++)
        {
            uv[i] = new Vector2(0f, 0f);
        }
        for(int i = 0; i < normals.Length; i++)
        {
            normals[i] = new Vector3(0f, 1f, 0f);
        }

        mesh.uv = uv;
        mesh.normals = normals;
        material = new Material(Shader.Find("Self-Illumin/Diffuse"));
        material.color = new Color(0.14f, 0.74f, 0.07f);
    }


    void Update()
    {
        // The angle grows 0.5 degrees per frame, so the sweep speed depends on frame rate.
        // Starting from 40, it passes 360 after 641 frames and drops back to 10.
        angle_fov += 0.5f;
        if(angle_fov > 360)
        {
            angle_fov = 10;
        }
        DrawTheArc();
    }

    void DrawTheArc()
    {
        float startAngle = 0;
        float angle_start = startAngle;
        float angle_end = startAngle + angle_fov;
        // With angle_fov at 40 and quality at 30, each quad spans about 1.33 degrees.
        float angle_size = (angle_end - angle_start) / quality;

        float angle1 = angle_start;
        float angle2 = angle_start + angle_size;

        Vector3 p1 = Vector3.zero;
        Vector3 p2 = Vector3.zero;
        Vector3 p3 = Vector3.zero;
        Vector3 p4 = Vector3.zero;
        Vector3[] vertices = new Vector3[4 * quality];
        int[] triangles = new int[6 * quality];
        Vector2[] uv = new Vector2[4 * quality];
        // Vertices are built in world space with z flattened to 0, which is why the mesh is later
        // drawn at the origin with no rotation.
        Vector3 center = transform.position;
        center.z = 0;

        for(int i = 0; i < quality; i++)
        {
            // Sine for x and cosine for y measure angles clockwise from straight up, so angle 0
            // points along +y and angle 90 along +x.
            Vector3 direction1 = new Vector3(Mathf.Sin((Mathf.PI / 180) * angle1), Mathf.Cos((Mathf.PI / 180) * angle1), 0);
            Vector3 direction2 = new Vector3(Mathf.Sin((Mathf.PI / 180) * angle2), Mathf.Cos((Mathf.PI / 180) * angle2), 0);

            p1 = center + direction1 * dist_min;
            p2 = center + direction1 * dist_max;
            p3 = center + direction2 * dist_min;
            p4 = center + direction2 * dist_max;

            int index1 = 4 * i;
            int index2 = 4 * i + 1;
            int index3 = 4 * i + 2;
            int index4 = 4 * i + 3;

            // p4 is stored before p3 so the four vertices run around the quad's edge, letting
            // triangles 0-1-2 and 2-3-0 cover it.
            vertices[index1] = p1;
            vertices[index2] = p2;
            vertices[index3] = p4;
            vertices[index4] = p3;

            triangles[(6 * i) + 0] = index1;
            triangles[(6 * i) + 1] = index2;
            triangles[(6 * i) + 2] = index3;
            triangles[(6 * i) + 3] = index3;
            triangles[(6 * i) + 4] = index4;
            triangles[(6 * i) + 5] = index1;

            uv[index4] = new Vector2(1f, 1f);
            uv[index3] = new Vector2(1f, -1f);
            uv[index2] = new Vector2(-1f, 1f);
            uv[index1] = new Vector2(-1f, -1f);

            angle1 += angle_size;
            angle2 += angle_size;
        }

        mesh.vertices = vertices;
        mesh.triangles = triangles;
        mesh.uv = uv;
        mesh.RecalculateBounds();

        Camera cam = UIController.GetInstance().GetUICamera().GetComponent<Camera>();
        Graphics.DrawMesh(mesh, Vector3.zero, Quaternion.identity, material, LayerMask.NameToLayer("UI"), cam);





    }

}
