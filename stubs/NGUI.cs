// Stand-in for the NGUI interface library (global namespace): a small working replacement for the
// widgets the game sets. Nothing is drawn; each widget keeps what it shows.
using UnityEngine;

public class UILabel : MonoBehaviour
{
  public string text;
}

public class UIPanel : MonoBehaviour
{
  public float alpha = 1.0f;
}

public class UI2DSprite : MonoBehaviour
{
  public Sprite sprite2D;
}

public static class NGUITools
{
  public static void DestroyChildren(Transform parent)
  {
    foreach (Transform child in parent.children.ToArray())
      Object.Destroy(child.gameObject);
  }
}
