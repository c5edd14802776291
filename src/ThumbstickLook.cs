/*
 * Rotates its transform from a joystick by accumulating yaw and pitch angles, clamping them, and
 * reapplying them on top of the rotation captured at Start. The axes setting picks which angles
 * the stick updates. When the relevant stick axis is not at exactly -1 or 1, left/right keys drive
 * yaw instead.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Mouse Look")]
public class ThumbstickLook : MonoBehaviour {
	
	public enum RotationAxes { MouseXAndY = 0, MouseX = 1, MouseY = 2 };
	public RotationAxes axes =	RotationAxes.MouseXAndY;
	public Joystick movementStick;
	
	public float		sensitivityX		=	2.0f;
	public float		sensitivityY		=	1.0f;
	
	public float		minimumX			=	-360;
	public float		maximumX			=	 360;
	
	public float		minimumY			=	-60;
	public float		maximumY			=	 60;
	
	float rotationX = 0F;
	float rotationY = 0F;
	
	Quaternion originalRotation;
	
	void Update ()
	{
		// In this mode the stick counts only if some axis equals exactly -1 or 1; any partial
		// deflection goes to the keyboard path.
		if (axes == RotationAxes.MouseXAndY) {
			// No input
			if (movementStick.position.x != -1 && movementStick.position.x != 1 &&
				movementStick.position.y != -1 && movementStick.position.y != 1) {
				
				// emulate thumb stick input with keyboard
				UpdateKeyboardInput();
				return;
			}
			
			// Example: sensitivityX 2 with stick x at 1 adds 2 degrees of yaw per frame, so the
			// turn rate follows the frame rate.
			rotationX		=	rotationX + ( movementStick.position.x * sensitivityX);
			rotationY		=	rotationY + ( movementStick.position.y * sensitivityY);
			
			rotationX = ClampAngle (rotationX, minimumX, maximumX);
			rotationY = ClampAngle (rotationY, minimumY, maximumY);
			
			
			Quaternion xQuaternion	=	Quaternion.AngleAxis (rotationX, Vector3.up);
			Quaternion yQuaternion	=	Quaternion.AngleAxis (rotationY, Vector3.left);
			
			// Both rotations are relative to the starting rotation, and pitch is applied after
			// yaw, so it tilts around the already turned axes.
			transform.localRotation	=	originalRotation * xQuaternion * yQuaternion;
		}
		else if (axes == RotationAxes.MouseX) {
			
			// No input
			if (movementStick.position.x != -1 && movementStick.position.x != 1) {
				
				// emulate thumb stick input with keyboard
				UpdateKeyboardInput();
				return;
			}

			rotationX		=	rotationX + ( movementStick.position.x * sensitivityX);
			rotationX = ClampAngle (rotationX, minimumX, maximumX);
			
			Quaternion xQuaternion	=	Quaternion.AngleAxis (rotationX, Vector3.up);
			transform.localRotation	=	originalRotation * xQuaternion;
		}
		else {
			
			// No input
			if (movementStick.position.y != -1 && movementStick.position.y != 1) {
				
				// emulate thumb stick input with keyboard
				UpdateKeyboardInput();
				return;
			}
			
			rotationY		=	rotationY + ( movementStick.position.y * sensitivityY);
			rotationY = ClampAngle (rotationY, minimumY, maximumY);
			
			Quaternion yQuaternion	=	Quaternion.AngleAxis (rotationY, Vector3.left);
			transform.localRotation	=	originalRotation * yQuaternion;
		}
	}
	
	void UpdateKeyboardInput(){
		if(Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow)) {
			// Keys only change yaw, and the rotation is rebuilt from the starting rotation and yaw
			// with no pitch term.
			rotationX		+=	-1 * sensitivityX;
			rotationX 			=	ClampAngle (rotationX, minimumX, maximumX);
			
			Quaternion xQuaternion	=	Quaternion.AngleAxis (rotationX, Vector3.up);
			transform.localRotation	=	originalRotation * xQuaternion;
		} else if(Input.GetKey(KeyCode.D)  || Input.GetKey(KeyCode.RightArrow)) {
			rotationX		+=	1 * sensitivityX;
			rotationX 			=	ClampAngle (rotationX, minimumX, maximumX);
			
			Quaternion xQuaternion	=	Quaternion.AngleAxis (rotationX, Vector3.up);
			transform.localRotation	=	originalRotation * xQuaternion;
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		// Make the rigid body not change rotation
		if (GetComponent<Rigidbody>())
			GetComponent<Rigidbody>().freezeRotation = true;

		// This is captured once, so every later rotation is an offset from this base, not from the
		// current rotation.
		originalRotation = transform.localRotation;
	}
	
	public static float ClampAngle (float angle, float min, float max)
	{
		// The angle is wrapped by 360 once, so -400 becomes -40, before Mathf.Clamp limits it to
		// the range; with a range of -60 to 60, an angle of 75 returns 60.
		if (angle < -360F)
			angle += 360F;
		if (angle > 360F)
			angle -= 360F;
		return Mathf.Clamp (angle, min, max);
	}
}
