/*
 * Draws a translucent sphere gizmo at this point and, while it is selected in the editor, calls
 * Update on the CurvedLineRenderer of its parent so the curve redraws.
 */
using UnityEngine;

public class CurvedLinePoint : MonoBehaviour
{
	[HideInInspector]
	public bool showGizmo = true;

	[HideInInspector]
	public float gizmoSize = 0.1f;

	[HideInInspector]
	public Color gizmoColor = new Color(1, 0, 0, 0.5f);

	void OnDrawGizmos()
	{
		if (showGizmo)
		{
			Gizmos.color = gizmoColor;
			Gizmos.DrawSphere(transform.position, gizmoSize);
		}
	}

	void OnDrawGizmosSelected()
	{
		// GetComponent returns null when the parent has no such renderer, and the check below then
		// skips the update.
		CurvedLineRenderer parentRenderer = transform.parent.GetComponent<CurvedLineRenderer>();
		if (parentRenderer != null)
		{
			parentRenderer.Update();
		}
	}
}
