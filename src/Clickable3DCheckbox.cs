using UnityEngine;

/// <summary>
/// Component for creating 3D checkboxes that use clickable3dbutton
/// </summary>
[RequireComponent(typeof(Clickable3DObject))]
public class Clickable3DCheckbox : MonoBehaviour
{
	public event OnCheckChanged_EventHandler OnCheckChanged;
	public delegate void OnCheckChanged_EventHandler(object sender, bool checkedState);

	// reference to the material that should be used when the button is unchecked
	public Material m_MaterialUnchecked;
	
	// reference to the material that should be used when the button is checked
	public Material m_MaterialChecked;
	
	// reference that the clickable3dbutton attached to this same game object
	private Clickable3DObject m_Clickable3DObject;
	
	// flag to determine whether button is checked or not
	[HideInInspector]
	public 	bool	m_Checked;
	
	// array to store other buttons that behave like tabs and or radio buttons
	public 	Clickable3DCheckbox[] m_Siblings;
	
	void Awake()
	{
		// get component attached to this object
		m_Clickable3DObject = GetComponent<Clickable3DObject>();
		
		// bind the OnObjectMouseUp method to the mouseup event in clickable3dbutton
		m_Clickable3DObject.OnMouseUp += new Clickable3DObject.OnMouseUp_EventHandler(m_Clickable3DObject_OnMouseUp);
	}

	// Use this for initialization
	void Start ()
	{
	
	}

	
	/// <summary>
	/// Called when a mouseup event occurs on the clickable3dbutton
	/// </summary>
	void m_Clickable3DObject_OnMouseUp (object sender, int fingerID)
	{
		// if there are other buttons that should behave like this button, run code to reset them
		// with the new checked state
		if(m_Siblings!=null && m_Siblings.Length>0)
		{
			// Siblings are given this box's state before it flips, so checking an unchecked box
			// unchecks the others like radio buttons or tabs.
			for(int i=0; i<m_Siblings.Length; i++)
			{
				// The list may include this box itself, which is skipped and set below.
				if(!m_Siblings[i].Equals(this))
				{
					m_Siblings[i].SetChecked(m_Checked);
				}
			}
			// Set after the siblings so this box's change event fires last.
			SetChecked(!m_Checked);		
		}
		else // otherwise, simply toggle the checked state
		{
			SetChecked(!m_Checked);
		}
		
		
	}
	
	/// <summary>
	/// Method for setting the check state and updating the material of this component
	/// </summary>
	public void SetChecked(bool bChecked)
	{
		m_Checked = bChecked;
		
		// if checked, apply the checked material, otherwise, apply the unchecked material
		if(m_Checked)
		{
			// The shared material is assigned, so the change applies without making a per-object
			// material copy.
			GetComponent<Renderer>().sharedMaterial = m_MaterialChecked;
		}
		else
		{
			GetComponent<Renderer>().sharedMaterial = m_MaterialUnchecked;
		}
		
		
		// The event fires on every call, even when the state stays the same.
		if(OnCheckChanged != null)
		{
			OnCheckChanged(this, m_Checked);
		}

	}	// end void SetChecked
	
	void Update () {
	
	}
	
}
