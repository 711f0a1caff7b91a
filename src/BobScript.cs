/*
 * Runs the surfer rider as a physics state machine tied to the surfboard. The rider hangs on a
 * SpringJoint whose settings Awake caches, so the joint can be destroyed when the rider is thrown
 * and rebuilt on climbing back. Each frame UpdateState reads the board state, the mouse button and
 * the tidal wave position and moves between states through SetState, which first runs ExitState
 * for the old state and then the entry actions. The thrown rider floats, swims toward the board
 * with taps and climbs back on when close; being passed by the tidal wave ends in Dead. Flips in
 * the air award tokens through Loop.
 */
using UnityEngine;

public class BobScript : MonoBehaviour
{
  public enum EState
  {
    Warmup,
    Paddling,
    Standing,
    Surfing,
    Jumping,
    Thrown,
    Swimming,
    Climb,
    Dead,
  }

  /// <summary>
  /// Force applied along the wave slope on each swim tap.
  /// </summary>
  public float swimForce = 10.0f;

  public float maxSpeed = 40.0f;

  public GameObject model;

  public GameObject hairNode;

  public SurfboardScript surfboard;

  public EffectControllerScript splashEffect;

  public EffectControllerScript swimEffect;

  public GameObject swimPrompt;

  public SphereCollider bodyCollider;

  /// <summary>
  /// Distance below the wave surface a loose rider may sink before being put back on the surface.
  /// </summary>
  public float maxSubmerge = 5.0f;

  [Header("Audio")]
  public AudioClip surferFailSound;

  public AudioClip jumpOnBoardSound;

  public AudioClip swimmingSound;

  public AudioClip[] splashSound;

  public AudioClip loopSound;

  public AudioClip thrownSound;

  public AudioClip tidalWaveSound;

  Animator animator;

  Vector3 initialPosition;

  Quaternion initialRotation;

  Rigidbody rBody;

  /// <summary>
  /// These fields copy the SpringJoint's settings from Awake, so CreateJoint can rebuild an
  /// identical joint after it is destroyed or breaks.
  /// </summary>
  Rigidbody connectedBody;

  float spring;

  float damper;

  float breakForce;

  bool enableCollision;

  bool autoConfigureAnchor;

  Vector3 connectedAnchor;

  Collider[] colliders;

  EState state;

  FloaterScript floater;

  /// <summary>
  /// Seconds since being thrown; the splash check waits 0.25 s so the throw does not register as
  /// landing at once.
  /// </summary>
  float timeInThrown;

  float timer;

  public float climbDuration = 1.0f / 3.0f;

  /// <summary>
  /// Set when the board turns upside down in the air, and cleared when a loop is counted.
  /// </summary>
  bool beenInverted;

  Vector3 climbStartPos;

  Quaternion climbStartRot;

  // Use this for initialization
  void Awake()
  {
    initialPosition = transform.position;
    initialRotation = transform.rotation;

    rBody = GetComponent<Rigidbody>();
    animator = GetComponent<Animator>();
    colliders = GetComponentsInChildren<SphereCollider>();

    floater = GetComponentInChildren<FloaterScript>();
    // Floating stays off while riding; EnableFloating turns it on for the loose states.
    floater.enabled = false;

    swimPrompt.SetActive(false);

    // The joint must exist in Awake, because every later rebuild copies these values.
    SpringJoint joint = GetComponent<SpringJoint>();
    connectedBody = joint.connectedBody;
    spring = joint.spring;
    damper = joint.damper;
    breakForce = joint.breakForce;
    enableCollision = joint.enableCollision;
    autoConfigureAnchor = joint.autoConfigureConnectedAnchor;
    connectedAnchor = joint.connectedAnchor;
  }

  void Start()
  {
    rBody.centerOfMass = Vector3.zero;
    // With the centre of mass at the origin and a tiny inertia tensor, the random torque applied
    // when thrown spins the rider quickly.
    rBody.inertiaTensor = Vector3.one * 0.005f;
  }

  // Update is called once per frame
  void Update()
  {
    UpdateState();

    // Speed Cap
    if (rBody.velocity.magnitude > maxSpeed)
      rBody.velocity = rBody.velocity.normalized * maxSpeed;

    CheckBobPositionSafe();
  }

  void CheckBobPositionSafe()
  {
    // A joined rider is held by the board, so only a loose rider is checked.
    if (GetComponent<SpringJoint>())
      return; // Attached so safe

    float meanHeight = GameSceneScript.instance.waveGenerator.GetHeightAtPosition(transform.position);
    // Example: wave height 2 and maxSubmerge 5 means a rider below y = -3 is moved to y = 2 with
    // all motion stopped.
    if (transform.position.y < (meanHeight - maxSubmerge))
    {
      transform.position = new Vector3(transform.position.x, meanHeight, transform.position.z);
      rBody.velocity = Vector3.zero;
      rBody.angularVelocity = Vector3.zero;
    }
  }

