// Stand-in for the engine's UnityEngine.SceneManagement: a load is done at the end of the frame,
// when the scene's objects go and sceneLoaded is raised for the host to build the new scene.
using System;

namespace UnityEngine.SceneManagement {
	public enum LoadSceneMode { Single }

	public struct Scene {
		public int buildIndex;
	}

	public static class SceneManager {
		static int active = -1;
		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() { return new Scene { buildIndex = active }; }
		public static void LoadScene(int index) { Host.sceneToLoad = index; }

		internal static void Loaded(int index) {
			active = index;
			if (sceneLoaded != null)
				sceneLoaded(GetActiveScene(), LoadSceneMode.Single);
		}
	}
}
