/*
 * Thin wrapper over Resources.Load; Object here is UnityEngine.Object, and the result is null when
 * nothing exists at the path.
 */
using UnityEngine;

namespace LANLEDOR.TransitionSystem
{
    /// <summary>
    /// Resourcesからの読み込み
    /// </summary>
    public static class TransitionSystemLoader
    {
        public static T load<T>(string path) where T : Object
        {
            return Resources.Load<T>(path);
        }
    }
}
