/*
 * Moves a shark along z near Bob through three states, keeps it on the wave surface and tilts it
 * to the local wave slope. In Offscreen it waits a fixed distance from Bob and starts chasing once
 * Bob is Swimming. While Chasing it moves along its facing, plays a bite animation when close and
 * kills Bob on contact. When Bob stops swimming it switches to SwimAway and turns away, returning
 * to Offscreen once it is far enough away. Animator triggers are set one at a time so only one is
 * pending.
 */
using UnityEngine;

public class SharkBehaviourScript : MonoBehaviour
{
	public enum EState
	{
		Offscreen,
		Chasing,
		SwimAway
	}

	public float maxDistanceBehind = 10;
	public float chaseSpeed = 1;
    public AudioClip sharkSound;
    public AudioClip sharkBite;

    private Vector3 initialPosition;
	private Animator animator;
	private bool biting;
	private EState state;
	private bool facingForward;

	void Awake()
	{
		initialPosition = transform.position;
        // Passing true also finds an Animator on an inactive child.
        animator = GetComponentInChildren<Animator>(true);
	}

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		UpdateState();
	}

	/// <summary>
	/// There is no exit step here. Each entry sets the Swim trigger, and only Chasing plays a
	/// sound.
	/// </summary>
	void SetState(EState newState)
	{
		switch (newState)
		{
			case EState.Offscreen:
			{
				SetExclusiveTrigger("Swim");
				biting = false;
				facingForward = true;
				break;
			}
			case EState.Chasing:
			{
				SetExclusiveTrigger("Swim");
				biting = false;
                SFXControllerScript.instance.PlaySound(sharkSound, 0.2f);
                break;
			}
			case EState.SwimAway:
			{
				SetExclusiveTrigger("Swim");
				biting = false;
				break;
			}
		}
		state = newState;
	}

	void UpdateState()
	{
		switch (state)
		{
			case EState.Offscreen:
			{
				Vector3 distanceToSurfboard = GameSceneScript.instance.surfboard.transform.position - GameSceneScript.instance.bob.transform.position;
				// The shark sits on the side of Bob opposite the surfboard. For example, with Bob
				// at z 50, the board at z 53 and maxDistanceBehind 10, the shark goes to z 40 at
				// the water height.
				transform.position = new Vector3(transform.position.x, GameSceneScript.instance.waveGenerator.GetHeightAtPosition(transform.position), GameSceneScript.instance.bob.transform.position.z + (distanceToSurfboard.z > 0 ? -maxDistanceBehind : maxDistanceBehind));

				OrientateToWater();
				if (GameSceneScript.instance.bob.GetState() == BobScript.EState.Swimming)
				{
					SetState(EState.Chasing);
				}
				break;
			}
			case EState.Chasing:
			{
				Vector3 distanceToBob = GameSceneScript.instance.bob.transform.position - transform.position;
				float length = distanceToBob.magnitude;
				// Facing only updates when the shark is more than 2 units away, so it does not
				// keep flipping while almost on top of Bob.
				if (length > 2)
				{
					facingForward = distanceToBob.z > 0;
				}
				// The step follows the shark's own forward, which OrientateToWater tilts to the
				// slope, with x pinned by MovePosition.
				transform.position = MovePosition(transform.position, chaseSpeed * Time.deltaTime);
				transform.position = new Vector3(transform.position.x, GameSceneScript.instance.waveGenerator.GetHeightAtPosition(transform.position), transform.position.z);

				OrientateToWater();
				// The bite animation starts within 7 units. Triggers are only set when the biting
				// flag changes, not every frame.
				bool newBiting = length < 7;
				if (newBiting != biting)
				{
					biting = newBiting;
					if (biting)
					{
						SetExclusiveTrigger("Bite");
					}
					else
					{
						SetExclusiveTrigger("Swim");
					}
				}

				if (length < 2 && GameSceneScript.instance.bob.GetState() == BobScript.EState.Swimming)
				{
                    SFXControllerScript.instance.PlaySound(sharkBite, 0.2f);
					GameSceneScript.instance.bob.SetState(BobScript.EState.Dead);
				}
				// This also catches the kill made just above, so the shark turns to SwimAway in
				// the same frame.
				if (GameSceneScript.instance.bob.GetState() != BobScript.EState.Swimming)
				{
					SetState(EState.SwimAway);
				}
				break;
			}
			case EState.SwimAway:
			{
				Vector3 distanceToBob = GameSceneScript.instance.bob.transform.position - transform.position;
				float length = distanceToBob.magnitude;
				if (length > 2)
				{
					// The shark faces forward only when Bob is level with it or behind it, so it
					// turns away from him.
					facingForward = distanceToBob.z <= 0;
				}
				transform.position = MovePosition(transform.position, chaseSpeed * Time.deltaTime);
				transform.position = new Vector3(transform.position.x, GameSceneScript.instance.waveGenerator.GetHeightAtPosition(transform.position), transform.position.z);

				OrientateToWater();

				if (GameSceneScript.instance.bob.GetState() == BobScript.EState.Swimming)
				{
					SetState(EState.Chasing);
				}
				// This check runs after the chase check. If both are true, Offscreen wins because
				// it is set last.
				if (length > maxDistanceBehind)
				{
					SetState(EState.Offscreen);
				}
				break;
			}
		}
	}

	void SetExclusiveTrigger(string trigger)
	{
		// Both triggers are cleared before setting one, so a stale Swim or Bite cannot fire
		// afterwards.
		animator.ResetTrigger("Swim");
		animator.ResetTrigger("Bite");
		animator.SetTrigger(trigger);
	}

	void OrientateToWater()
	{
		Vector3 targetVector;
		GetWaveAngle(out targetVector);
		// A shark facing backwards looks along the reversed slope vector.
		targetVector = facingForward ? targetVector : -targetVector;
		// Turns by at most 180 degrees per second toward the slope direction.
		transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(targetVector), 180 * Time.deltaTime);
	}

	float GetWaveAngle(out Vector3 waveVector)
	{
		// Heights are sampled one unit either side in z, so the slope vector spans 2 units of z
		// before normalising.
		float zMinus1Height = GameSceneScript.instance.waveGenerator.GetHeightAtPosition(transform.position + new Vector3(0, 0, -1));
		float zPlus1Height = GameSceneScript.instance.waveGenerator.GetHeightAtPosition(transform.position + new Vector3(0, 0, 1));

		Vector3 pointA = new Vector3(transform.position.x, zMinus1Height, transform.position.z - 1);
		Vector3 pointB = new Vector3(transform.position.x, zPlus1Height, transform.position.z + 1);
		waveVector = (pointB - pointA).normalized;
		// The angle is in degrees, taken from the height difference over a 1-unit step. Callers here
		// use only the direction output.
		return Mathf.Rad2Deg * Mathf.Atan2(zMinus1Height - zPlus1Height, 1);
	}

	Vector3 MovePosition(Vector3 position, float speed)
	{
		Vector3 newPosition = position + (transform.forward * speed);
		// Only the forward step is kept, and x is reset to the spawn x, so the shark moves in the
		// y-z plane.
		newPosition.x = initialPosition.x;
		return newPosition;
	}

	public void Reset()
	{
		SetState(EState.Offscreen);
		// Position is restored after SetState. The next Offscreen update repositions z and y
		// relative to Bob and the water.
		transform.position = initialPosition;
	}
}
