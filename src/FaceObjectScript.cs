using UnityEngine;

public class FaceObjectScript : MonoBehaviour
{
  public Vector3 faceWorldVector = Vector3.forward;

  // Update is called once per frame
  void Update()
  {
    transform.rotation = Quaternion.LookRotation(faceWorldVector);
  }
}
