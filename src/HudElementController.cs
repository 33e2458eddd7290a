/*
 * Places a HUD object in world space in front of a GUI camera, either snapped to a screen edge or
 * corner or pinned beside another object. Nothing moves by itself, since Update and LateUpdate are
 * empty, so callers run UpdateElement after changing alignment or offsets. Screen alignment takes
 * precedence over pinning, and when neither applies the position is left as it is.
 */
using UnityEngine;

[AddComponentMenu("Utilities/HudElementController")]
[ExecuteInEditMode]
public class HudElementController : MonoBehaviour
{
	public enum BorderPart
	{
		LeftBottom,LeftMiddle,LeftTop,TopMiddle,RightTop,RightMiddle,RightBottom,BottomMiddle
	}
	
	public Camera guiCamera;
	public Vector3 ObjectRelativeOffset = Vector3.zero;
	public Vector3 ScreenPositionOffset = Vector3.zero;
	public Transform ParentObject;
	
	public bool IsHeightRelative = false;
	public bool IsWidthRelative = false;
	public float WidthScale = 1;
	public float HeightScale = 1;
	
	public bool IsScreenAligned = false;
	
	public BorderPart AlignPosition;
	
	/// <summary>
	/// Recomputed from the camera's near clip plane on every UpdateElement, so edits here are
	/// overwritten; use ZdistanceOffset instead.
	/// </summary>
	public float Zdistance = 0.8f;
	public float ZdistanceOffset = 0;
	
	public bool Updated;
	
	void Start()
	{
		if(guiCamera == null)
		{
			guiCamera = Camera.main;
		}
	}
	
	void Update()
	{
	}
	
	void LateUpdate()
	{
	}
	
	public void UpdateElement()
	{
		if(guiCamera == null)
		{
			guiCamera = Camera.main;
		}
		
		Zdistance = guiCamera.nearClipPlane + ZdistanceOffset;
		
		if(IsScreenAligned)
		{
			transform.position = AlignToScreen();
		}
		else if(ParentObject != null)
		{
			transform.position = PinToObject();
		}
	}
	
	private Vector3 AlignToScreen()
	{
		Vector3 align = Vector3.zero;
		
		switch(AlignPosition)
		{
		case BorderPart.LeftBottom:
			align = new Vector3(0,0,Zdistance);
			break;
		
		case BorderPart.LeftMiddle:
			align = new Vector3(0,0.5f,Zdistance);
			break;
			
		case BorderPart.LeftTop:
			align = new Vector3(0,1,Zdistance);
			break;
			
		case BorderPart.TopMiddle:
			align = new Vector3(0.5f,1,Zdistance);
			break;
		
		case BorderPart.RightTop:
			align = new Vector3(1,1,Zdistance);
			break;
		
		case BorderPart.RightMiddle:
			align = new Vector3(1,0.5f,Zdistance);
			break;
			
		case BorderPart.RightBottom:
			align = new Vector3(1,0,Zdistance);
			break;
			
		case BorderPart.BottomMiddle:
			align = new Vector3(0.5f,0,Zdistance);
			break;
		}
		
		// Viewport coordinates run from 0 to 1 starting at the bottom-left; for RightBottom with
		// offset (-0.15, 0.1, 0) the point is (0.85, 0.1) at Zdistance in front of the camera.
		return guiCamera.ViewportToWorldPoint(align + ScreenPositionOffset);
	}
	
	private Vector3 PinToObject()
	{
		Vector3 assignment = Vector3.zero;
		
		// Without a renderer the base stays at the world origin, so only the transformed offset is
		// returned.
		if(ParentObject.renderer != null)
		{
			Bounds bounds = ParentObject.renderer.bounds;
			// Bounds are world-space, so on a rotated parent these sizes are those of the
			// axis-aligned box, not of the mesh.
			float AssignmentWidth = bounds.size.x, AssignmentHeight = bounds.size.y;
			
			assignment = ParentObject.position;
			
			if(IsWidthRelative)
				assignment += ParentObject.transform.right * AssignmentWidth * WidthScale;
			
			if(IsHeightRelative)
				assignment += ParentObject.transform.up * AssignmentHeight * HeightScale;
		}
		
		// MultiplyVector ignores translation, so the offset follows this object's rotation and
		// scale but not its position.
		return assignment + transform.localToWorldMatrix.MultiplyVector(ObjectRelativeOffset);
	}
}
