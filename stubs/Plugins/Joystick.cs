// Stand-in for the on-screen thumbstick script: its position (-1..1 per axis) is set by the host or a test instead of by touches.
using UnityEngine;

public class Joystick : MonoBehaviour
{
	public Vector2 position;
}
