using UnityEngine;

/// <summary>
/// Has no behaviour; only the Unity message stubs exist.
/// </summary>
public class GamePlayEventListener : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
