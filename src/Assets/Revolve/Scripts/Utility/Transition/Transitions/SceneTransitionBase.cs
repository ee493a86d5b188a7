/*
 * Abstract base for the cover and reveal animations that FadeSceneTransition drives: Reset primes
 * a direction, AnimationAsEnumerable takes each 0–1 step, and AnimationEnd sets the final value.
 */
using System.Collections;
using Revolve.Utility;

namespace Assets.Revolve.Scripts.Utility.Transition.Transitions
{
    /// <summary>
    /// シーン遷移アニメーションの共通処理
    /// </summary>
    public abstract class SceneTransitionBase : UnityEngine.MonoBehaviour
    {
        public abstract string Name
        {
            get;
        }

        public abstract void Reset(FadeSceneTransition.MoveType type);

        public abstract IEnumerator AnimationAsEnumerable(float value);

        public abstract void AnimationEnd(float value);
    }
}