  public void SetState(EState newState)
  {
    // ExitState sees the old state because state is only assigned at the end; setting the current
    // state again reruns both exit and entry.
    ExitState(newState);

    switch (newState)
    {
      case EState.Warmup:
        SetExclusiveTrigger("Warmup");
        break;

      case EState.Paddling:
        SetExclusiveTrigger("Paddle");
        break;

      case EState.Standing:
        SetExclusiveTrigger("Surfing");
        break;

      case EState.Surfing:
        SetExclusiveTrigger("SurfPress");
        break;

      case EState.Jumping:
        beenInverted = false;
        SetExclusiveTrigger("Unstable");
        break;

      case EState.Climb:
        timer = 0.0f;
        // The pose is captured before GetBackOnSurfboard moves the body, so the model can be
        // lerped from where the rider was.
        climbStartPos = transform.position;
        climbStartRot = transform.rotation;
        GetBackOnSurfboard();
        SetExclusiveTrigger("Climb");
        break;

      case EState.Thrown:
        SetExclusiveTrigger("Falling");
        timeInThrown = 0.0f;
        // Floating replaces the rider's colliders while loose.
        EnableFloating(true);

        SFXControllerScript.instance.PlaySound(thrownSound, 0.1f);

        // Removing the joint detaches the rider from the board.
        SpringJoint joint = GetComponent<SpringJoint>();
        if (joint)
          Destroy(joint);

        rBody.AddTorque(Vector3.forward * Random.Range(-10.0f, 10.0f));

        break;

      case EState.Swimming:
        swimPrompt.SetActive(true);
        swimEffect.Play();
        EnableFloating(true);
        SetExclusiveTrigger("Swim");
        break;

      case EState.Dead:
        EnableFloating(true);
        SetExclusiveTrigger("Dead");

        SFXControllerScript.instance.PlaySound(surferFailSound, 1.0f);
        break;
    }

    state = newState;
  }

