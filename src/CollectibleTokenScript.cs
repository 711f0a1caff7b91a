/*
 * Marks a collectible token; collecting it plays a one-shot effect taken from the scene's shared
 * effect pool at the token's position.
 */
using UnityEngine;

public class CollectibleTokenScript : MonoBehaviour
{
  // Use this for initialization
  void Start()
  {
    GetComponent<Renderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.TwoSided;
  }

  // Update is called once per frame
  void Update()
  {

  }

  public void Collected()
  {
    GameObject freeEffect = GameSceneScript.instance.collectibleEffectPool.GetFreeObject(false);
    // An empty pool only skips the effect; the caller still completes the collection.
    if (!freeEffect) // Pool empty
      return;

    OneShotEffectScript effectScript = freeEffect.GetComponent<OneShotEffectScript>();
    if (!effectScript)
      return;

    // The effect is given the pool it was taken from.
    effectScript.fromPool = GameSceneScript.instance.collectibleEffectPool;
    effectScript.transform.position = transform.position;
    effectScript.Play();
  }
}
