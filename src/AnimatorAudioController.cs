using UnityEngine;

public class AnimatorAudioController : MonoBehaviour
{
  public float volume = 1.0f;

  // Use this for initialization
  void Start()
  {

  }

  // Update is called once per frame
  void Update()
  {

  }

  public void PlaySound(AudioClip audio)
  {
    // A missing controller or clip is skipped silently, so animation events never throw.
    if (SFXControllerScript.instance != null && audio != null)
    {
      SFXControllerScript.instance.PlaySound(audio, volume);
    }
  }
}
