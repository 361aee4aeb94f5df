// Stand-in for the engine's scene loading: scenes are built in code by builders the host registers.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();

        /// <summary>Registers the builder of scene index (the host's scenes).</summary>
        public static void Register(int index, Action builder) { builders[index] = builder; }

        /// <summary>At the end of the frame every object not kept by DontDestroyOnLoad is destroyed
        /// and scene index is built.</summary>
        public static void LoadScene(int index) { Engine.pendingScene = index; }
    }
}
