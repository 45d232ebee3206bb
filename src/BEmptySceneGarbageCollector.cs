/*
 * Routes scene changes through an empty scene: GoToScene stores the target and fades there, then
 * Start frees unused assets and loads it.
 */
using UnityEngine;

public class BEmptySceneGarbageCollector : MonoBehaviour
{
  static string nextScene;

  public static void GoToScene(string _scene, float _fadeTime)
  {
    nextScene = _scene;
    BScreenFade.FadeToScene("empty-clean-up", true, _fadeTime);
  }

  private void Start()
  {
    Resources.UnloadUnusedAssets();
    System.GC.Collect();

    UnityEngine.SceneManagement.SceneManager.LoadScene(nextScene);
    nextScene = string.Empty;
  }
}
