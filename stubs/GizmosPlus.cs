// Stands in for GizmosPlus, an outside editor helper that draws shapes with Unity's Gizmos.
using UnityEngine;

public static class GizmosPlus
{
	/// <summary>
	/// Draws an arrow of arrowLength from pos along forward, in the current Gizmos.color. Its two
	/// barbs point back from the tip, spread sideways by arrowAngle; their size grows from
	/// headStartSize at the origin to headSizeAtOneUnit one unit out, times half the arrow's length.
	/// </summary>
	public static void DrawArrow(Vector3 pos, Vector3 forward, Vector3 right, float arrowLength, float arrowAngle, float headStartSize, float headSizeAtOneUnit)
	{
		Vector3 tip = pos + forward * arrowLength;
		float head = (headStartSize + (headSizeAtOneUnit - headStartSize) * arrowLength) * arrowLength * 0.5f;
		Gizmos.DrawLine(pos, tip);
		Gizmos.DrawLine(tip, tip + (right * arrowAngle - forward) * head);
		Gizmos.DrawLine(tip, tip + (-right * arrowAngle - forward) * head);
	}
}