  void UpdateState()
  {
    switch (state)
    {
      case EState.Warmup:
        break;

      case EState.Standing:
        // The tidal wave check comes first in each riding state, so being overtaken kills the
        // rider before any other change.
        if (HasPassedTidalWave())
        {
          KilledByWave();
          break;
        }

        if (!surfboard.IsValidForSurfing())
        {
          SetState(EState.Thrown);
          break;
        }

        if (surfboard.GetState() == SurfboardScript.EState.InAir)
        {
          SetState(EState.Jumping);
          break;
        }

        if (Input.GetMouseButton(0))
        {
          // A board pointing down (forward.y below 0) counts as surfing; level or upward counts as
          // paddling.
          if (surfboard.transform.forward.y < 0.0f)
            SetState(EState.Surfing);
          else
            SetState(EState.Paddling);
        }
        break;

      case EState.Paddling:
        if (HasPassedTidalWave())
        {
          KilledByWave();
          break;
        }

        if (!surfboard.IsValidForSurfing())
        {
          SetState(EState.Thrown);
          break;
        }

        if (surfboard.GetState() == SurfboardScript.EState.InAir)
        {
          SetState(EState.Jumping);
          break;
        }

        if (!Input.GetMouseButton(0))
          SetState(EState.Standing);
        break;

      case EState.Surfing:
        if (HasPassedTidalWave())
        {
          KilledByWave();
          break;
        }

        if (!surfboard.IsValidForSurfing())
        {
          SetState(EState.Thrown);
          break;
        }

        if (surfboard.GetState() == SurfboardScript.EState.InAir)
        {
          SetState(EState.Jumping);
          break;
        }

        if (!Input.GetMouseButton(0))
          SetState(EState.Standing);
        else if (surfboard.transform.forward.y >= 0.0f)
          SetState(EState.Paddling);
        break;

      case EState.Jumping:
        {
          if (HasPassedTidalWave())
          {
            KilledByWave();
            break;
          }

          // Check that we've been inverted before checking for a loop
          if (!beenInverted)
          {
            if (surfboard.transform.up.y < -0.5f)
              beenInverted = true;
          }
          else if (surfboard.transform.up.y > 0.5f)
          {
            Loop();
            beenInverted = false;
          }

          if (!surfboard.IsValidForSurfing())
          {
            SetState(EState.Thrown);
            break;
          }

          // Leaving the air returns the rider to Standing.
          if (surfboard.GetState() != SurfboardScript.EState.InAir)
          {
            SetState(EState.Standing);
            break;
          }
        }
        break;

      case EState.Climb:

        // Clamping keeps t between 0 and 1: with climbDuration 1/3 s, half the time gives t = 0.5.
        timer = Mathf.Clamp(timer + Time.deltaTime, 0.0f, climbDuration);
        float t = timer / climbDuration;

        // The body is already on the board; only the model eases from its old pose to the body's
        // pose.
        model.transform.position = Vector3.Lerp(climbStartPos, transform.position, t);
        model.transform.rotation = Quaternion.Lerp(climbStartRot, transform.rotation, t);

        if (timer >= climbDuration)
        {
          SFXControllerScript.instance.PlaySound(jumpOnBoardSound, 0.2f);
          SetState(EState.Standing);
        }
        break;

      case EState.Thrown:
        // The splash waits both for water contact and for the first 0.25 s of the throw to pass.
        if (floater.touchingWater && timeInThrown > 0.25f)
        {
          Vector3 waveAngle;
          GameSceneScript.instance.waveGenerator.GetWaveAngle(transform.position, 0.5f, out waveAngle);

          splashEffect.transform.position = floater.contactPoint;
          splashEffect.GetComponent<FaceObjectScript>().faceWorldVector = waveAngle;
          splashEffect.Play();

          // The integer Random.Range excludes its upper bound, so any entry of splashSound can be
          // chosen.
          SFXControllerScript.instance.PlaySound(splashSound[Random.Range(0, splashSound.Length)], 0.1f);

          SetState(EState.Swimming);
        }

        timeInThrown += Time.deltaTime;
        break;

      case EState.Swimming:
        {
          if (HasPassedTidalWave())
          {
            KilledByWave();
            break;
          }

          // Only the z part of this vector is used, for both the climb range and the swim
          // direction.
          Vector3 bobToSurfboard = GameSceneScript.instance.surfboard.transform.position - transform.position;

          Vector3 waveAngle2;
          GameSceneScript.instance.waveGenerator.GetWaveAngle(transform.position, 0.5f, out waveAngle2);
          swimEffect.GetComponent<FaceObjectScript>().faceWorldVector = waveAngle2;

          // Once within 1 unit of the board along z, the rider climbs back on.
          if (Mathf.Abs(bobToSurfboard.z) < 1.0f)
          {
            SetState(EState.Climb);
          }
          else if (Input.GetMouseButtonDown(0) && floater.touchingWater)
          {
            SFXControllerScript.instance.PlaySound(swimmingSound, 0.05f);

            // Flipping the slope vector pushes the rider toward a board lying at negative z.
            if (bobToSurfboard.z < 0.0f)
              waveAngle2 = -waveAngle2;

            Vector3 angleForce = waveAngle2 * swimForce;
            rBody.AddForce(angleForce);

            // Rotation
            if ((rBody.transform.forward.z > 0.0f && bobToSurfboard.z < 0.0f) ||
                (rBody.transform.forward.z < 0.0f && bobToSurfboard.z > 0.0f))
            {
              rBody.MoveRotation(Quaternion.LookRotation(bobToSurfboard.z > 0.0f ? Vector3.forward : Vector3.back));
            }
          }
        }
        break;
    }
  }

  void ExitState(EState nextState)
  {
    switch (state)
    {
      case EState.Warmup:
        break;

      case EState.Standing:
        break;

      case EState.Surfing:
        break;

      case EState.Jumping:
        break;

      case EState.Climb:
        // Climb moved the model in world space, so it is put back at the body's origin on exit.
        model.transform.localPosition = Vector3.zero;
        model.transform.localRotation = Quaternion.identity;
        break;

      case EState.Thrown:
        EnableFloating(false);
        break;

      case EState.Swimming:
        swimPrompt.SetActive(false);
        swimEffect.Stop();
        EnableFloating(false);
        break;

      case EState.Dead:
        EnableFloating(false);
        break;
    }
  }

  public void Loop()
  {
    GameSceneScript.instance.GenerateToken(transform.position, "LOOP");

    SFXControllerScript.instance.PlaySound(loopSound, 0.2f);

    GameObject freeEffect = GameSceneScript.instance.collectibleEffectPool.GetFreeObject(false);
    // With an empty pool the token and sound still happen; only the visual effect is skipped.
    if (!freeEffect) // Pool empty
      return;

    OneShotEffectScript effectScript = freeEffect.GetComponent<OneShotEffectScript>();
    if (!effectScript)
      return;

    effectScript.fromPool = GameSceneScript.instance.collectibleEffectPool;
    effectScript.transform.position = transform.position;
    effectScript.Play();
  }

  void EnableFloating(bool status)
  {
    // Floating and the sphere colliders are always switched opposite to each other.
    floater.enabled = status;

    foreach (Collider collider in colliders)
      collider.enabled = !status;
  }

