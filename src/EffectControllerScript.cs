using UnityEngine;

public class EffectControllerScript : MonoBehaviour
{
  public virtual void Play()
  {
    foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>(true))
      particles.Play();
  }

  public void Stop()
  {
    foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>(true))
      particles.Stop();
  }
}
