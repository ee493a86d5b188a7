using System;
using Assets.Revolve.Scripts.Utility.Prefab;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Revolve.Scripts.Battle.View
{
    public class EffectRemover : MonoBehaviour
    {
        /// <summary>
        /// Time in seconds from each enable until removal.
        /// </summary>
        public float DesotyTimer = 1.0f;
        void OnEnable()
        {
            // Each enable schedules one removal, which a disable cancels. A pooled object goes back
            // to its pool instead of being destroyed, and enabling it again restarts the timer.
            Observable.Interval(TimeSpan.FromSeconds(DesotyTimer)).Take(1).TakeUntilDisable(this).TakeUntilDestroy(gameObject).Subscribe(_ =>
            {
               
                var poolObj = GetComponent<PrefabPoolObject>();
                if (poolObj != null)
                {
                    poolObj.SetInactiveObject();
                }
                else
                {
                    UnityEngine.Object.Destroy(gameObject);
                }
            });
        }
    }
}
