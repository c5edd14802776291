using UnityEngine;

/// <summary>
/// A pooled caption (damage, score, gold, checkpoint messages) that drifts by its velocity and
/// hides itself when its time is up. ScrollingTextManager hands out the inactive ones.
/// </summary>
public class ScrollingText : MonoBehaviour
{
	[HideInInspector]
	public Transform m_LocalTransform;

	private TextMesh m_TextMesh;
	private MeshRenderer m_MeshRenderer;
	private Vector2 m_Velocity;
	private Vector2 m_Acceleration;
	private float m_HideTime;
	private bool m_Active;

	void Awake()
	{
		m_LocalTransform = transform;
		m_TextMesh = GetComponentInChildren<TextMesh>();
		m_MeshRenderer = GetComponentInChildren<MeshRenderer>();
	}

	/// <summary>
	/// True from Show until Hide, so the manager does not hand it out twice; a new instance is free.
	/// </summary>
	public bool IsActive
	{
		get { return m_Active; }
	}

	public string Caption
	{
		get { return m_TextMesh.text; }
	}

	public void Show()
	{
		m_Active = true;
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		m_Active = false;
		gameObject.SetActive(false);
	}

	public void ShowScrolling(string caption, Vector3 position, Vector2 velocity, float duration, ScrollingTextManager.MaterialColor color)
	{
		ShowScrolling(caption, position, velocity, duration, color, Vector2.zero);
	}

	/// <summary>
	/// The velocity is per 1/60 second frame, as sprite directions are, and grows by the
	/// acceleration each second, so the caption can curve away; duration is in seconds.
	/// </summary>
	public void ShowScrolling(string caption, Vector3 position, Vector2 velocity, float duration, ScrollingTextManager.MaterialColor color, Vector2 acceleration)
	{
		Show();
		m_TextMesh.text = caption;
		m_LocalTransform.position = position;
		m_Velocity = velocity;
		m_Acceleration = acceleration;
		m_MeshRenderer.sharedMaterial = ScrollingTextManager.GetMaterialForColor(color);
		m_HideTime = Time.time + duration;
	}

	void Update()
	{
		m_Velocity += m_Acceleration * Time.deltaTime;
		m_LocalTransform.position += new Vector3(m_Velocity.x, m_Velocity.y, 0.0f) * SpriteBase.mMovementSpeedOffset * Time.deltaTime;

		if (Time.time >= m_HideTime)
		{
			Hide();
		}
	}
}
