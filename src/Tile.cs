/*
 * Holds one puzzle tile's index, its start and end pose, and the timer behind its dissolve effect.
 */
using UnityEngine;

public class Tile : MonoBehaviour {

	public int m_TileIndex;

	public Vector3 m_StartPos;
	public Vector3 m_EndPos;

	public Quaternion m_StartRot;
	public Quaternion m_EndRot;

	public float m_DissolveTimer;

	private Material m_Material;

	public void SetSharedMaterial(Material mat)
	{
		MeshRenderer mr = GetComponent<MeshRenderer>();
		mr.sharedMaterial = mat;
		// Keeps the shared material, so later float changes affect every renderer using it;
		// SetMaterial keeps a per-renderer instance instead.
		m_Material = mr.sharedMaterial;
	}

	public void SetMaterial(Material mat)
	{
		MeshRenderer mr = GetComponent<MeshRenderer>();
		mr.material = mat;
		m_Material = mr.material;
	}

	public void DisableCollider()
	{
		Collider col = GetComponent<Collider>();
		col.enabled = false;
	}

	public void UpdateAlphaClip()
	{
		// Needs one of the setters called first; a timer of 0 gives 1 and 0.8 gives 0.
		m_Material.SetFloat("_AlphaClip", 1f - m_DissolveTimer * 1.25f);
	}
}
