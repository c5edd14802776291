using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class Thumbstick3D : MonoBehaviour {
	
	/// <summary>
	/// Points to the most recently awakened instance and is cleared when that object is destroyed.
	/// </summary>
	public static Thumbstick3D mSelf;
	
	public enum DirectionAxis {Both, Y, X}
	public DirectionAxis m_DirectionAxis = DirectionAxis.Both;
	
	
	public enum KeyboardInputSet {WASD, Arrows}
	public KeyboardInputSet m_KeyboardInputSet = KeyboardInputSet.WASD;
	
	
	public Vector2 m_MoveSpeed = new Vector3(1.0f, 1.0f);
	public Vector2 m_LookSpeed = new Vector3(1.0f, 1.0f);

	/// <summary>
	/// -1 means no finger owns the stick. The mouse path uses 0 as its owner id.
	/// </summary>
	[HideInInspector]
	public int m_fingerId = -1;
		
	private MeshRenderer m_MeshRenderer;
	private Bounds m_Bounds;
	
	private Vector3 m_ScreenCenter;
	
	private Transform m_LocalTransform;
	
	public Transform m_ThumbstickCenter;
	private Vector3 m_ThumbstickCenterPosition;
	
	public float m_RadiusPercentage = 1.0f;
	private float m_RadiusInScreenSpace;
	public float m_RadiusDeadZone = 0.15f;
	public bool m_TrimDeadZoneIntensity = true;
	
	public AudioClip m_FootStep;
	public float m_FootStepFrequency = 0.35f;
	private float m_LastFootStep;
	
	public string m_CameraTag;
	private Camera m_Camera;
	
	[HideInInspector]
	public Vector2 m_CurrentDirection;
	
	void OnDestroy()
	{
		mSelf	=	null;
	}

	// Use this for initialization
	void Awake () {
		mSelf	=	this;
		
		GameObject cameraGameObject = (!string.IsNullOrEmpty(m_CameraTag)) ? GameObject.FindGameObjectWithTag(m_CameraTag) : null;
		if (cameraGameObject == null)
			m_Camera = Camera.main; // fallback, some apps may not use the tags
		else
			m_Camera = cameraGameObject.GetComponent<Camera>();
		
		m_MeshRenderer = GetComponent<MeshRenderer>();
		// Bounds are read once in Awake, in world space. Moving or scaling the stick later does
		// not change the radius.
		m_Bounds = m_MeshRenderer.bounds;
		
		m_LocalTransform = transform;
		
		
	}
	
	private	void	InitPositions()
	{
		m_ScreenCenter = m_Camera.WorldToScreenPoint(m_LocalTransform.position);
		m_ScreenCenter.z = 0;
			
		m_ThumbstickCenterPosition = m_ThumbstickCenter.localPosition;
		// The radius is the screen-space x distance from the centre to the bounds' max corner.
		// Example: centre at x=100, corner at x=180, percentage 1 gives 80 px.
		m_RadiusInScreenSpace = Mathf.Abs((m_Camera.WorldToScreenPoint(m_Bounds.max) - m_ScreenCenter).x * m_RadiusPercentage);	
	}
	
	
	
	// Use this for initialization
	void Start () {
		InitPositions();
	}
	
	void PlayAudio_FootStep()
	{
	}
	
	// Update is called once per frame
	void Update () {
		
		Vector3 emulatedVelocity = Vector3.zero;
		bool inputActive = false;
		float intensity = 0;
		
		// In the editor, or when multitouch is off, the touch path is skipped and the mouse and
		// keyboard drive the stick.
		if (Input.multiTouchEnabled && !Application.isEditor)
		{
			for (int i=0; i<Input.touchCount; i++)
			{
				Touch t = Input.GetTouch(i);
				TouchPhase phase = t.phase;
				
				// A free stick can be claimed by a finger that is down and inside the radius. An
				// owned stick only follows its own finger while it is Moved or Stationary. Once
				// that finger ends, nothing sets inputActive, and the stick is released below.
				if ((m_fingerId == -1 && (phase == TouchPhase.Stationary || phase == TouchPhase.Began || phase == TouchPhase.Moved)) ||
					(m_fingerId == t.fingerId && (phase == TouchPhase.Moved || phase == TouchPhase.Stationary)))
				{
					Vector2 touchPoint = t.position;
					Vector3 touchPosition = new Vector3(touchPoint.x , touchPoint.y, 0);
											  
					if (m_fingerId > -1) // we dont want to lose the m_FingerId ... we just want to check everything again and
					{
						
						inputActive = true;
						
						emulatedVelocity = GetVelocity(touchPosition, out intensity);
						
						break;
					}
					
					// this is to start out a new fingerId one isnt set AND the finger is on the trackpad
					// GetTouch sometimes sends (0,0) for fingers on the edge of the screen so we use mouse detech
					if (IsMouseInBounds(touchPosition))
					{
						m_fingerId = t.fingerId;
						inputActive = true;
						
						emulatedVelocity = GetVelocity(touchPosition, out intensity);
	
						
						break;
					}
				}
			}
		}
		else
		{
			if (Input.GetMouseButton(0))
			{
				if (m_fingerId > -1)
				{
					inputActive = true;
					emulatedVelocity = GetVelocity(Input.mousePosition, out intensity);
				}
				else if (IsMouseInBounds(Input.mousePosition))
				{
					m_fingerId = 0;
					inputActive = true;
					emulatedVelocity = GetVelocity(Input.mousePosition, out intensity);
				}
			}
			
			// Keys are read only when no pointer is driving the stick. Up beats down and left
			// beats right. A diagonal gives a vector of length about 1.41, because it is not
			// normalized.
			if (inputActive == false)
			{
				// emulate thumb stick input with keyboard
				switch(m_KeyboardInputSet)
				{
				case KeyboardInputSet.Arrows:
					{
						if(Input.GetKey(KeyCode.UpArrow))
						{	
							emulatedVelocity.y = 1.0f;
						}
						else if(Input.GetKey(KeyCode.DownArrow))
						{
							emulatedVelocity.y = -1.0f;
						}
						
						if(Input.GetKey(KeyCode.LeftArrow))
						{
							emulatedVelocity.x = -1.0f;
						}
						else if(Input.GetKey(KeyCode.RightArrow))
						{
							emulatedVelocity.x = 1.0f;
						}
						break;
					}
				case KeyboardInputSet.WASD:
					{
						if(Input.GetKey(KeyCode.W))
						{
							emulatedVelocity.y = 1.0f;
						}
						else if(Input.GetKey(KeyCode.S))
						{
							emulatedVelocity.y = -1.0f;
						}
						
						if(Input.GetKey(KeyCode.A))
						{
							emulatedVelocity.x = -1.0f;
						}
						else if(Input.GetKey(KeyCode.D))
						{
							emulatedVelocity.x = 1.0f;
						}
						break;
					}
				}
				
				if (emulatedVelocity != Vector3.zero)
				{
					intensity = 1;
					inputActive = true;
				}
			}
		}

		// now handle the actual input
		ApplyButtons(emulatedVelocity, intensity);	
		
		// Releasing the finger here lets any touch claim the stick on the next frame.
		if (inputActive == false)
		{
			m_ThumbstickCenter.localPosition = m_ThumbstickCenterPosition;
			m_fingerId = -1;
		}
	}
	
	/// <summary>
	/// Gets the velocity.
	/// </summary>
	/// <returns>
	/// The velocity.
	/// </returns>
	/// <param name='screenPosition'>
	/// Screen position.
	/// </param>
	/// <param name='intensity'>
	/// Intensity 0 - 1, How close to the edge of the thumbstick the input is. 1 as the edge.
	/// </param>
	private Vector3 GetVelocity(Vector3 screenPosition, out float intensity)
	{
		intensity = 0;
		
		// get as much vitall speed as we can
		if (m_TrimDeadZoneIntensity)
		{
			// The dead zone is a fraction of the radius. Example: distance 50 px, dead zone 0.15,
			// radius 80 px gives (50/80-0.15)/(1-0.15), about 0.56. Clamp01 below turns a negative
			// result inside the dead zone into 0 and caps it at 1 past the edge.
			intensity	=	(Vector3.Distance(m_ScreenCenter, screenPosition) / m_RadiusInScreenSpace	-	m_RadiusDeadZone)		/ 	(	1	-	m_RadiusDeadZone);
		}
		else if (intensity < m_RadiusDeadZone) // just check the max speed in this case
		{
			intensity = Vector3.Distance(m_ScreenCenter, screenPosition) / m_RadiusInScreenSpace;
		}
		
		// we need to clamp intensity here because we might be reaching beyond the edge of the screen ... causing out limits to be passed ( scene hoping )
		return ((screenPosition - m_ScreenCenter).normalized * Mathf.Clamp01(intensity));
	}
	/// <summary>
	/// Applies the buttons.
	/// </summary>
	/// <param name='velocity'>
	/// Velocity.
	/// </param>
	/// <param name='intensity'>
	/// Intensity.
	/// </param>
	private void ApplyButtons(Vector3 velocity, float intensity)
	{
		switch(m_DirectionAxis)
		{
			case DirectionAxis.X:
			{
				velocity.y = 0;
				break;
			}
			
			case DirectionAxis.Y:
			{
				velocity.x = 0;
				break;
			}
		}
		
		Vector2 velocity2 = new Vector2(velocity.x, velocity.y);
		
		// play audio on input
		if (velocity.y != 0 && m_LastFootStep + (1.75f - intensity) * m_FootStepFrequency < Time.time)
		{
			PlayAudio_FootStep();
			m_LastFootStep		=	Time.time;
		}
		
		// now move the thumb stick
		m_ThumbstickCenter.localPosition		=	m_ThumbstickCenterPosition	+	new Vector3(velocity2.x, -velocity2.y, 0);
		
		m_CurrentDirection						=	velocity2;
	}
	
	/// <summary>
	/// Determines whether this instance is mouse in bounds the specified screenPosition.
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is mouse in bounds the specified screenPosition; otherwise, <c>false</c>.
	/// </returns>
	/// <param name='screenPosition'>
	/// If set to <c>true</c> screen position.
	/// </param>
	public bool IsMouseInBounds(Vector3 screenPosition)
	{	
		return Vector3.Distance(m_ScreenCenter, screenPosition) <= m_RadiusInScreenSpace;
	}
	
	void OnDisable()
	{
	}
}
