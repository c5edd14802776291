using UnityEngine;

/// <summary>
/// Component for making GUI clickable
/// </summary>
public class Clickable2DObject : MonoBehaviour
{
	/// <summary>
	/// Event raised when this object is over this component</summary>
	public event OnMouseOver_EventHandler OnMouseOver;
	/// <summary>event handler for <see cref="OnMouseOver"/></summary>
	public delegate void OnMouseOver_EventHandler(object sender);
	public event OnMouseDown_EventHandler 		OnMouseDown;
	/// <summary>
	/// event handler for <see cref="OnMouseDown"/>
	/// </summary>
	public delegate void OnMouseDown_EventHandler(object sender);
	public event OnMousePressed_EventHandler 	OnMousePressed;
	public delegate void OnMousePressed_EventHandler(object sender);
	public event OnMouseUp_EventHandler 		OnMouseUp;
	public delegate void OnMouseUp_EventHandler(object sender);
	
	private bool m_Pressed;
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
        // Only the first camera is hit-tested.
        GUIElement hitObject = FindGUIElement(Camera.allCameras[0], Input.mousePosition);

        // check to make sure the mouse is hitting this component's gui element
        if (hitObject && hitObject.gameObject == gameObject)
        {
            // send OnMouseOver message if mouse is over object
            hitObject.SendMessage("OnMouseOver", SendMessageOptions.DontRequireReceiver);
            if (OnMouseOver != null)
            {
                OnMouseOver(this); // update event
            }
            // Button-down wins over held in the frame of the first press, so pressed fires once
            // and down fires on later frames while held.
            if (Input.GetMouseButtonDown(0)) // send OnMousePressed message if user presses input
            {
                m_Pressed = true;
                hitObject.SendMessage("OnMousePressed", SendMessageOptions.DontRequireReceiver);
                if (OnMousePressed != null)
                {
                    OnMousePressed(this); // update event
                }
            }
            else if (Input.GetMouseButton(0)) // send OnMouseDown message if user continues to press mouse button
            {
                m_Pressed = true;
                hitObject.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
                if (OnMouseDown != null)
                {
                    OnMouseDown(this); // update event
                }
            }
            else if (m_Pressed)
            {
                // if user had previously pressed and then releases, generate OnMouseUp message and update event
                m_Pressed = false;
                hitObject.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
                if (OnMouseUp != null)
                {
                    OnMouseUp(this);
                }
            }
        } // end if(hitObject)
        else
        {

            m_Pressed = false;
        }
	}
	
	GUIElement FindGUIElement(Camera camera, Vector3 mousePosition)
		{
			Rect pixelRect = camera.pixelRect;
			// A cursor outside the camera's viewport never hits anything.
			if( !pixelRect.Contains( mousePosition ) )
			{
				return null;
			}
			GUILayer guiLayer = (GUILayer)camera.GetComponent(typeof(GUILayer));
			// Without a GUI layer on the camera nothing can be hit.
			if(!guiLayer)
			{
				return null;
			}
			return guiLayer.HitTest(mousePosition);
		}
	
}
