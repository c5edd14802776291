using UnityEngine;

/// <summary>
/// Component for making 3D objects clickable. The pointer (the mouse, or each touch with its
/// finger id) is hit-tested against this object's own collider through its camera.
/// </summary>
public class Clickable3DObject : MonoBehaviour
{
	/// <summary>
	/// Raised when a press starts over this object</summary>
	public event OnMousePressed_EventHandler OnMousePressed;
	/// <summary>event handler for <see cref="OnMousePressed"/></summary>
	public delegate void OnMousePressed_EventHandler(object sender, int fingerID);
	/// <summary>
	/// Raised when a press that started over this object is released over it</summary>
	public event OnMouseUp_EventHandler OnMouseUp;
	/// <summary>event handler for <see cref="OnMouseUp"/></summary>
	public delegate void OnMouseUp_EventHandler(object sender, int fingerID);

	// material shown when the button is up; with none set the material is left alone
	public Material m_MaterialNormal;

	// material shown while the button is held; with none set the material is left alone
	public Material m_MaterialPressed;

	// caption of the button; taken from the children when none is set
	public TextMesh m_Text;

	// tag of the camera the button is seen through; the main camera when empty or not found
	public string m_CameraTag;

	// effect played on press
	public MusicController.EffectClip m_PressClip = MusicController.EffectClip.MenuButtonPress;

	private Camera m_Camera;
	private Collider m_Collider;

	// finger holding the button, -1 when not held (the mouse counts as finger 0)
	private int m_PressedFingerID = -1;

	void Awake()
	{
		m_Collider = GetComponent<Collider>();

		if (m_Text == null)
			m_Text = GetComponentInChildren<TextMesh>();
	}

	// A press still held when the button is switched off is dropped.
	void OnDisable()
	{
		m_PressedFingerID = -1;
	}

	void Start()
	{
		SetCameraForTag(m_CameraTag);
	}

	/// <summary>
	/// Hit-tests through the camera with the given tag, or the main camera when none has it.
	/// </summary>
	public void SetCameraForTag(string cameraTag)
	{
		m_CameraTag = cameraTag;
		GameObject cameraGO = !string.IsNullOrEmpty(m_CameraTag) ? GameObject.FindGameObjectWithTag(m_CameraTag) : null;
		if (cameraGO == null)
			m_Camera = Camera.main;
		else
			m_Camera = cameraGO.GetComponent<Camera>();
	}

	/// <summary>
	/// Shows the pressed material (true) or the normal one (false).
	/// </summary>
	public void SetMaterial(bool pressed)
	{
		Material material = pressed ? m_MaterialPressed : m_MaterialNormal;
		if (material != null)
			GetComponent<Renderer>().sharedMaterial = material;
	}

	void Update()
	{
		if (m_Camera == null || m_Collider == null)
			return;

		// Touches are read when there are any; otherwise the mouse, as finger 0.
		if (Input.touchCount > 0)
		{
			for (int i = 0; i < Input.touchCount; i++)
			{
				Touch t = Input.GetTouch(i);
				if (t.phase == TouchPhase.Began)
				{
					if (m_PressedFingerID == -1 && IsHit(t.position))
						Press(t.fingerId);
				}
				else if (t.fingerId == m_PressedFingerID && (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled))
				{
					Release(t.fingerId, t.phase == TouchPhase.Ended && IsHit(t.position));
				}
			}
		}
		else
		{
			if (Input.GetMouseButtonDown(0))
			{
				if (m_PressedFingerID == -1 && IsHit(Input.mousePosition))
					Press(0);
			}
			else if (m_PressedFingerID != -1 && !Input.GetMouseButton(0))
			{
				Release(m_PressedFingerID, IsHit(Input.mousePosition));
			}
		}
	}

	bool IsHit(Vector3 screenPosition)
	{
		RaycastHit hit;
		Ray ray = m_Camera.ScreenPointToRay(screenPosition);
		return m_Collider.Raycast(ray, out hit, Mathf.Infinity);
	}

	void Press(int fingerID)
	{
		m_PressedFingerID = fingerID;
		SetMaterial(true);
		MusicController.PlayEffect(m_PressClip, SharedCode.GameOptions.SoundVolume);

		if (OnMousePressed != null)
			OnMousePressed(this, fingerID);
	}

	void Release(int fingerID, bool overObject)
	{
		m_PressedFingerID = -1;
		SetMaterial(false);

		// Released away from the button, the press is dropped.
		if (overObject && OnMouseUp != null)
			OnMouseUp(this, fingerID);
	}
}
