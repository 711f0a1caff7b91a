using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the game as the example does and runs it into the intro.</summary>
public abstract class GameTest
{
  protected GameTest()
  {
    Program.Start();
  }

  protected static GameSceneScript Scene { get { return GameSceneScript.instance; } }
  protected static BobScript Bob { get { return GameSceneScript.instance.bob; } }
  protected static SurfboardScript Board { get { return GameSceneScript.instance.surfboard; } }
  protected static GameControllerScript Controller { get { return GameControllerScript.instance; } }

  protected static void Run(params string[] commands)
  {
    foreach (string command in commands)
      Program.Execute(command);
  }

  /// <summary>From the intro into play: a tap to start, a tap for the tutorial, the countdown.</summary>
  protected static void Play()
  {
    Run("tap", "tap", "wait:62");
    Assert.Equal(GameSceneScript.EState.Normal, Scene.GetState());
  }

  protected static void StopTidalWave()
  {
    Scene.tidalWave.waveSpeedEasy = Scene.tidalWave.waveSpeedHard = 0;
  }

  /// <summary>Puts a swimming rider in the water, some way ahead of the board.</summary>
  protected static void PutRiderAhead(float distance)
  {
    Vector3 ahead = Board.transform.position + Vector3.forward * distance;
    ahead.y = Scene.waveGenerator.GetHeightAtPosition(ahead);
    Bob.transform.position = ahead;
  }

  /// <summary>Runs frames until the condition holds, at most maxFrames; false if it never did.</summary>
  protected static bool Until(Func<bool> condition, int maxFrames, bool held = false)
  {
    for (int i = 0; i < maxFrames && !condition(); i++)
      Program.Frames(1, held);
    return condition();
  }

  protected static string Logged(Action action)
  {
    TextWriter console = Console.Out;
    StringWriter log = new StringWriter();
    Console.SetOut(log);
    try
    {
      action();
    }
    finally
    {
      Console.SetOut(console);
    }
    return log.ToString();
  }

  protected static bool Playing(Component effect)
  {
    return effect.GetComponentInChildren<ParticleSystem>(true).isPlaying;
  }
}