  void KilledByWave()
  {
    SFXControllerScript.instance.PlaySound(tidalWaveSound, 0.4f);

    // Passing through Thrown detaches the joint, plays the thrown sound and adds spin before Dead
    // turns floating on again.
    SetState(EState.Thrown);
    SetState(EState.Dead);
  }

  bool HasPassedTidalWave()
  {
    // A tidal wave value below 0.5 at the rider's position counts as being passed.
    return GameSceneScript.instance.waveGenerator.TidalWaveTValue(transform.position) < 0.5f;
  }

  void GetBackOnSurfboard()
  {
    // The board is righted before its rider point is read, so the rider is placed on an upright
    // board.
    GameSceneScript.instance.surfboard.RightSurfboard();

    rBody.velocity = Vector3.zero;
    rBody.angularVelocity = Vector3.zero;

    transform.position = GameSceneScript.instance.surfboard.riderPosition.transform.position;
    transform.rotation = GameSceneScript.instance.surfboard.riderPosition.transform.rotation;

    // Setting the model back to the old pose keeps the visual in place while the body jumps to the
    // board, so Climb can ease it over.
    model.transform.position = climbStartPos;
    model.transform.rotation = climbStartRot;

    // Rebuilding the joint reattaches the body to the board.
    CreateJoint();
  }

  public EState GetState()
  {
    return state;
  }

  void SetExclusiveTrigger(string trigger)
  {
    // Every trigger is cleared first, so a trigger the animator has not yet used cannot fire after
    // a newer one.
    animator.ResetTrigger("Dead");
    animator.ResetTrigger("Surfing");
    animator.ResetTrigger("Warmup");
    animator.ResetTrigger("SurfPress");
    animator.ResetTrigger("Paddle");
    animator.ResetTrigger("Swim");
    animator.ResetTrigger("Falling");
    animator.ResetTrigger("Unstable");
    animator.ResetTrigger("Climb");
    animator.SetTrigger(trigger);
  }

  void CreateJoint()
  {
    // Skipped when a joint already exists, so a rider never gets two joints.
    if (!GetComponent<SpringJoint>())
    {
      SpringJoint joint = gameObject.AddComponent<SpringJoint>();
      joint.connectedBody = connectedBody;
      joint.spring = spring;
      joint.damper = damper;
      joint.breakForce = breakForce;
      joint.enableCollision = enableCollision;
      joint.autoConfigureConnectedAnchor = autoConfigureAnchor;
      joint.connectedAnchor = connectedAnchor;
    }
  }

  /// <summary>
  /// Unity calls this when the joint's force passes breakForce, which throws the rider off.
  /// </summary>
  void OnJointBreak(float force)
  {
    SetState(EState.Thrown);
  }

  void OnCollisionWithToken(CollectibleTokenScript token)
  {
    // Get the obstacle
    ObstacleScript obstacle = token.GetComponentInParent<ObstacleScript>();

    // The token plays its effect first, then its obstacle node is freed and one token is awarded
    // under "BONUS".
    token.Collected();

    if (obstacle)                  // Free up the node
      obstacle.Free();

    GameControllerScript.instance.AwardTokens(1, "BONUS");
  }

  void OnTriggerEnter(Collider collider)
  {
    CollectibleTokenScript token = collider.gameObject.GetComponent<CollectibleTokenScript>();
    if (token != null)
      OnCollisionWithToken(token);
  }

  public void Reset()
  {
    transform.position = initialPosition;
    transform.rotation = initialRotation;

    rBody.velocity = Vector3.zero;
    rBody.angularVelocity = Vector3.zero;

    // Resetting the pose and adding the joint before SetState makes Warmup start from a joined
    // rider on the board.
    SetExclusiveTrigger("Surfing");

    CreateJoint();

    SetState(EState.Warmup);
  }

  public void SetOutfitTexture(Sprite sprite)
  {
    SkinnedMeshRenderer mySkin = GetComponentInChildren<SkinnedMeshRenderer>(true);

    mySkin.material.mainTexture = sprite.texture;
  }

  public void SetOutfitHair(GameObject hair)
  {
    // Existing hair is always removed first, so a null argument simply leaves no hair.
    NGUITools.DestroyChildren(hairNode.transform);

    if (hair != null)
    {
      GameObject newHair = GameObject.Instantiate(hair);
      newHair.transform.SetParent(hairNode.transform, false);
    }
  }

  public bool IsOnSurfboard()
  {
    // Warmup, the riding states and Climb all count as on the board.
    if (state == EState.Thrown || state == EState.Dead || state == EState.Swimming)
      return false;

    return true;
  }
}
