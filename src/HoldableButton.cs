/*
 * Gives a Clickable3DObject a pressed look. On press it swaps in the pressed material and text
 * colour, then raises its own OnMousePressed. Inside this class only Start sets the up look; other
 * code calls SetState(false) to release the button.
 */
using UnityEngine;

[RequireComponent(typeof(Clickable3DObject))]
public class HoldableButton : MonoBehaviour 
{
	public Color m_UpColor = Color.gray;
	public Color m_PressedColor = Color.white;
	public Material m_Pressed;
	Material m_Up;
	bool m_IsPressed;
	[HideInInspector]public Clickable3DObject m_Clickable3DObject;
	[HideInInspector]public TextMesh m_TextMesh;

	public delegate void OnMousePressed_EventHandler(HoldableButton sender);
	public event OnMousePressed_EventHandler OnMousePressed;

	void Awake()
	{
		m_Clickable3DObject = GetComponent<Clickable3DObject>();
		m_Clickable3DObject.OnMousePressed += new Clickable3DObject.OnMousePressed_EventHandler(m_Clickable3DObject_OnMousePressed);
		m_TextMesh = GetComponentInChildren<TextMesh>();
	}
		
	void Start () 
	{
		// The up material is remembered only when a pressed material is assigned, since without
		// one the renderer's material is never swapped.
		if (m_Pressed != null)
			m_Up = GetComponent<Renderer>().sharedMaterial;

		SetState(false);
	}

	void m_Clickable3DObject_OnMousePressed(object sender, int fingerID)
	{
		SetState(true);
		if (OnMousePressed != null)
			OnMousePressed(this);
	}

	public void SetState(bool pressed)
	{
		m_IsPressed = pressed;
		if (m_IsPressed)
		{
			if(m_Pressed != null)
				GetComponent<Renderer>().sharedMaterial = m_Pressed;

			if (m_TextMesh != null)
				m_TextMesh.GetComponent<Renderer>().material.color = m_PressedColor;
		}
		else
		{
			if(m_Up != null)
				GetComponent<Renderer>().sharedMaterial = m_Up;
			
			if (m_TextMesh != null)
				m_TextMesh.GetComponent<Renderer>().material.color = m_UpColor;
		}
	}

	void Update()
	{
	}
}
