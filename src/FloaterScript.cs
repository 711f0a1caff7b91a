using UnityEngine;

public class FloaterScript : MonoBehaviour
{
    //if true the position of the floater will also add drag, this can lead to undesired behaviour but ok in
    //some situations (if you don't care about local behaviour in the water)
    public bool positionalDrag = true;
    //the point at which bouyancy and drag forces are applied
    public Vector3 forcePointOffset;
    //the spring constant
    public float spring = 1f;
    //the spring damper
    public float damper = 1f;
    //worldspace drag multiplier
    public Vector3 waterDrag;
    //whether to move with water current or not
    public bool moveWithCurrent;
    //self propel towards things (try 10)
    public float speed;

    public bool touchingWater { get; private set; }
    public Vector3 contactPoint { get; private set; }

    private Rigidbody rBody;

    // Use this for initialization
    void Awake ()
    {
        rBody = GetComponentInParent<Rigidbody>();
    }

    void Start ()
    {
        
    }

    void FixedUpdate ()
    {
        // The water height is sampled directly below this floater's own position, not the
        // rigidbody's.
        float waterHeight = GameSceneScript.instance.waveGenerator.GetHeightAtPosition(transform.position);

        Vector3 waterSurfacePoint = new Vector3(transform.position.x, waterHeight, transform.position.z);

        Vector3 waterSample = waterSurfacePoint - transform.position;

        contactPoint = waterSurfacePoint;

            // A positive value means the floater is below the surface, so forces act only while it
            // is submerged.
            if (waterSample.y > 0)
            {
                //spring/damper force
                Vector3 force = waterSample * spring;

                //damper is the velocity of the connection, projected along the spring
                float vDot = Vector3.Dot(rBody.velocity, waterSample.normalized);
                // The damper term removes the velocity along the spring axis, scaled by damper.
                force += ((-vDot) * damper * waterSample.normalized);

                rBody.AddForceAtPosition(force, transform.TransformPoint(forcePointOffset));

                //this adds drag to the object when traveling in the water
                force = -Vector3.Scale(rBody.velocity, waterDrag);

                if (positionalDrag == true)
                {
                    rBody.AddForceAtPosition(force, transform.TransformPoint(forcePointOffset));
                }
                else
                {
                    rBody.AddForce(force);
                }

                if (moveWithCurrent == true)
                {
                    // The velocity change closes the gap between the rigidbody's z speed and the
                    // current speed in one step.
                    float currentSpeed = GameSceneScript.instance.waveGenerator.GetCurrent() - rBody.velocity.z;
                    rBody.AddForce(Vector3.forward * currentSpeed, ForceMode.VelocityChange);
                }

                rBody.AddForce(transform.forward * speed, ForceMode.VelocityChange);

                touchingWater = true;
            }
    }

    void LateUpdate ()
    {
        // The flag is cleared every frame and set again only by FixedUpdate, so it reads true only
        // during frames in which a physics step found the floater submerged.
        touchingWater = false;
    }


}
