/*
 * At Start, sets the mesh's first four vertex colours alternately to the start and end colours,
 * which produces a two-colour gradient.
 */
using UnityEngine;

public class GradientBackground : MonoBehaviour
{
    [SerializeField]
    private Color startColor;

    [SerializeField]
    private Color endColor;

    void Start()
    {
        Mesh mesh = GetComponent<MeshFilter>().mesh;
        // The array must match the vertex count for the assignment to be accepted; any vertices
        // beyond four keep the default all-zero colour.
        Color[] colors = new Color[mesh.vertices.Length];

        colors[0] = startColor;
        colors[1] = endColor;
        colors[2] = startColor;
        colors[3] = endColor;
        mesh.colors = colors;
    }
}
