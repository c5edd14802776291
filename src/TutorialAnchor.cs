using UnityEngine;

//for locations in the original intro sequence screens
public class TutorialAnchor : MonoBehaviour
{
	#region REFERENCES & ENUM
	public enum Location
	{
		TopLeft,
		TopRight,
		BottomLeft,
		BottomRight,

		TopCenter,
		BottomCenter
	}

	public Location m_Location; 

	MeshRenderer m_MeshRenderer = null;
	Transform m_Transform = null;
	
	//cache of anchors by location
	static TutorialAnchor[] mTutorialAnchors = new TutorialAnchor[System.Enum.GetValues(typeof(TutorialAnchor.Location)).Length];
	#endregion
	
	#region UTILITY METHODS
	void Awake()
	{
		m_MeshRenderer = GetComponent<MeshRenderer>();
		m_Transform = transform;
		
		mTutorialAnchors[(int)m_Location] = this;
	}
	
	public static Vector3 GetPosition(Location loc)
	{
		// Needs an anchor for loc to have run Awake; an empty slot throws.
		return mTutorialAnchors[(int)loc].m_Transform.position;
	}

	// Use this for initialization
	void Start()
	{
		//disable mesh renderer
		m_MeshRenderer.enabled = false;
	}

	// Update is called once per frame
	void Update()
	{
	}
	#endregion
}
