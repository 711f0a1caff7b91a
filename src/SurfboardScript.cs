/*
 * Drives a surfboard rigidbody through three states: Idle, OnWater and InAir. Update advances a
 * timer and a contact counter and switches state. FixedUpdate applies paddling force, a
 * minimum-speed floor tied to the tidal wave, drag, pitch control in the air and a speed cap.
 * Touching a wave-collision or obstacle object zeroes the counter, so more than 0.1 s without
 * contact means airborne and renewed contact means landing. SetState runs ExitState cleanup for
 * the old state before setting up the new one, and Reset restores the start pose and returns to
 * Idle.
 */
using UnityEngine;

public class SurfboardScript : MonoBehaviour
{
	public enum EState {Idle, OnWater, InAir};

	public float acceleration = 1.0f;
	public float drag = 1.0f;
	public float pullDown = 10.0f;
	public float minSpeed = 2.0f;
	public float maxSpeed = 10.0f;
	public float boardLength = 3.0f;

	public float angleDownLerp = 1.0f;
	public float angleUpLerp = 1.0f;
	public float audioLerp = 1.0f;
	public float maxSubmerge = 5.0f;
	public float boardYOffset = 0.0f;

	public GameObject surfboard;

	public WaveCollisionObjectScript waveCollision;
	public GameObject riderPosition;
	public EffectControllerScript splashEffect;
	[Header("Audio")]
	public AudioSource surfSound;
	public AudioClip jumpSound;
	public AudioClip[] splashSound;
	
	private EffectControllerScript boardFoam;
	private Vector3 initialPosition;
	private EState state;
	private float timer = 0.0f;
	/// <summary>
	/// Seconds since the last contact with a wave-collision or obstacle object; it grows every
	/// Update and only OnCollisionWater zeroes it.
	/// </summary>
	private float timeInAir = 0.0f;

	private Rigidbody rBody;
	
	/// <summary>
	/// Set once forward speed first reaches the adjusted floor; until then the floor only cancels
	/// backward sliding. Cleared by RightSurfboard and Reset.
	/// </summary>
	private bool hasReachedMinSpeed = false;

	// Use this for initialization
	void Awake () 
	{
		initialPosition = transform.position;
		rBody = GetComponent<Rigidbody>();
		// Passing true also finds the foam effect on an inactive child.
		boardFoam = GetComponentInChildren<EffectControllerScript>(true);
	}

	void Start()
	{
	}


	// Update is called once per frame
	void Update () 
	{
		timer += Time.deltaTime;
		UpdateState();

	}

	void FixedUpdate()
	{
		switch(state)
		{
		case EState.OnWater:
			// Input only acts while bob rides the board.
			if (GameSceneScript.instance.bob.IsOnSurfboard())
			{
				if (Input.GetMouseButton(0))
				{
					rBody.AddRelativeForce(Vector3.forward*acceleration);
					boardFoam.Play();
					// Volume ramps toward 0.05 at 0.1 per second, so it takes half a second from
					// silence.
					surfSound.volume = Mathf.MoveTowards(surfSound.volume, 0.05f, 0.1f*Time.deltaTime);
				}
				else
				{
					boardFoam.Stop();
					surfSound.volume = 0.0f;
				}

				// Speed along the board's facing; it is negative when sliding backward.
				float currentSpeed = Vector3.Dot(rBody.velocity, transform.forward);
				// The floor fades in over the last fifth of the tidal wave's span: t of 0.8 or
				// less gives 0, 0.9 gives 0.5, and 1.0 or more gives 1, so with minSpeed 2 the
				// floor is 0, 1 and 2.
				float minModifier = Mathf.Clamp((GameSceneScript.instance.waveGenerator.TidalWaveTValue(transform.position) - 0.8f)*5.0f, 0.0f, 1.0f);
				float adjustedMinSpeed = minSpeed*minModifier;
				if (currentSpeed < adjustedMinSpeed)
				{
					if (hasReachedMinSpeed)
					{
						// Raises only the forward component to exactly the floor, leaving the
						// other components as they are.
						rBody.velocity += transform.forward*(adjustedMinSpeed - currentSpeed);
					}
					else if (currentSpeed < 0.0f)
					{
						// only keep the boost up while it is still SLOWING
						rBody.velocity += transform.forward*(0.0f - currentSpeed);
					}
				}
				else
				{
					hasReachedMinSpeed = true;
				}

				// apply drag -- only for the "surf" part of the wave, not the "tidal" part causing it
				// so there is a bottleneck when the wave is ending
				if (GameSceneScript.instance.waveGenerator.TidalWaveTValue(transform.position) < 1.0f)
				{
					rBody.AddForce(Vector3.back*drag);
				}
			}

			break;

		case EState.InAir:
			if (GameSceneScript.instance.bob.IsOnSurfboard())
			{
				// Holding the button spins the board about its local x axis at 0.1 per step;
				// releasing spins it the other way at 0.04.
				if (Input.GetMouseButton(0))
					rBody.AddRelativeTorque(Vector3.right*-0.1f, ForceMode.VelocityChange);
				else
					rBody.AddRelativeTorque(Vector3.right*0.04f, ForceMode.VelocityChange);
			}

			break;
		}

		// The cap applies in every state, Idle included.
		if (rBody.velocity.magnitude > maxSpeed)
		{
			rBody.velocity = rBody.velocity.normalized*maxSpeed;
		}

		CheckBoardPositionSafe();
	}

