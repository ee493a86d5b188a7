// Plain stand-in for Thread Ninja (CielaSpike): a coroutine whose background parts run on a worker
// thread. `yield return Ninja.JumpBack` moves on to a worker, `Ninja.JumpToUnity` back to the frame loop.
using System.Collections;
using System.Threading.Tasks;
using StandIn;
using UnityEngine;

namespace CielaSpike
{
    public static class Ninja
    {
        public static readonly object JumpToUnity = new object();
        public static readonly object JumpBack = new object();
    }

    public static class ThreadNinjaMonoBehaviourExtensions
    {
        public static Coroutine StartCoroutineAsync(this MonoBehaviour behaviour, IEnumerator routine)
        {
            return behaviour.StartCoroutine(Run(routine));
        }

        /// <summary>Starts on a worker, as Thread Ninja does; each jump hands the routine across.</summary>
        static IEnumerator Run(IEnumerator routine)
        {
            bool onWorker = true;
            while (true)
            {
                bool moved = false;
                if (onWorker)
                {
                    var task = Task.Run(() =>
                    {
                        while ((moved = routine.MoveNext()) && routine.Current != Ninja.JumpToUnity) { }
                    });
                    World.Track(task);
                    while (!task.IsCompleted) yield return null;
                    if (task.IsFaulted) throw task.Exception.InnerException;
                    if (!moved) yield break;
                    onWorker = false;
                    continue;
                }
                if (!routine.MoveNext()) yield break;
                if (routine.Current == Ninja.JumpBack) { onWorker = true; continue; }
                if (routine.Current != Ninja.JumpToUnity) yield return routine.Current;
            }
        }
    }
}
