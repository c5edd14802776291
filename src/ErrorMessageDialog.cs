/*
 * Shows an error message on demand and hides the dialog again when its OK button is pressed.
 */
using UnityEngine;

public class ErrorMessageDialog : MonoBehaviour 
{
	public Clickable3DObject m_ButtonOk;
	public TextMesh m_Caption;
	
	// Monobehaviour functions
	void Awake () 
	{	
		this.m_ButtonOk.OnMousePressed += new Clickable3DObject.OnMousePressed_EventHandler(m_ButtonOk_OnMousePressed);
	}
	
	// Public functions
	
	public void Show(string errorMessage)
	{
		// Activating first lets Awake run on a dialog that starts inactive, which wires up the OK
		// handler.
		gameObject.SetActive(true); 
		
		this.m_Caption.text = errorMessage;
	}
	
	// Privates
	private void m_ButtonOk_OnMousePressed (object sender, int TouchID) 
	{
		gameObject.SetActive(false);
	}

	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
