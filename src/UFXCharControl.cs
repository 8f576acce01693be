/*
 * Walks a CharacterController toward the point a left click hits, and plays looping idle or walk
 * clips on the Man object's Animation. Awake caches both components. Each Update does three things
 * in order: a click sets the target and the walking state, the clip for the current state is
 * cross-faded, and the controller steps toward the target until it is within one unit.
 */
using UnityEngine;
using System;

[RequireComponent (typeof(CharacterController))]
public class UFXCharControl : MonoBehaviour 
{
	public GameObject Man;
	public AnimationClip idleAnimation;
	public AnimationClip walkAnimation;
	
	/// <summary>
	/// Set by a click that hits a collider and cleared on arrival; gates all movement in Update.
	/// </summary>
	bool isMoving = false;
	
	public float walkMaxAnimationSpeed = 0.75f;
	private Animation _animationM;
	
	enum CharacterState 
	{
		Idle = 0,
		Walking = 1,
	}
	
	int speed = 8;
	float gravity = 50;
	
	public void SetWrapModeLoop()
	{
		idleAnimation.wrapMode = WrapMode.Loop;
		walkAnimation.wrapMode = WrapMode.Loop;
	}

	void OnDisable () 
	{
		if (_animationM) 
		{
			if (_animationM[idleAnimation.name])
				_animationM[idleAnimation.name].weight = 0.0f;
			if (_animationM[walkAnimation.name])
				_animationM[walkAnimation.name].weight = 0.0f;
		}
	}
	
	void Awake()
	{
		_animationM = Man.GetComponent<Animation>();
		if (!_animationM)
			Debug.Log ("The character you would like to control doesn't have animations. Moving her might look weird.");
		
		if(!idleAnimation) 
		{
			// Clearing the cached Animation makes Update and OnDisable skip every animation call,
			// so a missing clip's name is never looked up.
			_animationM = null;
			Debug.Log("No idle animation found. Turning off animations.");
		}
		else
		{
			idleAnimation.wrapMode = WrapMode.Loop;
		}
		
		if(!walkAnimation) 
		{
			_animationM = null;
			Debug.Log("No walk animation found. Turning off animations.");
		}
		else
		{
			walkAnimation.wrapMode = WrapMode.Loop;
		}

		control = GetComponent<CharacterController>();
	}
	
	/// <summary>
	/// Kept across frames so walking continues toward the last clicked point; each new hit
	/// overwrites it.
	/// </summary>
	RaycastHit hit;
	
	
	public void SetSpeed(int s)
	{
		speed = s;
	}

	public void ReloadManAnimation()
	{
		if (Man != null)
		{
			_animationM = Man.GetComponent<Animation>();
		}
	}
	
	void Update() 
	{
	    if (Input.GetMouseButtonDown(0)) 
		{
	        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
	        // Casts from the camera position along the mouse ray, up to 1000 units; a click that
	        // hits nothing leaves the state unchanged.
	        if (Physics.Raycast(Camera.main.transform.position, ray.direction, out hit, 1000)) 
			{
	            isMoving = true;
	            _characterState = CharacterState.Walking;
	        }
	    }
		
		if (_animationM) 
		{
			if (_characterState == CharacterState.Idle) 
			{
				_animationM.CrossFade(idleAnimation.name);
			} 
			else if (_characterState == CharacterState.Walking) 
			{
				_animationM[walkAnimation.name].speed = walkMaxAnimationSpeed;
				_animationM.CrossFade(walkAnimation.name);
			}
		}
		
		if (isMoving) 
		{
			if (!IsGrounded() && transform.position.y >= 0.1)
			{
				verticalSpeed -= gravity * Time.deltaTime;
			}
			else 
			{
				verticalSpeed = 0;
			}

			//LookAt target
			Vector3 moveDirection = new Vector3(hit.point.x - transform.position.x, 0 , hit.point.z - transform.position.z);
			moveDirection += new Vector3(0, verticalSpeed, 0);
			// Normalizing after adding the fall speed fixes the step length: horizontal (3,0,4)
			// with verticalSpeed -5 becomes (3,-5,4)/7.07, so falling shortens horizontal travel.
			moveDirection.Normalize();
			
			collisionFlags = control.Move(moveDirection * Time.deltaTime * speed);
			
			if (IsGrounded() || transform.position.y < 0.1)
			{
				//rotate to the move direction
				Vector3 xzMove = moveDirection;
				// Only the x and z parts turn the character; a target straight above or below
				// leaves a zero vector, and LookRotation logs a warning.
				xzMove.y = 0;
				transform.rotation = Quaternion.LookRotation(xzMove);
			}

			// The arrival test uses full 3D distance to the hit point, height included.
			if (Vector3.Distance(transform.position, hit.point) < 1) 
			{
				isMoving = false;
				_characterState = CharacterState.Idle;
			}
		}
	}
	
	/// <summary>
	/// Reads the flags from the most recent Move call, so the check before Move in Update sees the
	/// previous frame's collisions.
	/// </summary>
	bool IsGrounded()
	{
		return ((collisionFlags & CollisionFlags.CollidedBelow) != 0 );
	}
	
	float verticalSpeed = 0;
	private CollisionFlags collisionFlags;
	
	private CharacterController control;
	private CharacterState _characterState;
}
