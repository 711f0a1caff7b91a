/*
 * Shows a single modal alert panel with a title, a description and optional tick and cross
 * buttons. A four-state machine drives the panel's alpha each frame: Alert fills the text, shows
 * only the buttons that have callbacks and starts a fade in; a button press while fully on starts
 * the fade out and then runs that button's callback. Fades use unscaled time, so they run while
 * the game's time scale is zero.
 */
using UnityEngine;

public class AlertPanelScript : MonoBehaviour
{
  public static AlertPanelScript instance
  {
    get;
    private set;
  }

  public delegate void ButtonCallback();

  public enum EState
  {
    Off,
    On,
    FadeOn,
    FadeOff
  }

  public UILabel title;
  public UILabel description;
  public GameObject tickButton;
  public GameObject crossButton;

  public EState state
  {
    get;
    private set;
  }

  /// <summary>
  /// Working fade value, copied to the panel every Update; Off and On snap it to 0 and 1.
  /// </summary>
  float alpha;

  UIPanel myPanel;

  /// <summary>
  /// Alpha change per second: 1.0 makes a full fade last one second, 2.0 half a second.
  /// </summary>
  public float fadeSpeed = 1.0f;

  ButtonCallback crossCallback;
  ButtonCallback tickCallback;

  void Awake()
  {
    if (instance != null)
    {
      Destroy(this.gameObject);
      return;
    }

    instance = this;

    myPanel = GetComponent<UIPanel>();
  }

  // Use this for initialization
  void Start()
  {
    // Off deactivates the GameObject, so Update stops running until Alert reactivates it.
    SetState(EState.Off);
  }

  // Update is called once per frame
  void Update()
  {
    UpdateState();
    myPanel.alpha = alpha;
  }

  void SetState(EState newState)
  {
    switch (newState)
    {
      case EState.Off:
        {
          gameObject.SetActive(false);
          alpha = myPanel.alpha = 0.0f;
        }
        break;

      case EState.On:
        {
          gameObject.SetActive(true);
          alpha = myPanel.alpha = 1.0f;
        }
        break;

      case EState.FadeOn:
        {
          // The fade starts from the current alpha, so an alert raised while fading off at 0.4
          // climbs back up from 0.4.
          gameObject.SetActive(true);
        }
        break;

      case EState.FadeOff:
        {
          gameObject.SetActive(true);
        }
        break;
    }

    state = newState;
  }

  void UpdateState()
  {
    switch (state)
    {
      case EState.Off:
        break;

      case EState.On:
        break;

      case EState.FadeOn:
        {
          // An overshoot above 1 is snapped back by SetState(On) before Update copies alpha to the
          // panel.
          alpha += Time.unscaledDeltaTime * fadeSpeed;
          if (alpha >= 1.0f)
            SetState(EState.On);
        }
        break;

      case EState.FadeOff:
        {
          alpha -= Time.unscaledDeltaTime * fadeSpeed;
          if (alpha <= 0.0f)
            SetState(EState.Off);
        }
        break;
    }
  }

  public void Alert(string titleText, string descriptionText, ButtonCallback tickCallbackIn, ButtonCallback crossCallbackIn)
  {
    title.text = titleText;
    description.text = descriptionText;
    title.gameObject.SetActive(true);
    description.gameObject.SetActive(true);

    // A null callback hides that button, so the user can only answer with the buttons that do
    // something.
    tickButton.SetActive(tickCallbackIn != null);
    crossButton.SetActive(crossCallbackIn != null);

    tickCallback = tickCallbackIn;
    crossCallback = crossCallbackIn;

    SetState(EState.FadeOn);
  }

  public void OnTick()
  {
    // Presses during a fade are ignored, so a callback cannot run twice for one alert.
    if (state == EState.On)
    {
      SetState(EState.FadeOff);

      // The callback runs after the fade-off starts, so an alert it opens fades in.
      if (tickCallback != null)
        tickCallback();
    }
  }

  public void OnCross()
  {
    if (state == EState.On)
    {
      SetState(EState.FadeOff);

      // The callback runs after the fade-off starts, so an alert it opens fades in.
      if (crossCallback != null)
        crossCallback();
    }
  }
}
