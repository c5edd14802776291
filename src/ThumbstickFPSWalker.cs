/*
 * Moves a CharacterController from a joystick's position, and uses keyboard keys when the stick
 * reads exactly zero. While grounded, each frame builds a local direction, with x from the stick's
 * x when strafing and z from its y. It turns that direction into world space and scales it by
 * speed. Gravity is then subtracted and the controller moved, and the collision flags decide
 * whether the next frame counts as grounded.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class ThumbstickFPSWalker : MonoBehaviour {
	
	public Joystick movementStick;
	public float		speed			=	6.0f;
	public float		jumpSpeed		=	8.0f;
	public float		gravity			=	20.0f;
	public float		sensitivityX	=	1.0f;
	public float		sensitivityZ	=	1.0f;
	
	public bool			strafe			=	true;
	
	private Vector3		moveDirection	=	Vector3.zero;
	private bool grounded = true;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
		if (grounded)
		{
			// We are grounded, so recalculate
			// move direction directly from axes
			if (strafe)
			{
				moveDirection	=	new Vector3(movementStick.position.x * sensitivityX, 0, movementStick.position.y * sensitivityZ);
			}
			else
			{
				moveDirection = new Vector3(0, 0, movementStick.position.y * sensitivityZ);
			}
			
			
			
			// Keys apply only when both stick axes are exactly 0; A/D replace x but keep the z set
			// by W/S.
			if (movementStick.position.y == 0 && movementStick.position.x == 0)
			{
				// emulate thumb stick input with keyboard
				
				if(Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
				{	
					moveDirection	=	new Vector3(0, 0, 1 * sensitivityZ);
				}
				else if(Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
				{
					moveDirection	=	new Vector3(0, 0, -1 * sensitivityZ);
				}
				
				if (strafe)
				{	
					if(Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
					{
						moveDirection	=	new Vector3(-1 * sensitivityX, 0, moveDirection.z);
					}
					else if(Input.GetKey(KeyCode.D)  || Input.GetKey(KeyCode.RightArrow))
					{
						moveDirection	=	new Vector3(1 * sensitivityX, 0, moveDirection.z);
					}
				}
			}
			

			
			
			
			// Scale by speed
			moveDirection			=	transform.TransformDirection(moveDirection);
			moveDirection	*=	speed;
			
		}
		
		// Step 2
		if (moveDirection != Vector3.zero)
		{
			// Apply gravity
			moveDirection.y		-=	gravity * Time.deltaTime;
	
			
			// Move the controller
			CharacterController	controller		=	(CharacterController)GetComponent(typeof(CharacterController));
			CollisionFlags 		flags			=	controller.Move(moveDirection * Time.deltaTime);
			// Airborne frames skip the grounded block, so the previous direction is reused and
			// gravity keeps accumulating in y until a move collides below.
			grounded									=	(flags & CollisionFlags.CollidedBelow) != 0;
				
		}
	}
}
