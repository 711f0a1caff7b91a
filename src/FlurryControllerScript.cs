using UnityEngine;

public class FlurryControllerScript : MonoBehaviour
{
  public static FlurryControllerScript instance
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

  // The analytics service is not reached from here, so each event goes to the log.
  public void LogEvent(string eventName)
  {
    Debug.Log("Analytics: " + eventName);
  }

  public void LogEventWithParameters(string eventName, string key, string value)
  {
    Debug.Log("Analytics: " + eventName + " " + key + "=" + value);
  }
}
