// Stand-in for Unity's engine: scenes in build order. A scene is the objects its builder makes;
// the host registers the builders (host-side, not Unity's), index 0 the main scene.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static Action[] builders = new Action[0];

        public static int sceneCountInBuildSettings => builders.Length;

        /// <summary>Host-side: the builders of the scenes, in build order.</summary>
        public static void Register(params Action[] scenes) => builders = scenes;

        /// <summary>Single unloads every scene first; Additive adds the scene to those loaded.</summary>
        public static void LoadScene(int buildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (mode == LoadSceneMode.Single) Engine.objects.ToList().ForEach(Engine.Kill);
            Engine.Load(buildIndex, builders[buildIndex]);
        }

        /// <summary>Destroys the scene's objects at once; their OnDestroy runs.</summary>
        public static void UnloadSceneAsync(int buildIndex) =>
            Engine.objects.Where(o => o.scene == buildIndex).ToList().ForEach(Engine.Kill);
    }
}
