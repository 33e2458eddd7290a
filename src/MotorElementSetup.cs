/*
 * Stores two local positions for a motor control piece and switches between them; the Save
 * context-menu entries capture the current position in the editor, and the Change entries apply
 * it.
 */
using UnityEngine;

public class MotorElementSetup : MonoBehaviour
{
	public Vector3 rightSetup;
	
	public Vector3 leftSetup;
						
	[ContextMenu("Change To Left")]
	public void ChangeToLeft()
	{
		transform.localPosition = leftSetup;
	}

	[ContextMenu("Change To Right")]
	public void ChangeToRight()
	{
		transform.localPosition = rightSetup;
	}
	
	[ContextMenu("Save Left Position")]
	void SaveLeftPosition()
	{
		leftSetup = transform.localPosition;
	}
	
	[ContextMenu("Save Right Position")]
	void SaveRightPosition()
	{
		rightSetup = transform.localPosition;
	}
}
