/*
 * Each frame, in the editor as well as in play, draws count copies of this object's mesh, each
 * stepDistance higher than the last. Every copy gets a normalised height of (i+1)/count, sent to
 * the shader as _Height; count 4 gives 0.25, 0.5, 0.75 and 1.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteAlways]
public class GrassInstancing : MonoBehaviour
{
    [SerializeField]
    private Material mat;
    [SerializeField]
    private int count;
    [SerializeField]
    private float stepDistance;
    private Mesh thisMesh;
    private MaterialPropertyBlock block;
    private List<Matrix4x4> matrix = new List<Matrix4x4>();
    private List<float> height = new List<float>();
    private Renderer thisRender;
    private Transform camTrans;
    private Camera cam;
    [SerializeField]
    private float maxDist;
    void Start()
    {
        cam = Camera.main;
        camTrans = cam.transform;
        thisRender = GetComponent<Renderer>();
        thisMesh = GetComponent<MeshFilter>().sharedMesh;
        if (Application.isPlaying) {
            thisMesh = GetComponent<MeshFilter>().mesh;
        }
    }

    // Update is called once per frame
    void Update()
    {
        matrix.Clear();
        height.Clear();
        for (int i = 0; i < count; i++) {
            Matrix4x4 m = new Matrix4x4();
            // Built from local position, rotation and scale, so the placement matches world space
            // only when the object has no parent.
            m.SetTRS(transform.localPosition + Vector3.up * stepDistance * (i+1), transform.localRotation, transform.localScale);
            height.Add((i+1f)/count);
            matrix.Add(m);
        }
        block = new MaterialPropertyBlock();
        block.SetFloatArray("_Height", height);
        mat.SetFloatArray("_Height", height);
        Graphics.DrawMeshInstanced(thisMesh, 0, mat, matrix.ToArray(), count, block, UnityEngine.Rendering.ShadowCastingMode.Off, false);
    }
}
