using UnityEngine;
using UnityEngine.SceneManagement;

public class ConfigCommonScript : MonoBehaviour
{
  public static ConfigCommonScript instance
  {
    get;
    private set;
  }

  public int rewardForVideoAd = 20;

  void Awake()
  {
    if (instance != null)
    {
      Destroy(this.gameObject);
      return;
    }

    instance = this;
  }

  // Use this for initialization
  void Start()
  {
    // A build starts in this scene; the game scene follows whichever scene came first.
    SceneManager.LoadScene("GameScene");
  }
}
