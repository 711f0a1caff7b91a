using UnityEngine;

public class OneShotEffectScript : EffectControllerScript
{
  public float lifeTime = 1.0f;

  public ObjectPoolScript fromPool;

  float timer;

  public override void Play()
  {
    base.Play();
    timer = lifeTime;
  }

  // Update is called once per frame
  void Update()
  {
    if (timer <= 0.0f)
      return;

    timer -= Time.deltaTime;
    // Once its life is over the effect goes back to the pool it came from.
    if (timer <= 0.0f)
    {
      Stop();
      fromPool.ReleaseObject(gameObject);
    }
  }
}
