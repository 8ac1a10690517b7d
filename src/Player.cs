/*
 * Controls the player raft and drives the run's shared game state. Start waits, launches the raft
 * forward and then enables jump and side forces. Update handles jumping, distance-based speed-ups,
 * rider lean animations and the fall-off timer. FixedUpdate applies tilt or keyboard steering, the
 * magnet and boost effects and the speed limits, and advances the score, time and distance in
 * Global. Message handlers such as RotateLeft or OnTurnControll only set flags that the next
 * physics step reads, collision callbacks gate jumping, and everything stops once Global.gameOver
 * is set.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class Player : MonoBehaviour
{
    public float maxVelocity;
    public float minVelocity;

    float nxtTime;
    float jumpForce;
    float sideForce;
    bool isAcc = true;
    float gmOverTime;
    bool chkGameOverTime;
    bool jumpToggle = true;
    public GameObject trail;
    Rigidbody thisRigidBody;
    bool toggleMax1;
    bool toggleMax2;
    bool minVelChk;
    bool rotateLeft;
    bool rotateRight;

    bool boostToggle;
    public ParticleSystem magnetPower;
    public ParticleSystem magnetPower1;

    float magnitude;

    RaycastHit hit;
    public Animation girlAnimationTarget;
    public Animation boyAnimationTarget;
    public Animation womanAnimationTarget;
    public Animation manAnimationTarget;

    float upWardMotion;
    float rightMotion;

    bool isEnabledTurnControll;
    IEnumerator Start()
    {
        if (!Global.gameOver)
        {
            // Average of the two limits, used later as the distance rate: max 20 and min 10 give
            // 15.
            Global.avgSpeed = (maxVelocity + minVelocity) / 2;
            Global.COIN_COLLECT_TIME = 0;
            minVelChk = false;
			thisRigidBody = (Rigidbody) GetComponent(typeof (Rigidbody));
            yield return new WaitForSeconds(2);
            // The forward launch comes after 2 seconds, but sideForce and jumpForce stay 0 for 2
            // more seconds, so steering and jumps push with no force until then.
            GetComponent<Rigidbody>().velocity = transform.forward * 10;
            boostToggle = false;
            toggleMax1 = false;
            toggleMax2 = false;
            yield return new WaitForSeconds(2);
            sideForce = 1000;
            jumpForce = 14000;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!Global.gameOver)
        {
            Animate();
            // Jumping needs ground contact (jumpToggle) and the raft having first reached speed 5
            // (minVelChk).
            if (Input.GetKeyDown(KeyCode.Space) && jumpToggle && minVelChk)
            {
                thisRigidBody.AddForce(Vector3.up * jumpForce);
                StartCoroutine(AnimateJump());
            }
            // Each speed-up fires once. If distance is first seen above 5000, the +2 fires, and
            // the next frame falls into the else branch and adds the +1, so both limits end 3
            // higher either way.
            if (Global.distance > 5000 && !toggleMax2)
            {
                maxVelocity += 2;
                minVelocity += 2;
                toggleMax2 = true;
            }
            else
            {
                if (Global.distance > 2000 && !toggleMax1)
                {
                    maxVelocity += 1;
                    minVelocity += 1;
                    toggleMax1 = true;
                }
            }

            // A 20-unit downward ray arms a one-second timer when it meets World ground; hitting
            // Track or Water disarms it, and hitting nothing leaves it as it is.
            if (Physics.Raycast(transform.position, -Vector3.up, out hit, 20))
            {
                if (hit.collider.CompareTag("World") && !chkGameOverTime)
                {
                    gmOverTime = Time.time + 1;
                    chkGameOverTime = true;
                }
                else
                {
                    if (hit.collider.CompareTag("Track") || hit.collider.CompareTag("Water"))
                        if (chkGameOverTime)
                            chkGameOverTime = false;
                }
            }
            // Once the timer expires the run ends and gravity is raised to -25; this script sets
            // it back to -9.81 only in the boost expiry branch.
            if (chkGameOverTime && Time.time > gmOverTime)
            {
				Vector3 gravity = Physics.gravity;
				gravity.y = -25;
				Physics.gravity = gravity;
				          
				Global.gameOver = true;
                chkGameOverTime = false;
            }
        }
    }
    void FixedUpdate()
    {
        
        if (!Global.gameOver)
        {
			// vel and magnitude are read before this step's forces take effect, so the checks
			// below use the speed the step started with.
			Vector3 vel = thisRigidBody.velocity;
			magnitude = thisRigidBody.velocity.magnitude;
			
			if(isAcc){
				// Tilt steering: turn torque is tilt times speed times 15, so tilt 0.3 at speed 10
				// gives 45. The side push is the full sideForce beyond a tilt of 0.5 and
				// proportional inside it, so 0.3 gives 300 at sideForce 1000.
				if(!Global.ACCELEROMETER_OFF && minVelChk)
				{
			    	//Rotate
					if(isEnabledTurnControll)
			    		thisRigidBody.AddRelativeTorque(new Vector3(0, Input.acceleration.x, 0) * magnitude * 15, ForceMode.Force);
			    	//Translate
			    	if(Input.acceleration.x < -.5f)
			        	thisRigidBody.AddRelativeForce(new Vector3(-1, 0, 0) * sideForce, ForceMode.Force);
			    	else if (Input.acceleration.x > .5f)
			        	thisRigidBody.AddRelativeForce(new Vector3(1, 0, 0) * sideForce, ForceMode.Force); 
					else
			        	thisRigidBody.AddRelativeForce(new Vector3(Input.acceleration.x, 0, 0) * sideForce, ForceMode.Force); 
				}
			}
			else	{
				// Keyboard steering uses the Horizontal axis for both the speed-scaled turn torque
				// and the side push.
				if(minVelChk)
				{
					if(isEnabledTurnControll)
			    		thisRigidBody.AddRelativeTorque(new Vector3(0, Input.GetAxis("Horizontal"), 0) * magnitude * 15, ForceMode.Force); 
		        	thisRigidBody.AddRelativeForce(new Vector3(Input.GetAxis("Horizontal"), 0, 0) * sideForce, ForceMode.Force); 
				}
			}
			// Steering and jumping unlock for good once speed reaches 5.
			if(magnitude >= 5)
			    minVelChk = true;
			// The rotate flags add full-strength turning on top of tilt or axis input for as long
			// as they stay set; with both set, their forces cancel out.
			if(rotateLeft)
			{
				if(isEnabledTurnControll)
			    	thisRigidBody.AddRelativeTorque(new Vector3(0, -1, 0) * magnitude * 15, ForceMode.Force);
		        thisRigidBody.AddRelativeForce(new Vector3(-1, 0, 0) * sideForce, ForceMode.Force); 
			}
			if(rotateRight)
			{
				if(isEnabledTurnControll)
				    thisRigidBody.AddRelativeTorque(new Vector3(0, 1, 0) * magnitude * 15, ForceMode.Force);
		        thisRigidBody.AddRelativeForce(new Vector3(1, 0, 0) * sideForce, ForceMode.Force); 
			}
			// Magnet particles emit exactly while Global.isMagnetOn holds.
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
            if (Global.isBoostOn)
            {				
                // boostToggle limits the trail activation to the first boosted step.
                if (!boostToggle)
                {
                    trail.SetActive(true);
                    boostToggle = true;
                }
                // Boost forces speed to maxVelocity + 5 each step regardless of input; a raft at
                // rest is sent forward.
                vel = magnitude > 0 ? vel * ((maxVelocity + 5) / magnitude) : transform.forward * (maxVelocity + 5);
                thisRigidBody.velocity = vel;
                jumpForce = 20000;
                sideForce = 2000;
				// During the last second of the boost a new OnOff coroutine starts on every
				// physics step, which makes the trail flicker.
				if(Time.time > Global.BoostPowerUpTime - 1)
                	StartCoroutine(OnOff());
                // Expiry restores the normal forces and gravity and clears both the boost and the
                // invisibility flags.
                if(Time.time > Global.BoostPowerUpTime)
                {
					trail.SetActive(false);
                    boostToggle = false;
                    Global.isBoostOn = false;
                    Global.isInvisibleOn = false;
                    jumpForce = 14000;
                    sideForce = 1000;
					Vector3 gravity = Physics.gravity;
					gravity.y = -9.81f;
					Physics.gravity = gravity;
                }
            }
            else {
                // Outside boost, speed is scaled back to maxVelocity with direction kept: speed 25
                // with max 20 gives a factor of 0.8.
                if (magnitude > maxVelocity) {
                    vel *= maxVelocity / magnitude;
                    thisRigidBody.velocity = vel; 
                }
                
            }
			// Lifts speed back up to minVelocity, keeping direction (forward from rest), once the
			// raft has first got going. The speed is read after the clamps above.
			if(minVelChk && vel.magnitude < minVelocity)
			{
				
				vel = vel.magnitude > 0 ? vel * (minVelocity / vel.magnitude) : transform.forward * minVelocity;
				thisRigidBody.velocity = vel;
			}

            // Published after all clamps, so it reflects the speed this step ends with.
            Global.currentSpeed = thisRigidBody.velocity.magnitude;
			if(Time.time > nxtTime)
			{
				// nxtTime is set to the current time, so the score and time counters rise by one
				// on every physics step.
				nxtTime = Time.time + 0;
				Global.score++;
				Global.time++;
			}
            // Distance is time divided by 60, then by 3, times the average speed: time 1800 with
            // avgSpeed 15 gives 150.
            Global.distance = ((Global.time / 60) / 3) * Global.avgSpeed;
        }
    }
    /// <summary>
    /// Shows the trail for 0.1 seconds, then hides it.
    /// </summary>
    IEnumerator OnOff()
    {
        trail.SetActive(true);
        yield return new WaitForSeconds(0.1f); 
        trail.SetActive(false);
    }
    /// <summary>
    /// Contact enter and stay keep jumping allowed; any exit blocks it until the next contact
    /// callback.
    /// </summary>
    void OnCollisionEnter()
    {
        jumpToggle = true;
    }
    void OnCollisionStay()
    {
        jumpToggle = true;
    }
    void OnCollisionExit()
    {
        jumpToggle = false;
    }
    /// <summary>
    /// Message-driven counterpart of the Space key, with the same conditions.
    /// </summary>
    void Jump()
    {
        if(!Global.gameOver && jumpToggle && minVelChk)
        {
            StartCoroutine(AnimateJump());
            thisRigidBody.AddForce(Vector3.up * jumpForce);
        }
    }
    void Animate()
    {
        // Runs only when all four rider animations are assigned, and not while the man's Jump clip
        // is playing.
        if(manAnimationTarget != null && womanAnimationTarget != null && 
           girlAnimationTarget != null && boyAnimationTarget != null)
            if(!manAnimationTarget.IsPlaying("Jump"))
            {
                upWardMotion = Vector3.Dot(transform.up, thisRigidBody.velocity);
                rightMotion = Vector3.Dot(transform.right, thisRigidBody.velocity);
                // Falling faster than 0.5 along the raft's up axis leans the riders back. Once
                // they lean back (judged by the girl's clip) and the raft moves upward again, they
                // lean forward.
                if (upWardMotion < -0.5f)
                    StartCoroutine(AnimateLeanBack());
                else
                {
                    if (girlAnimationTarget.IsPlaying("LeanBack") && upWardMotion > 0)
                        StartCoroutine(AnimateLeanForward());
                }
                // The sign of sideways motion picks the lean side; exactly zero leaves the current
                // lean in place.
                if (rightMotion < 0)
                    StartCoroutine(AnimateLeanLeft());
                else
                {
                    if(rightMotion > 0)
                        StartCoroutine(AnimateLeanRight());
                }
            }
    }

    /// <summary>
    /// Each lean coroutine cross-fades the riders one after another, 0.1 seconds apart, in the
    /// order man, woman, girl, boy.
    /// </summary>
    IEnumerator AnimateLeanBack()
    {
        if (manAnimationTarget != null)
        {
            manAnimationTarget.CrossFade("LeanBack");
            yield return new WaitForSeconds(0.1f);
        }
        if (manAnimationTarget != null)
        {
            womanAnimationTarget.CrossFade("LeanBack");
            yield return new WaitForSeconds(0.1f);
        }

        if (manAnimationTarget != null)
        {
            girlAnimationTarget.CrossFade("LeanBack");
            yield return new WaitForSeconds(0.1f);
        }
        if (manAnimationTarget != null)
        {
            boyAnimationTarget.CrossFade("LeanBack");
        }
    }
    IEnumerator AnimateLeanForward()
    {
        if (manAnimationTarget != null)
        {
            manAnimationTarget.CrossFade("LeanForward");
            yield return new WaitForSeconds(0.1f);
        }
        if (manAnimationTarget != null)
        {
            womanAnimationTarget.CrossFade("LeanForward");
            yield return new WaitForSeconds(0.1f);
        }

        if (manAnimationTarget != null)
        {
            girlAnimationTarget.CrossFade("LeanForward");
            yield return new WaitForSeconds(0.1f);
        }
        if (manAnimationTarget != null)
        {
            boyAnimationTarget.CrossFade("LeanForward");
        }
    }
    IEnumerator AnimateLeanLeft()
    {
        if (manAnimationTarget != null)
        {
            manAnimationTarget.CrossFade("LeanLeft");
            yield return new WaitForSeconds(0.1f);
        }
        if (manAnimationTarget != null)
        {
            womanAnimationTarget.CrossFade("LeanLeft");
            yield return new WaitForSeconds(0.1f);
        }

        if (manAnimationTarget != null)
        {
            girlAnimationTarget.CrossFade("LeanLeft");
            yield return new WaitForSeconds(0.1f);
        }
        if (manAnimationTarget != null)
        {
            boyAnimationTarget.CrossFade("LeanLeft");
        }
    }
    IEnumerator AnimateLeanRight()
    {
        if (manAnimationTarget != null)
        {
            manAnimationTarget.CrossFade("LeanRight");
            yield return new WaitForSeconds(0.1f);
        }
        if (manAnimationTarget != null)
        {
            womanAnimationTarget.CrossFade("LeanRight");
            yield return new WaitForSeconds(0.1f);
        }

        if (manAnimationTarget != null)
        {
            girlAnimationTarget.CrossFade("LeanRight");
            yield return new WaitForSeconds(0.1f);
        }
        if (manAnimationTarget != null)
        {
            boyAnimationTarget.CrossFade("LeanRight");
        }
    }
    /// <summary>
    /// Jump runs the cascade in reverse, boy first and man last, so the man's Jump clip, which
    /// pauses Animate, starts 0.3 seconds after the first rider's.
    /// </summary>
    IEnumerator AnimateJump()
    {
        if (manAnimationTarget != null)
        {
            boyAnimationTarget.CrossFade("Jump");
            yield return new WaitForSeconds(0.1f);
        }
        if (manAnimationTarget != null)
        {
            girlAnimationTarget.CrossFade("Jump");
            yield return new WaitForSeconds(0.1f);
        }
        if (manAnimationTarget != null)
        {
            womanAnimationTarget.CrossFade("Jump");
            yield return new WaitForSeconds(0.1f);
        }
        if (manAnimationTarget != null)
        {
            manAnimationTarget.CrossFade("Jump");
        }
    }
    void EnableControl()
    {

    }
    /// <summary>
    /// These handlers only set flags; FixedUpdate applies them on its next step.
    /// </summary>
    void RotateLeft()
    {
        rotateLeft = true;
    }

    void RotateRight()
    {
        rotateRight = true;
    }
    void NoRotateLeft()
    {
        rotateLeft = false;
    }
    void NoRotateRight()
    {
        rotateRight = false;
    }
    /// <summary>
    /// Turn torque from tilt, axis or rotate flags is applied only while this is on; it starts off.
    /// </summary>
    void OnTurnControll()
    {
        isEnabledTurnControll = true;
    }
    void OffTurnControll()
    {
        isEnabledTurnControll = false;
    }
    /// <summary>
    /// Folds angles above 180 to 360 minus the angle, clamps to the range, and wraps negatives by
    /// adding 360. For example, -40 clamped to [-30, 30] becomes -30 and returns 330, while 200
    /// folds to 160 and clamps to 30.
    /// </summary>
    float ClampAngle(float angle, float from, float to)
    {
        if (angle > 180)
            angle = 360 - angle;
        angle = Mathf.Clamp(angle , from, to);
        if (angle < 0)
            angle = 360 + angle;
        return angle;
    }
}
