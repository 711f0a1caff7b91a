using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SFXControllerScript : MonoBehaviour
{
  public static SFXControllerScript instance
  {
    get;
    private set;
  }

  public bool sfxEnabled = true;

  AudioSource audioSource;

  void Awake()
  {
    if (instance != null)
    {
      Destroy(this.gameObject);
      return;
    }

    instance = this;

    audioSource = GetComponent<AudioSource>();
  }

  public void PlaySound(AudioClip clip, float volume)
  {
    if (SFXEnabled())
      audioSource.PlayOneShot(clip, volume);
  }

  public bool SFXEnabled()
  {
    return sfxEnabled;
  }
}
