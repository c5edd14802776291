using UnityEngine;

/// <summary>
/// Unity keeps a Projectile on the same object alongside this component.
/// </summary>
[RequireComponent(typeof(Projectile))]
public class SeekTarget : MonoBehaviour {

    public Transform m_Target;
    public float m_SeekSpeed = 0.0f;

	// Use this for initialization
	void Awake () {
	
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
