using UnityEngine;

//tracks the wave below it on a rigidbody object
public class WaveCollisionObjectScript : MonoBehaviour
{
	public GameObject trackObject;
	public float frontOffset = 0.5f;

	private Rigidbody rBody;
	private Rigidbody trackRBody;

	// Use this for initialization
	void Awake()
	{
		rBody = GetComponent<Rigidbody>();
		trackRBody = trackObject.GetComponent<Rigidbody>();
	}

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		// deltaTime can be 0 when paused, which causes the angular velocity to be huge
		float rDeltaTime = Mathf.Min(Time.unscaledDeltaTime, Time.maximumDeltaTime);

		// set the velocity (normal) vector
		Vector3 vWaveNormal, vCentre;

		// We look ahead to compute the angle
		GetWaveAngle(trackRBody.position, trackRBody.rotation*Vector3.forward, out vWaveNormal, out vCentre);

		// Now set our velocity to reach this position next frame
		if (rDeltaTime > 0)
		{
			// Velocity that covers the gap to the surface point in exactly one frame.
			rBody.velocity = (vCentre - rBody.position)/rDeltaTime;
		}
		else
		{
			rBody.velocity = Vector3.zero;
		}

		// Now the angular change. Since there's no ForceMode.VelocityRotationChange, we set the angular velocity
		Quaternion qDiff = Quaternion.FromToRotation(transform.forward, vWaveNormal);
		float fAng;
		Vector3 vAxis;
		qDiff.ToAngleAxis(out fAng, out vAxis);

		// convert to radians for angular velocity
		Vector3 vAngularChange = vAxis*fAng*Mathf.Deg2Rad;

		// Once again, no ForceMode.VelocityChange, so we need to set
		Vector3 angularVelocity = Vector3.zero;
		if (rDeltaTime > 0)
		{
			angularVelocity = vAngularChange/rDeltaTime;
		}

		rBody.angularVelocity = angularVelocity;
	}

	// returns the angle in degrees
	// waveVector is the normalised vector describing the direction of the wave
	// if out waveHeight is wanting to be used then withDirection should be the normalised direction
	// that the object in question is traveling in
	private float GetWaveAngle(Vector3 atPosition, Vector3 withDirection, out Vector3 waveVector, out Vector3 centreOut)
	{
		Vector3 p1 = atPosition;
		// Samples a fixed +Z offset, so withDirection does not affect the result.
		Vector3 p2 = atPosition + new Vector3(0, 0, frontOffset);
		p1.y = GameSceneScript.instance.waveGenerator.GetHeightAtPosition(p1);
		p2.y = GameSceneScript.instance.waveGenerator.GetHeightAtPosition(p2);
		waveVector = (p2 - p1).normalized;
		centreOut = p1;
		// Degrees, positive when the surface drops ahead.
		return Mathf.Rad2Deg*Mathf.Atan2(p1.y - p2.y, p1.z - p2.z);
	}

	public void Reset()
	{
		Vector3 waveVector;
		Vector3 centre;
		GetWaveAngle(trackRBody.position, trackRBody.rotation*Vector3.forward, out waveVector, out centre);
		
		rBody.velocity = Vector3.zero;
		rBody.angularVelocity = Vector3.zero;
		transform.position = centre;
		// Snaps straight to the surface pose, since velocity-driven following would otherwise take
		// a frame.
		transform.rotation = Quaternion.LookRotation(waveVector);
	}
}
