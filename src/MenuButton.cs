using UnityEngine;

[RequireComponent(typeof(GUITexture))]
public class MenuButton : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

	/// <summary>
	/// Raised on mouse release over the button's collider, not on press.
	/// </summary>
	public delegate void ButtonClicked_EventHandler(object sender);
	public event ButtonClicked_EventHandler ButtonClicked;

	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Unity calls this only when the press started on this object's collider.
	/// </summary>
	void OnMouseUp() {
		if(ButtonClicked != null) {
			ButtonClicked(this);
		}
	}
	
	void OnMouseDown() {
		
	}
}
