using UnityEngine;

/// <summary>
/// One wave of the sea: a half sine over its length along z, moving along z while the game is in
/// play. Heights and speeds ease from their easy to their hard values as the difficulty rises.
/// </summary>
public class WaveScript : MonoBehaviour
{
  public enum EType
  {
    Advancing,
    Retreating,
    Tidal
  }

  public EType type;

  // Scales the other waves instead of adding to them.
  public bool multiplierWave;

  public float waveLengthEasy = 20.0f;
  public float waveHeightEasy = 1.0f;
  public float waveHeightHard = 2.0f;
  // Negative speeds move the wave back.
  public float waveSpeedEasy = 1.0f;
  public float waveSpeedHard = 2.0f;

  Vector3 initialPosition;

  void Awake()
  {
    initialPosition = transform.position;
  }

  // Update is called once per frame
  void Update()
  {
    if (GameSceneScript.instance.GetState() != GameSceneScript.EState.Normal)
      return;

    float speed = Mathf.Lerp(waveSpeedEasy, waveSpeedHard, GameSceneScript.instance.Difficulty());
    transform.position += Vector3.forward * speed * Time.deltaTime;
  }

  public float GetHeightAtPosition(Vector3 position)
  {
    // The wave starts at its own z and ends one length ahead; the sea outside it is flat.
    float t = (position.z - transform.position.z) / waveLengthEasy;
    if (t < 0.0f || t > 1.0f)
      return 0.0f;

    return Mathf.Lerp(waveHeightEasy, waveHeightHard, GameSceneScript.instance.Difficulty()) * Mathf.Sin(Mathf.PI * t);
  }

  public void Reset()
  {
    transform.position = initialPosition;
  }

  public void SetPosition(Vector3 position)
  {
    transform.position = position;
  }
}
