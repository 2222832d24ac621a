/*
 * Draws the assigned mesh at this object's transform in the editor, in gray normally and white
 * when selected.
 */
using UnityEngine;

public class TilePlaceholder : MonoBehaviour
{
    public Mesh m_Mesh;

    private void OnDrawGizmos()
    {
        // Set first so the mesh is drawn with this object's position, rotation and scale.
        Gizmos.matrix = transform.localToWorldMatrix;
        if (m_Mesh != null)
        {
            Gizmos.color = Color.gray;
            Gizmos.DrawMesh(m_Mesh);
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.matrix = transform.localToWorldMatrix;
        if (m_Mesh != null)
        {
            Gizmos.color = Color.white;
            Gizmos.DrawMesh(m_Mesh);
        }
    }
}
