/*
 * Loads the named effect from Resources under Battle/Effect and returns a new instance as a
 * GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Revolve.Scripts.Battle.View
{
    public static class EffectCreater
    {
        public static GameObject Create(string name)
        {
            var asset = Resources.Load("Battle/Effect/" + name);
            return Object.Instantiate(asset) as GameObject;
        }
    }
}
