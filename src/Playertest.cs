/*
 * Drives the player's rigidbody each physics step. It steers by accelerometer tilt or input axes,
 * clamps speed between minVelocity and maxVelocity (or sets a boosted speed), pushes forward, and
 * updates the shared time, score, distance and current speed. It ends boost and invisibility when
 * their times pass. It sets game over once the downward ray has hit something tagged "World", or
 * nothing, for over a second. Jumps, from the space key in Update or from Jump, need ground
 * contact tracked by the collision callbacks and the minimum speed reached once. Lean and jump
 * animations are cross-faded across four characters by coroutines that stagger them by 0.1
 * seconds.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class Playertest: MonoBehaviour  {
	public float maxVelocity ;
	public float minVelocity ;

	public float speed;

	float nxtTime;
	
	float jumpForce;
	float sideForce;

	/// <summary>
	/// True selects accelerometer steering; false selects the Vertical and Horizontal axes.
	/// </summary>
	bool isAcc = true;

	float gmOverTime = 0;
	bool chkGameOverTime = false; 

	/// <summary>
	/// Ground contact: set on collision enter and stay, cleared on exit.
	/// </summary>
	bool jumpToggle = true;
	
	/// <summary>
	/// Becomes true once speed reaches 5 and is never reset here; it gates steering, jumping and
	/// the minimum-speed clamp.
	/// </summary>
	bool minVelChk = false;
	bool toggleMax1, toggleMax2;

	Rigidbody thisRigidBody ;
	public ParticleSystem magnetPower;
	public ParticleSystem magnetPower1;

	float magnitude;
	float score;
	RaycastHit hit;
	
	public Animation girlAnimationTarget = null;
	public Animation boyAnimationTarget = null;
	public Animation womanAnimationTarget = null;
	public Animation manAnimationTarget = null;
	
	float upWardMotion;
	float rightMotion;
	
	public float yVel = 0f;
	public Vector3 localV;
	public Vector3 worldV;

	
	public IEnumerator Start () 
	{
		if (!Global.gameOver) {
			// avgSpeed is the midpoint, e.g. min 10 and max 20 give 15; distance is derived from
			// it, not from actual speed.
			Global.avgSpeed = (maxVelocity+minVelocity)/2;
			minVelChk = false;
			thisRigidBody = (Rigidbody) GetComponent(typeof(Rigidbody));
			// Launch: after two seconds the forward speed is set to 10, and two seconds later the
			// steering and jump forces become nonzero.
			yield return new WaitForSeconds(2);
			rigidbody.velocity = transform.forward*10;
			yield return new WaitForSeconds(2);
			
			sideForce = 1400;
			jumpForce = 14000;
		}
	}
	
	public void Update () 
	{
		if (!Global.gameOver) {
			Animate();
			
			if(Input.GetKeyDown(KeyCode.Space) && jumpToggle && minVelChk)
			{
				thisRigidBody.AddForce(Vector3.up * jumpForce);
				StartCoroutine(AnimateJump());
			}

			// maxVelocity rises once by 2 past 5000 distance and once by 1 past 2000.
			if(Global.distance > 5000 && !toggleMax2)
			{
				maxVelocity+=2;
				toggleMax2 = true;
			}
			else if(Global.distance > 2000 && !toggleMax1)
			{
				maxVelocity+=1;
				toggleMax1 = true;
			}
		}
	}
	
	public void FixedUpdate()
	{
		if (!Global.gameOver) {
			// V is read before the clamps below, and each clamp rescales it.
			Vector3 V = thisRigidBody.velocity ;
			magnitude = thisRigidBody.velocity.magnitude;

			if (isAcc) {
				if(minVelChk)
				{
					// Sideways force scales with the device's x tilt.
					thisRigidBody.AddRelativeForce(new Vector3 (Input.acceleration.x,0,0)*sideForce);
				}
			} else {
				if(minVelChk)
				{
					// In axis mode, Vertical input turns the body with torque that grows with
					// current speed.
					thisRigidBody.AddRelativeTorque (new Vector3(0,Input.GetAxis("Vertical"),0)*magnitude*25);
					thisRigidBody.AddRelativeForce (new Vector3(Input.GetAxis("Horizontal"),0,0)*sideForce);
				}
			}

			if(magnitude>=5)
			{
				minVelChk = true;
			}


			//------------------POWER UP THINGIE-------------------//
			if(Global.isMagnetOn)
			{
				magnetPower.enableEmission = true;
				magnetPower1.enableEmission = true;
			}
			else
			{
				magnetPower.enableEmission = false;
				magnetPower1.enableEmission = false;
			}

			if(Global.isInvisibleOn && Time.time > Global.InvisiblePowerUpTime)
			{
				Global.isInvisibleOn = false;
				Debug.Log("Invisible off");
			}
			if(Global.isBoostOn)
			{
				// While boosted, the speed is set to maxVelocity+5 along the current direction, or
				// forward if at rest (e.g. max 20 gives 25), and the jump and side forces are
				// raised.
				V = magnitude > 0 ? V*((maxVelocity+5)/magnitude) : transform.forward*(maxVelocity+5);
				thisRigidBody.velocity = V;
				jumpForce = 20000;
				sideForce = 2000;
				
				// When the boost time passes, boost and invisibility both end, and the forces and
				// gravity's y return to their normal values.
				if(Time.time > Global.BoostPowerUpTime)
				{	
					Global.isBoostOn = false;
					Global.isInvisibleOn = false;
					jumpForce = 14000;
					sideForce = 1400;
					Vector3 gravity = Physics.gravity;
					gravity.y = -9.81f;
					Physics.gravity = gravity;
					
				}
			}
			else if(magnitude > maxVelocity)
			{
				// Example: speed 30 with max 20 scales the velocity by 2/3 and keeps its
				// direction.
				V = V * (maxVelocity/magnitude);
				thisRigidBody.velocity = V;
			}
			
			// Applied after the max clamp, to the clamped speed; a body at rest is sent forward.
			if(minVelChk && V.magnitude < minVelocity)
			{
				V = V.magnitude > 0 ? V * (minVelocity/V.magnitude) : transform.forward*minVelocity;
				thisRigidBody.velocity = V;
			}

			// The forward push comes after the clamps, so speed can exceed the cap until the next
			// step clamps it.
			rigidbody.AddForce (transform.forward*speed);

      
			
			Global.currentSpeed = thisRigidBody.velocity.magnitude;
			// Global.time advances about once per second (every 0.99 s).
			if(Time.time > nxtTime)
			{
				nxtTime = Time.time + 0.99f; 
				Global.time++;
			}
			
			
			// The score gains 0.1 a step, kept in a float so the fractions add up.
			score += 0.1f;
			Global.score = (int)score;
			// Example: time 30 and avgSpeed 15 give distance 150.
			Global.distance = (Global.time / 3) * Global.avgSpeed ;
			
			
			// The ray reaches 10 units down. A "World" hit or no hit starts a one-second timer
			// once; any other hit cancels it.
			if( Physics.Raycast( transform.position , -Vector3.up, out hit, 10)  )
				if(hit.collider.CompareTag("World"))
				{
					if(!chkGameOverTime)
					{
						gmOverTime = Time.time + 1;
						chkGameOverTime = true;
					}
				}
				else
				{
					chkGameOverTime = false;
				}
			else
				if(!chkGameOverTime)
				{
					Debug.Log("in");gmOverTime = Time.time + 1;
					chkGameOverTime = true;
				}
			
			// Game over also makes gravity stronger (y -25).
			if(chkGameOverTime && Time.time > gmOverTime)
			{
				Vector3 gravity = Physics.gravity;
				gravity.y = -25;
				Physics.gravity = gravity;
				
				Global.gameOver = true;
			}
		}
	}
	
	public void OnCollisionEnter()
	{
		jumpToggle = true;
	}

	public void OnCollisionStay()
	{
		jumpToggle = true;
	}
	
	public void OnCollisionExit()
	{
		jumpToggle = false;
	}

	/// <summary>
	/// Same jump as the space key, for callers outside Update, with the same contact and speed
	/// gates plus a game-over check.
	/// </summary>
	public void Jump()
	{
		if (!Global.gameOver && jumpToggle && minVelChk) {
						StartCoroutine (AnimateJump ());

						thisRigidBody.AddForce (Vector3.up * jumpForce);
				}
	}
	
	public void Animate()
	{
		// Runs only when all four targets are set, and leaning is not updated while the man's jump
		// animation plays.
		if(manAnimationTarget != null && womanAnimationTarget != null && girlAnimationTarget != null  && boyAnimationTarget != null)
		{
			if(!manAnimationTarget.IsPlaying("Jump"))
			{
				upWardMotion = Vector3.Dot(transform.up, thisRigidBody.velocity);

				rightMotion = Vector3.Dot(transform.right, thisRigidBody.velocity);
							
				// Sinking faster than 0.5 along the body's up axis leans back; rising again after
				// a lean-back leans forward.
				if(upWardMotion < -0.5f)
				{
					StartCoroutine(AnimateLeanBack());
				}
				else if(girlAnimationTarget.IsPlaying("LeanBack") && upWardMotion > 0)
				{
					StartCoroutine(AnimateLeanForward());
				}
							
							
				// Any sideways velocity, however small, starts a lean coroutine, so a new one may
				// start every frame.
				if(rightMotion < 0 )
				{
					StartCoroutine(AnimateLeanLeft());
				}
				else if(rightMotion > 0)
				{
					StartCoroutine(AnimateLeanRight());
				}
			}
		}
	}
	
	/// <summary>
	/// Cross-fades the four characters in turn, 0.1 s apart, so the lean ripples across them.
	/// </summary>
	public IEnumerator AnimateLeanBack()
	{
		if(manAnimationTarget != null)
		{
			manAnimationTarget.CrossFade("LeanBack");	
			yield return new WaitForSeconds(0.1f);
		}
		if(manAnimationTarget != null)
		{
			womanAnimationTarget.CrossFade("LeanBack");
			yield return new WaitForSeconds(0.1f);
		}
		if(manAnimationTarget != null)
		{
			girlAnimationTarget.CrossFade("LeanBack");
			yield return new WaitForSeconds(0.1f);
		}
		if(manAnimationTarget != null)
		{
			boyAnimationTarget.CrossFade("LeanBack");
		}
	}
	
	public IEnumerator AnimateLeanForward()
	{
		if(manAnimationTarget != null)
		{
			manAnimationTarget.CrossFade("LeanForward");
			yield return new WaitForSeconds(0.1f);
		}
		if(manAnimationTarget != null)
		{
			womanAnimationTarget.CrossFade("LeanForward");
			yield return new WaitForSeconds(0.1f);
		}
		if(manAnimationTarget != null)
		{
			girlAnimationTarget.CrossFade("LeanForward");
			yield return new WaitForSeconds(0.1f);
		}
		if(manAnimationTarget != null)
		{
			boyAnimationTarget.CrossFade("LeanForward");
		}
	}
	
	public IEnumerator AnimateLeanLeft()
	{
		if(manAnimationTarget != null)
		{
			manAnimationTarget.CrossFade("LeanLeft");
			yield return new WaitForSeconds(0.1f);
		}
		if(manAnimationTarget != null)
		{
			womanAnimationTarget.CrossFade("LeanLeft");
			yield return new WaitForSeconds(0.1f);
		}
		if(manAnimationTarget != null)
		{
			girlAnimationTarget.CrossFade("LeanLeft");
			yield return new WaitForSeconds(0.1f);
		}
		if(manAnimationTarget != null)
		{
			boyAnimationTarget.CrossFade("LeanLeft");
		}
	}
	
	public IEnumerator AnimateLeanRight()
	{
		if(manAnimationTarget != null)
		{
			manAnimationTarget.CrossFade("LeanRight");
			yield return new WaitForSeconds(0.1f);
		}
		if(manAnimationTarget != null)
		{
			womanAnimationTarget.CrossFade("LeanRight");
			yield return new WaitForSeconds(0.1f);
		}
		if(manAnimationTarget != null)
		{
			girlAnimationTarget.CrossFade("LeanRight");
			yield return new WaitForSeconds(0.1f);
		}
		if(manAnimationTarget != null)
		{
			boyAnimationTarget.CrossFade("LeanRight");
		}
	}

	/// <summary>
	/// The jump runs in reverse order: boy first, man last.
	/// </summary>
	public IEnumerator AnimateJump()
	{
		if(manAnimationTarget != null)
		{
			boyAnimationTarget.CrossFade("Jump");	
			yield return new WaitForSeconds(0.1f);
		}
		if(manAnimationTarget != null)
		{
			girlAnimationTarget.CrossFade("Jump");
			yield return new WaitForSeconds(0.1f);
		}
		if(manAnimationTarget != null)
		{
			womanAnimationTarget.CrossFade("Jump");
			yield return new WaitForSeconds(0.1f);
		}
		if(manAnimationTarget != null)
		{
			manAnimationTarget.CrossFade("Jump");
		}
	}

	public void EnableControl()
	{

	}
}
