// Stand-in for Unity's scene manager (UnityEngine.SceneManagement): scenes are built by the builders the host
// registered; LoadScene takes effect at the end of the frame.
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		internal Scene(string name) { this.name = name; }

		public string name { get; }
	}

	public class SceneManager
	{
		public static Scene GetActiveScene() { return new Scene(Runtime.activeScene); }

		public static void LoadScene(string sceneName) { Runtime.RequestLoad(sceneName); }
	}
}
