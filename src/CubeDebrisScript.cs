using UnityEngine;

//put this script onto a cube tile particle thing. it will move it around and scale it
//use SetChild so that for every instance that's spawned from this particle thing a new child is spawned
public class CubeDebrisScript : MonoBehaviour
{
    public delegate void DebrisFinishedCallback();

    public float lifeTime = 1.5f;
    public float lifeTimeVariance = 0.15f;
    public float fadeAfterPercent = 0.5f;
    public float easeOut = 4f;
    public GameObject child;
    private ObjectPoolScript fromPool;
    private float life;
    private Vector3 initialScale;
    private float myLifeTime;
    private Rigidbody rigidBody;
    private bool startedWithChild;
    private GameObject returnChildTo;
    private Vector3 returnChildLocalPosition;
    private Quaternion returnChildLocalRotation;
    private Vector3 returnChildLocalScale;
    private DebrisFinishedCallback finishCallback;

    /// <summary>
    /// Awake records the child's scale only for a child assigned in the inspector; such a child
    /// stays attached when the object goes back to the pool.
    /// </summary>
    void Awake ()
    {
        rigidBody = GetComponent<Rigidbody>();
        if (child != null)
        {
            startedWithChild = true;
            initialScale = child.transform.localScale;
        }
    }
    
    // Use this for initialization
    void Start ()
    {
    }

    public void Reset ()
    {
        // Hands any borrowed child back to its owner before the timer restarts, so a reused
        // instance never keeps the previous one's child.
        ReturnChild();

        life = 0f;
        // With the defaults the lifetime falls between 1.35 and 1.65 seconds.
        myLifeTime = (lifeTime + Random.Range(-lifeTimeVariance, lifeTimeVariance));

        rigidBody.velocity = Vector3.zero;
    }

    // Update is called once per frame
    void Update ()
    {
        life += Time.deltaTime;
        // Clamping keeps the fade fraction at or below 1, so a long frame cannot push the scale
        // past zero.
        life = Mathf.Clamp(life, 0, myLifeTime);
        //if we've exceeded the faded percentage of lifetime then scale down

        if (life > myLifeTime * fadeAfterPercent)
        {

            // Shrinking starts at fadeAfterPercent of the lifetime and reaches zero at its end.
            // With a lifetime of 1.5, 0.5 and easeOut 4: at life 1.125 the fraction is 0.5, raised
            // to the 4th power gives 0.0625, so the scale is still about 94%.
            child.transform.localScale = (Vector3.Lerp(initialScale, Vector3.zero, Mathf.Pow((life - (myLifeTime * fadeAfterPercent)) / (myLifeTime * (1f - fadeAfterPercent)), easeOut)));
        }
        else
        {
            child.transform.localScale = initialScale;
        }

        // SetPool must have been called before the lifetime runs out, because fromPool is used
        // here.
        if (life >= myLifeTime)
        {
            fromPool.ReleaseObject(gameObject);
            // A borrowed child is handed back only after release. A child set in the inspector
            // belongs to this object and stays with it.
            if (!startedWithChild)
            {
                ReturnChild();
            }
            life = 0;
        }

    }

    public void SetPool (ObjectPoolScript pool)
    {
        fromPool = pool;
    }

    //spin a particle system around rather than just taking it as a child. so the child element has to be moved to here.
    //can't instantiate it and move it each time because the wall is shared between surfboard
   public void SetChild (GameObject newChild, GameObject previousParent, DebrisFinishedCallback finishedCallbackIn)
    {
        // The child's local pose is recorded before it is reparented so that ReturnChild can
        // restore it exactly under its previous parent.
        finishCallback = finishedCallbackIn;
        returnChildTo = previousParent;

        returnChildLocalPosition = newChild.transform.localPosition;
        returnChildLocalRotation = newChild.transform.localRotation;
        returnChildLocalScale = newChild.transform.localScale;

        // worldPositionStays is false, so the local values are reused under the new parent.
        newChild.transform.SetParent(transform, false);
        newChild.transform.localPosition = Vector3.zero;
        newChild.transform.localRotation = Quaternion.identity;

        child = newChild;
        initialScale = child.transform.localScale;
    }

    private void ReturnChild()
    {
        if (child != null && returnChildTo != null)
        {
            child.transform.SetParent(returnChildTo.transform, true);
            child.transform.localPosition = returnChildLocalPosition;
            child.transform.localRotation = returnChildLocalRotation;
            child.transform.localScale = returnChildLocalScale;
            child = null;
            returnChildTo = null;
            // The callback is required whenever a child is borrowed, because it is invoked without
            // a null check.
            finishCallback();
            finishCallback = null;
        }
    }
}
