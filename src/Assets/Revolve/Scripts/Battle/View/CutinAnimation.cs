/*
 * IsPlay turns true on every enable and false only in AnimationEnd. AnimationEnd also destroys the
 * object, so a cut-in is never shown twice.
 */
using UnityEngine;

namespace Assets.Revolve.Scripts.Battle.View
{
    /// <summary>
    /// カットインの再生。出ている間 IsPlay、AnimationEnd で終えて消える
    /// </summary>
    public class CutinAnimation : MonoBehaviour
    {
        public bool IsPlay { get; private set; }

        private void OnEnable()
        {
            IsPlay = true;
        }

        public void AnimationEnd()
        {
            IsPlay = false;
            Destroy(gameObject);
        }
    }
}
