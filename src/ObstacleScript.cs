using UnityEngine;

public class ObstacleScript : MonoBehaviour
{
    public bool waterBased = true;
    private Rigidbody rBody;
    private ObjectPoolScript fromPool;

    // Use this for initialization
    void Awake()
    {
        rBody = GetComponent<Rigidbody>();
        
    }

    void Start ()
    {
    }

    // Update is called once per frame
    void Update ()
    {
    }

    //override, spawn or whatever
    public void Reset (ObjectPoolScript pool)
    {
        fromPool = pool;
        if(rBody)
        {
            rBody.velocity = Vector3.zero;
            rBody.angularVelocity = Vector3.zero;
        }
        transform.rotation = Quaternion.identity;
    }

    public void Free()
    {
        fromPool.ReleaseObject(gameObject);
    }
}
