using UnityEngine;

/// <summary>
/// Moves the game scene between its screens on taps, and keeps the tokens, the tutorial and the
/// time scale.
/// </summary>
public class GameControllerScript : MonoBehaviour
{
  public static GameControllerScript instance
  {
    get;
    private set;
  }

  public UI2DSprite tutorial;

  public UILabel awardLabel;

  public int tokens
  {
    get;
    private set;
  }

  void Awake()
  {
    if (instance != null)
    {
      Destroy(this.gameObject);
      return;
    }

    instance = this;
  }

  // Update is called once per frame
  void Update()
  {
    bool tap = Input.GetMouseButtonDown(0);

    // One tap does one thing: a tutorial on screen takes it first.
    if (tap && IsTutorialDisplayed())
    {
      tutorial.gameObject.SetActive(false);
      return;
    }

    switch (GameSceneScript.instance.GetState())
    {
      case GameSceneScript.EState.Setup:
        // Setup loads the config scene when it is missing, and waits for it here.
        if (ConfigCommonScript.instance != null)
          GameSceneScript.instance.SetState(GameSceneScript.EState.IntroOnStart);
        break;

      case GameSceneScript.EState.IntroOnStart:
      case GameSceneScript.EState.Intro:
        if (tap)
          GameSceneScript.instance.SetState(GameSceneScript.EState.Start);
        break;

      case GameSceneScript.EState.End:
        if (tap)
          GameSceneScript.instance.SetState(GameSceneScript.EState.Intro);
        break;
    }
  }

  public void AwardTokens(int amount, string text)
  {
    tokens += amount;
    awardLabel.text = "+" + amount + " " + text;
  }

  public void DisplayTutorial(Sprite sprite)
  {
    tutorial.sprite2D = sprite;
    tutorial.gameObject.SetActive(true);
  }

  public bool IsTutorialDisplayed()
  {
    return tutorial.gameObject.activeSelf;
  }

  public void SetTimeScale(float scale)
  {
    Time.timeScale = scale;
  }

  public bool IsPaused()
  {
    return AdControllerScript.instance != null && AdControllerScript.instance.IsDisplayingFullscreenAd();
  }

  public void ContinueGame()
  {
    // Back in play where the rider fell, with score and tokens kept and the tidal wave set back.
    GameSceneScript.instance.SetState(GameSceneScript.EState.Normal);
    GameSceneScript.instance.bob.SetState(BobScript.EState.Climb);
    GameSceneScript.instance.tidalWave.Reset();
  }
}
