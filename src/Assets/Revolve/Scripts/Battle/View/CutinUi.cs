/*
 * Loads a cut-in prefab by name from Resources under Battle/Cutin, or returns null when none
 * exists. Each call instantiates a new copy, parented here with its local transform kept.
 */
using UnityEngine;

namespace Assets.Revolve.Scripts.Battle.View
{
    public class CutinUi : MonoBehaviour
    {
        public GameObject GetCutin(string name)
        {
            var CutinPrefab = Resources.Load<GameObject>(string.Concat("Battle/Cutin/", name));

            if (CutinPrefab == null)
                return null;

            var Cutin = Instantiate(CutinPrefab);

            Cutin.transform.SetParent(transform, false);

            return Cutin;
        }
    }
}
