/*
 * Keeps the camera at an offset from objectToTrack every LateUpdate, optionally locking height to
 * the target's starting Y. Callers set desiredSize and desiredOffsetToObject, and the orthographic
 * size and offset ease toward them in unscaled time; setting size snaps at once instead.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour
{
  public static CameraScript instance
  {
    get;
    private set;
  }

  public GameObject objectToTrack;

  public Vector3 desiredOffsetToObject
  {
    get;
    set;
  }

  public Vector3 offsetToObject
  {
    get;
    set;
  }

  /// <summary>
  /// Offset from Awake, kept so callers can restore the starting framing.
  /// </summary>
  public Vector3 originalOffsetToObject
  {
    get;
    private set;
  }

  /// <summary>
  /// The target's starting position; only its y is used, for the height lock.
  /// </summary>
  Vector3 initialPosition;

  Camera myCamera;

  public float size
  {
    get
    {
      return myCamera.orthographicSize;
    }
    set
    {
      // Setting both values means there is nothing left to ease, so the change is immediate.
      desiredSize = myCamera.orthographicSize = value;
    }
  }

  public float desiredSize
  {
    get;
    set;
  }

  public float cameraPosLerp = 1.0f;

  public float cameraLerp = 1.0f;

  public bool ignoreObjectY = true;

  void Awake()
  {
    if (instance != null)
    {
      Destroy(this.gameObject);
      return;
    }

    instance = this;

    myCamera = GetComponent<Camera>();
    desiredSize = myCamera.orthographicSize;

    initialPosition = objectToTrack.transform.position;

    offsetToObject = transform.position - objectToTrack.transform.position;
    originalOffsetToObject = offsetToObject;
    desiredOffsetToObject = offsetToObject;
  }

  // Use this for initialization
  void Start()
  {

  }

  // Update is called once per frame
  void Update()
  {

  }

  void LateUpdate()
  {
    // Position follows the target with no smoothing; only the offset and size ease.
    Vector3 desiredPosition = new Vector3(objectToTrack.transform.position.x, ignoreObjectY ? initialPosition.y : objectToTrack.transform.position.y, objectToTrack.transform.position.z) + offsetToObject;
    transform.position = desiredPosition;

    // Each frame closes cameraLerp times deltaTime of the remaining gap: at 60 fps with cameraLerp
    // 1, about 1.7%. Unscaled time keeps easing while the game is paused.
    myCamera.orthographicSize = Mathf.Lerp(myCamera.orthographicSize, desiredSize, cameraLerp * Time.unscaledDeltaTime);
    offsetToObject = Vector3.Lerp(offsetToObject, desiredOffsetToObject, cameraLerp * Time.unscaledDeltaTime);
  }
}