	private void CheckBoardPositionSafe()
	{
		float height = GameSceneScript.instance.waveGenerator.GetHeightAtPosition(transform.position);
		// Runs every physics step: a board sunk more than maxSubmerge below the surface is lifted
		// onto it and stopped.
		if (transform.position.y < height - maxSubmerge)
		{
			// put it back
			transform.position = new Vector3(transform.position.x, height, transform.position.z);
			rBody.velocity = Vector3.zero;
			rBody.angularVelocity = Vector3.zero;
		}
	}

	public void SetState(EState newState)
	{
		// ExitState switches on the old state, so it must run before state is overwritten.
		ExitState(newState);

		switch(newState)
		{
		case EState.Idle:
			// Idle locks x and z position and y and z rotation, leaving only vertical motion and
			// pitch.
			rBody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
			break;
		case EState.OnWater:
			surfSound.volume = 0.0f;
			if (SFXControllerScript.instance.SFXEnabled())
				surfSound.Play();
			break;

		case EState.InAir:
			// Air pitch control starts from rest.
			rBody.angularVelocity = Vector3.zero;
			break;
		}

		state = newState;
	}

	private void UpdateState()
	{
		switch(state)
		{
		case EState.Idle:
			Vector3 euler = surfboard.transform.localRotation.eulerAngles;
			// One full rock every 2 s, because timer*180 degrees wraps at 360, swinging up to 7
			// degrees either way.
			euler.x = Mathf.Sin(Mathf.Repeat(timer*180.0f, 360.0f)*Mathf.Deg2Rad)*7.0f;
			surfboard.transform.localRotation = Quaternion.Euler(euler);
			break;

		case EState.OnWater:


			// Keeps the surf loop in step with the SFX setting if it is toggled mid-ride.
			if (surfSound.isPlaying && !SFXControllerScript.instance.SFXEnabled())
				surfSound.Stop();
			if (!surfSound.isPlaying && SFXControllerScript.instance.SFXEnabled())
				surfSound.Play();

			// The break skips the rocking below, but timeInAir still counts up after the switch.
			if (timeInAir > 0.1f)
			{
				SetState(EState.InAir);
				break;
			}

			// Without a rider the forward (z) velocity is cleared.
			if (!GameSceneScript.instance.bob.IsOnSurfboard())
			{
				rBody.velocity = new Vector3(rBody.velocity.x, rBody.velocity.y, 0.0f);
			}

			Vector3 euler1 = surfboard.transform.localRotation.eulerAngles;
			euler1.x = Mathf.Sin(Mathf.Repeat(timer*180.0f, 360.0f)*Mathf.Deg2Rad)*7.0f;
			surfboard.transform.localRotation = Quaternion.Euler(euler1);
			break;

		case EState.InAir:
			// Landing places a splash at the board facing its forward direction and plays a random
			// splash clip before returning to OnWater.
			if (timeInAir < 0.1f)
			{
				splashEffect.transform.position = transform.position;
				splashEffect.GetComponent<FaceObjectScript>().faceWorldVector = transform.forward;
				splashEffect.Play();
				SFXControllerScript.instance.PlaySound(splashSound[Random.Range(0, splashSound.Length)], 0.1f);
				SetState(EState.OnWater);
			}
			break;
		}

		timeInAir += Time.deltaTime;
	}

