/*
 * Drives a rigidbody boat along a chain of waypoint transforms. After a two-second delay the boat
 * gets a forward push. Each frame its yaw eases toward the current waypoint's yaw. Each physics
 * step, input adds sideways force (and yaw torque in keyboard mode), and then the speed is held
 * between minVelocity and maxVelocity.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class MyBoat : MonoBehaviour
{
    public float maxVelocity;
    public float minVelocity;
    public bool isAcc;
    public Transform[] WPS;
    bool minVelChk;

    Rigidbody thisRigidBody;
    int index;

    IEnumerator Start() {
        thisRigidBody = (Rigidbody)GetComponent(typeof(Rigidbody));
        yield return new WaitForSeconds(2);
        thisRigidBody.AddRelativeForce(Vector3.forward * 1500 , ForceMode.Impulse);
    }

    void Update()
    {
        if (index < WPS.Length - 1) {
            // A waypoint counts as passed once its offset, projected on the boat's forward axis,
            // is under 2 units, which includes lying behind the boat; the index stops advancing at
            // the last waypoint.
            if (Vector3.Dot(transform.forward, WPS[index].position - transform.position) < 2)
                Debug.Log(index += 1);
            float angle = Mathf.LerpAngle(transform.eulerAngles.y, WPS[index].eulerAngles.y, Time.deltaTime * 2);
			Vector3 angles = transform.eulerAngles;
			angles.y = angle;
			transform.eulerAngles = angles;
        }
    }

    void FixedUpdate() 
    {
        if (isAcc)
            thisRigidBody.AddRelativeForce(new Vector3(Input.acceleration.x, 0, 0) * 2000, ForceMode.Force);
        else {
            thisRigidBody.AddRelativeForce(new Vector3(Input.GetAxis("Horizontal"), 0, 0) * 2000, ForceMode.Force);
            thisRigidBody.AddRelativeTorque(new Vector3(0, Input.GetAxis("Vertical"), 0) * 1000, ForceMode.Force);
        }
		Vector3 vel = thisRigidBody.velocity;
		float speed = thisRigidBody.velocity.magnitude;
		
		// The minimum is enforced only after the boat has once gone faster than it, so the start
		// from rest is left alone.
		if(speed > minVelocity)
			minVelChk = true;
		
		if(speed > maxVelocity)
		{
			vel *= maxVelocity / speed;
			thisRigidBody.velocity = vel;
		}
		if(minVelChk && speed < minVelocity)
		{
			vel = speed > 0 ? vel * (minVelocity / speed) : transform.forward * minVelocity;
			thisRigidBody.velocity = vel;
		}
    }
}
