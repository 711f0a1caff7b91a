using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start, playing the host's part that Unity plays in a build: it builds the scenes, loads
/// ConfigScene first, and runs 60 frames a second through the commands given, printing a status line
/// on each change of scene, rider or board state and every 60 frames.
/// </summary>
public static class Program
{
  public const float FrameTime = 1.0f / 60.0f;

  static readonly string[] DefaultRun = { "wait:28", "tap", "wait:30", "tap", "wait:70", "hold:180", "wait:420", "video:continue", "wait:700", "tap", "tap", "wait:60", "hold:90" };

  static int frame;
  static string lastState;

  public static int Main(string[] args)
  {
    string[] commands = args.Length > 0 ? args : DefaultRun;
    foreach (string command in commands)
    {
      if (!IsKnown(command))
      {
        Console.Error.WriteLine("Unknown command '" + command + "'. Commands: tap, hold:N, wait:N, video:tokens, video:continue, outfit:ID");
        return 1;
      }
    }

    Start();
    foreach (string command in commands)
      Execute(command);
    return 0;
  }

  /// <summary>A new game, as a build starts one on a fresh install.</summary>
  public static void Start()
  {
    Engine.Clear();
    Launch();
  }

  /// <summary>
  /// A launch over the saved data there is. ConfigScene's Start loads GameScene at the end of the first
  /// frame, and GameScene's Starts run on the second, so both are up before any command is taken.
  /// </summary>
  public static void Launch()
  {
    Scenes.Register();
    UnityEngine.Random.InitState(1);
    frame = 0;
    lastState = null;
    SceneManager.LoadScene("ConfigScene");
    Frames(2, false);
  }

  static bool IsKnown(string command)
  {
    string[] parts = command.Split(':');
    int frames;
    switch (parts[0])
    {
      case "tap":
        return parts.Length == 1;
      case "hold":
      case "wait":
        return parts.Length == 2 && int.TryParse(parts[1], out frames) && frames >= 0;
      case "video":
        return parts.Length == 2 && (parts[1] == "tokens" || parts[1] == "continue");
      case "outfit":
        return parts.Length == 2;
    }
    return false;
  }

  public static void Execute(string command)
  {
    string[] parts = command.Split(':');
    switch (parts[0])
    {
      case "tap":
        Frames(1, true);
        Frames(1, false);
        break;
      case "hold":
        Frames(int.Parse(parts[1]), true);
        Input.SetMouseButton(0, false);
        break;
      case "wait":
        Frames(int.Parse(parts[1]), false);
        break;
      case "video":
        AdControllerScript.instance.DisplayVideoAd(parts[1] == "tokens" ? AdControllerScript.ERewardType.Tokens : AdControllerScript.ERewardType.Continue);
        lastState = null;
        PrintStatus();
        break;
      case "outfit":
        GameSceneScript.instance.ShopItemActive(parts[1]);
        Console.WriteLine("outfit " + parts[1] + ": wearing " + GameSceneScript.instance.bob.hairNode.transform.GetChild(0).gameObject.name);
        break;
    }
  }

  public static void Frames(int count, bool held)
  {
    Input.SetMouseButton(0, held);
    for (int i = 0; i < count; i++)
    {
      Engine.Frame(FrameTime);
      frame++;
      PrintStatus();
    }
  }

  static void PrintStatus()
  {
    GameSceneScript scene = GameSceneScript.instance;
    if (scene == null)
      return;

    string state = "scene " + scene.GetState() + ", rider " + scene.bob.GetState() + ", board " + scene.surfboard.GetState();
    if (state == lastState && frame % 60 != 0)
      return;

    lastState = state;
    Console.WriteLine(string.Format("frame {0}: {1}, board z {2:F1}, score {3}, tokens {4}, time scale {5}",
      frame, state, scene.surfboard.transform.position.z, scene.Score(), GameControllerScript.instance.tokens, Time.timeScale));
  }
}