	private void ExitState(EState nextState)
	{
		// I am currently leaving this state. Do any cleanup.
		switch(state)
		{
		case EState.Idle:
			// Leaving Idle frees z movement but keeps x position and y and z rotation locked.
			rBody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;

			// Idle and OnWater share the same rocking, so the tilt is only flattened when moving
			// to InAir.
			if (nextState != EState.OnWater)
			{
				Vector3 euler = surfboard.transform.localRotation.eulerAngles;
				euler.x = 0.0f;
				surfboard.transform.localRotation = Quaternion.Euler(euler);
			}

			break;
		case EState.OnWater:
			boardFoam.Stop();
			surfSound.Stop();

			// The tilt is kept when returning to Idle, since Idle rocks the same way.
			if (nextState != EState.Idle)
			{
				Vector3 euler2 = surfboard.transform.localRotation.eulerAngles;
				euler2.x = 0.0f;
				surfboard.transform.localRotation = Quaternion.Euler(euler2);
			}

			break;
		case EState.InAir:
			break;
		}
	}

	private void OnCollisionWater()
	{
		timeInAir = 0.0f;
	}

	private void OnCollisionEnter(Collision collision)
	{
		WaveCollisionObjectScript wcos = collision.gameObject.GetComponent<WaveCollisionObjectScript>();
		ObstacleScript obstacle = collision.gameObject.GetComponent<ObstacleScript>();
		// A Unity component converts to true only when present, so either component counts as
		// water contact.
		if (wcos || obstacle)
		{
			OnCollisionWater();
		}
	}

	/// <summary>
	/// Continuous contact keeps the counter at zero, so the board stays OnWater while resting on
	/// the wave.
	/// </summary>
	private void OnCollisionStay(Collision collision)
	{
		WaveCollisionObjectScript wcos = collision.gameObject.GetComponent<WaveCollisionObjectScript>();
		ObstacleScript obstacle = collision.gameObject.GetComponent<ObstacleScript>();
		if (wcos || obstacle)
		{
			OnCollisionWater();
		}
	}

	public void RightSurfboard()
	{
		// An upside-down board (up.y at or below zero) takes the wave-collision object's rotation.
		if (transform.up.y <= 0.0f)
		{
			transform.rotation = waveCollision.transform.rotation;
		}

		hasReachedMinSpeed = false;
		rBody.velocity = Vector3.zero;
		rBody.angularVelocity = Vector3.zero;
	}

	public EState GetState()
	{
		return state;
	}

	public bool IsValidForSurfing()
	{
		// The board is unsurfable only while on water and upside down.
		return (state != EState.OnWater) || (transform.up.y > 0.0f);
	}

	public void Reset()
	{
		transform.position = initialPosition;
		transform.rotation = Quaternion.identity;
		rBody.velocity = Vector3.zero;
		rBody.angularVelocity = Vector3.zero;
		timer = 0.0f;
		timeInAir = 0.0f;
		hasReachedMinSpeed = false;

		// The wave-collision object is reset before the state is set back to Idle.
		waveCollision.Reset();

		SetState(EState.Idle);
	}
	public void SetOutfitSurfboard(Sprite sprite)
	{
		MeshRenderer mr = GetComponentInChildren<MeshRenderer>(true);
		mr.material.mainTexture = sprite.texture;
	}
}
