/*
 * Forwards left-button presses and releases to the legacy GUIElement under the cursor as
 * OnMouseDown and OnMouseUp messages. It hit-tests through the GUILayer of the first camera in
 * Camera.allCameras. FindGUIElement returns null when the cursor is outside that camera's pixel
 * rect or the camera has no GUILayer.
 */
using UnityEngine;

public class GUIInputListener : MonoBehaviour 
{
	void Start () 
	{
	}

	void Update () 
	{
		if( Input.GetMouseButtonDown(0) )
		{
			GUIElement element = FindGUIElement(Camera.allCameras[0], Input.mousePosition);
			if( element ) 
			  element.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
		}
		else 
		if( Input.GetMouseButtonUp(0) )
		{
			GUIElement element = FindGUIElement(Camera.allCameras[0], Input.mousePosition);
			if( element )
				element.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
		}
	}

	GUIElement FindGUIElement(Camera camera, Vector3 mousePosition)
	{
		Rect rect = camera.pixelRect;
		if( !rect.Contains(mousePosition) )
			return null;
		
		// Check if the camera has a GUILayer
		GUILayer guiLayer = (GUILayer)camera.GetComponent(typeof(GUILayer));
		if( !guiLayer )
			return null;

		return guiLayer.HitTest(mousePosition);
	}
}
