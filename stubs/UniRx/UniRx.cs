// Stand-in for UniRx (Reactive Extensions for Unity). The Rx work hands on to System.Reactive; the
// Unity-only parts are written here: a frame-clock scheduler (Timer, Interval and Delay run on game
// frames and Time), reactive properties, coroutine bridges and the lifetime helpers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using StandIn;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    [Serializable]
    public struct Unit : IEquatable<Unit>
    {
        public static readonly Unit Default = new Unit();
        public bool Equals(Unit other) { return true; }
        public override string ToString() { return "()"; }
    }

    /// <summary>UniRx's own token: cancelled once the subscription that handed it out is disposed.</summary>
    public struct CancellationToken
    {
        readonly BooleanDisposable source;
        internal CancellationToken(BooleanDisposable source) { this.source = source; }
        public bool IsCancellationRequested { get { return source != null && source.IsDisposed; } }
    }

    public static class Disposable
    {
        public static readonly IDisposable Empty = System.Reactive.Disposables.Disposable.Empty;
        public static IDisposable Create(Action dispose) { return System.Reactive.Disposables.Disposable.Create(dispose); }
    }

    public class CompositeDisposable : IDisposable
    {
        readonly System.Reactive.Disposables.CompositeDisposable inner = new System.Reactive.Disposables.CompositeDisposable();
        public void Add(IDisposable d) { inner.Add(d); }
        public void Clear() { inner.Clear(); }
        public int Count { get { return inner.Count; } }
        public void Dispose() { inner.Dispose(); }
    }

    public class Subject<T> : ISubject<T>
    {
        readonly System.Reactive.Subjects.Subject<T> inner = new System.Reactive.Subjects.Subject<T>();
        public void OnNext(T value) { inner.OnNext(value); }
        public void OnError(Exception error) { inner.OnError(error); }
        public void OnCompleted() { inner.OnCompleted(); }
        public IDisposable Subscribe(IObserver<T> observer) { return inner.Subscribe(observer); }
        public bool HasObservers { get { return inner.HasObservers; } }
        public void Dispose() { inner.Dispose(); }
    }
    public interface ISubject<T> : IObserver<T>, IObservable<T> { }

    public interface IConnectableObservable<T> : IObservable<T> { IDisposable Connect(); }
    class Connectable<T> : IConnectableObservable<T>
    {
        internal readonly System.Reactive.Subjects.IConnectableObservable<T> inner;
        public Connectable(System.Reactive.Subjects.IConnectableObservable<T> inner) { this.inner = inner; }
        public IDisposable Connect() { return inner.Connect(); }
        public IDisposable Subscribe(IObserver<T> observer) { return inner.Subscribe(observer); }
    }

    /// <summary>A scheduler on the game clock: work due at a game time runs at the end of that frame.</summary>
    public sealed class FrameScheduler : LocalScheduler
    {
        public static readonly FrameScheduler Instance = new FrameScheduler();
        readonly List<(float due, Action run)> queue = new List<(float, Action)>();
        FrameScheduler()
        {
            World.FrameEnd += Tick;
            World.Resetting += () => { lock (queue) queue.Clear(); };
        }
        public override DateTimeOffset Now { get { return new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero).AddSeconds(Time.time); } }
        /// <summary>Elapsed game time, so Delay and Throttle measure frames and not the wall clock.</summary>
        public override IStopwatch StartStopwatch() { return new GameStopwatch(); }
        class GameStopwatch : IStopwatch
        {
            readonly float start = Time.time;
            public TimeSpan Elapsed { get { return TimeSpan.FromSeconds(Time.time - start); } }
        }
        public override IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<IScheduler, TState, IDisposable> action)
        {
            var cancel = new SingleAssignmentDisposable();
            var inner = new SerialDisposable();
            lock (queue)
                queue.Add((Time.time + (float)dueTime.TotalSeconds, () => { if (!cancel.IsDisposed) inner.Disposable = action(this, state); }));
            return new System.Reactive.Disposables.CompositeDisposable(cancel, inner);
        }
        void Tick()
        {
            List<(float due, Action run)> due;
            lock (queue)
            {
                due = queue.FindAll(q => q.due <= Time.time + 1e-5f);
                queue.RemoveAll(q => q.due <= Time.time + 1e-5f);
            }
            foreach (var q in due)
            {
                try { q.run(); }
                catch (Exception e) { World.LogException(e); }
            }
        }
    }

    public static class Scheduler
    {
        public static IScheduler MainThread { get { return FrameScheduler.Instance; } }
        public static IScheduler Immediate { get { return ImmediateScheduler.Instance; } }
        public static IScheduler ThreadPool { get { return ThreadPoolScheduler.Instance; } }
    }

    public static partial class Observable
    {
        // ---- factories ----
        public static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe) { return Rx.Create(subscribe); }
        public static IObservable<T> Return<T>(T value) { return Rx.Return(value); }
        public static IObservable<T> Empty<T>() { return Rx.Empty<T>(); }
        public static IObservable<T> Never<T>() { return Rx.Never<T>(); }
        public static IObservable<T> Throw<T>(Exception e) { return Rx.Throw<T>(e); }
        public static IObservable<T> Defer<T>(Func<IObservable<T>> factory) { return Rx.Defer(factory); }
        public static IObservable<long> Timer(TimeSpan dueTime) { return Rx.Timer(dueTime, FrameScheduler.Instance); }
        public static IObservable<long> Timer(TimeSpan dueTime, TimeSpan period) { return Rx.Timer(dueTime, period, FrameScheduler.Instance); }
        public static IObservable<long> Interval(TimeSpan period) { return Rx.Interval(period, FrameScheduler.Instance); }
        /// <summary>
        /// The timer is due at the current game time, so it fires at the next frame end the
        /// scheduler ticks on, which can be the end of the calling frame, whereas UniRx waits for
        /// the following frame.
        /// </summary>
        public static IObservable<Unit> NextFrame() { return Timer(TimeSpan.Zero).Select(_ => Unit.Default); }
        public static IObservable<long> EveryUpdate() { return Rx.Timer(TimeSpan.Zero, TimeSpan.Zero, FrameScheduler.Instance); }
        public static IObservable<T[]> WhenAll<T>(params IObservable<T>[] sources)
        {
            if (sources.Length == 0) return Rx.Return(new T[0]);
            return Rx.Zip(System.Linq.Enumerable.Select(sources, s => Rx.LastAsync(s))).Select(l => System.Linq.Enumerable.ToArray(l));
        }
        public static IObservable<Unit> WhenAll(params IObservable<Unit>[] sources) { return WhenAll<Unit>(sources).Select(_ => Unit.Default); }
        public static IObservable<T[]> WhenAll<T>(IEnumerable<IObservable<T>> sources) { return WhenAll(new List<IObservable<T>>(sources).ToArray()); }
        public static IObservable<T> Amb<T>(params IObservable<T>[] sources) { return Rx.Amb(sources); }
        public static IObservable<T> Merge<T>(params IObservable<T>[] sources) { return Rx.Merge(sources); }
        public static IObservable<TR> Zip<T1, T2, TR>(IObservable<T1> a, IObservable<T2> b, Func<T1, T2, TR> selector) { return Rx.Zip(a, b, selector); }
        public static IObservable<TR> Zip<T1, T2, T3, TR>(IObservable<T1> a, IObservable<T2> b, IObservable<T3> c, Func<T1, T2, T3, TR> selector) { return Rx.Zip(a, b, c, selector); }
        public static IObservable<TR> CombineLatest<T1, T2, TR>(IObservable<T1> a, IObservable<T2> b, Func<T1, T2, TR> selector) { return Rx.CombineLatest(a, b, selector); }
        public static IObservable<TArgs> FromEvent<TDelegate, TArgs>(Func<Action<TArgs>, TDelegate> conversion, Action<TDelegate> add, Action<TDelegate> remove)
        {
            return Rx.FromEvent(conversion, add, remove);
        }
        public static IObservable<T> FromEvent<T>(Action<Action<T>> add, Action<Action<T>> remove) { return Rx.FromEvent(add, remove); }
        public static IObservable<Unit> FromEvent(Action<Action> add, Action<Action> remove)
        {
            return Rx.FromEvent(add, remove).Select(_ => Unit.Default);
        }

        // ---- coroutines ----
        /// <summary>Runs the coroutine on a hidden host object; emits Unit and completes when it ends.</summary>
        public static IObservable<Unit> FromCoroutine(Func<IEnumerator> coroutine)
        {
            return FromCoroutine<Unit>(o => Wrap(coroutine(), o));
        }
        static IEnumerator Wrap(IEnumerator e, IObserver<Unit> o)
        {
            yield return e;
            o.OnNext(Unit.Default);
            o.OnCompleted();
        }
        public static IObservable<T> FromCoroutine<T>(Func<IObserver<T>, IEnumerator> coroutine)
        {
            return Rx.Create<T>(o =>
            {
                var runner = CoroutineRunner.Get();
                var stopped = false;
                var c = runner.StartCoroutine(Guard(coroutine(o), o, () => stopped));
                return System.Reactive.Disposables.Disposable.Create(() => { stopped = true; if (runner) runner.StopCoroutine(c); });
            });
        }
        /// <summary>Runs the coroutine on the hidden host; disposing cancels the token it is handed (the coroutine
        /// ends itself on seeing it) and detaches the observer.</summary>
        public static IObservable<T> FromCoroutine<T>(Func<IObserver<T>, CancellationToken, IEnumerator> coroutine)
        {
            return Rx.Create<T>(o =>
            {
                var cancel = new BooleanDisposable();
                CoroutineRunner.Get().StartCoroutine(Guard(coroutine(o, new CancellationToken(cancel)), o, () => false));
                return cancel;
            });
        }
        static IEnumerator Guard<T>(IEnumerator e, IObserver<T> o, Func<bool> stopped)
        {
            while (!stopped())
            {
                bool moved;
                try { moved = e.MoveNext(); }
                catch (Exception ex) { o.OnError(ex); yield break; }
                if (!moved) yield break;
                yield return e.Current;
            }
        }

        /// <summary>Waits, in a coroutine, for the sequence to complete; calls onResult with its last value.</summary>
        public static IEnumerator StartAsCoroutine<T>(this IObservable<T> source, Action<T> onResult = null, Action<Exception> onError = null)
        {
            bool done = false;
            // onResult runs for every value as it arrives, not once with the last value after
            // completion as in UniRx.
            using (source.Subscribe(x => { if (onResult != null) onResult(x); }, e => { done = true; if (onError != null) onError(e); else throw e; }, () => done = true))
                while (!done) yield return null;
        }
        public static IEnumerator ToYieldInstruction<T>(this IObservable<T> source) { return source.StartAsCoroutine(); }

        // ---- subscribing ----
        public static IDisposable Subscribe<T>(this IObservable<T> source) { return ObservableExtensions.Subscribe(source); }
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) { return ObservableExtensions.Subscribe(source, onNext); }
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError) { return ObservableExtensions.Subscribe(source, onNext, onError); }
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action onCompleted) { return ObservableExtensions.Subscribe(source, onNext, onCompleted); }
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError, Action onCompleted)
        {
            return ObservableExtensions.Subscribe(source, onNext, onError, onCompleted);
        }

        // ---- operators ----
        public static IObservable<TR> Select<T, TR>(this IObservable<T> source, Func<T, TR> selector) { return Rx.Select(source, selector); }
        public static IObservable<TR> Select<T, TR>(this IObservable<T> source, Func<T, int, TR> selector) { return Rx.Select(source, selector); }
        public static IObservable<TR> SelectMany<T, TR>(this IObservable<T> source, Func<T, IObservable<TR>> selector) { return Rx.SelectMany(source, selector); }
        public static IObservable<TR> SelectMany<T, TR>(this IObservable<T> source, IObservable<TR> other) { return Rx.SelectMany(source, _ => other); }
        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) { return Rx.Where(source, predicate); }
        public static IObservable<T> DistinctUntilChanged<T>(this IObservable<T> source) { return Rx.DistinctUntilChanged(source); }
        public static IObservable<T> Take<T>(this IObservable<T> source, int count) { return Rx.Take(source, count); }
        public static IObservable<T> Skip<T>(this IObservable<T> source, int count) { return Rx.Skip(source, count); }
        public static IObservable<T> First<T>(this IObservable<T> source) { return Rx.Take(source, 1).Concat(Rx.Throw<T>(new InvalidOperationException("sequence is empty"))).Take(1); }
        public static IObservable<T> First<T>(this IObservable<T> source, Func<T, bool> predicate) { return source.Where(predicate).First(); }
        /// <summary>
        /// An empty source just completes here, unlike UniRx's Last, which fails with an
        /// InvalidOperationException.
        /// </summary>
        public static IObservable<T> Last<T>(this IObservable<T> source) { return Rx.TakeLast(source, 1); }
        public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext) { return Rx.Do(source, onNext); }
        public static IObservable<T> DoOnCompleted<T>(this IObservable<T> source, Action onCompleted) { return Rx.Do(source, _ => { }, onCompleted); }
        public static IObservable<T> DoOnError<T>(this IObservable<T> source, Action<Exception> onError) { return Rx.Do(source, _ => { }, onError); }
        public static IObservable<T> Finally<T>(this IObservable<T> source, Action finallyAction) { return Rx.Finally(source, finallyAction); }
        public static IObservable<T> Catch<T, TException>(this IObservable<T> source, Func<TException, IObservable<T>> handler) where TException : Exception { return Rx.Catch(source, handler); }
        public static IObservable<T> Delay<T>(this IObservable<T> source, TimeSpan dueTime) { return Rx.Delay(source, dueTime, FrameScheduler.Instance); }
        public static IObservable<T> AsObservable<T>(this IObservable<T> source) { return Rx.AsObservable(source); }
        public static IObservable<Unit> AsUnitObservable<T>(this IObservable<T> source) { return Rx.Select(source, _ => Unit.Default); }
        public static IObservable<T> Amb<T>(this IObservable<T> source, IObservable<T> other) { return Rx.Amb(source, other); }
        public static IObservable<T> Merge<T>(this IObservable<T> source, IObservable<T> other) { return Rx.Merge(source, other); }
        public static IObservable<T> Concat<T>(this IObservable<T> source, IObservable<T> other) { return Rx.Concat(source, other); }
        public static IObservable<T> StartWith<T>(this IObservable<T> source, T value) { return Rx.StartWith(source, value); }
        public static IObservable<T> TakeUntil<T, TOther>(this IObservable<T> source, IObservable<TOther> other) { return Rx.TakeUntil(source, other); }
        public static IObservable<T> TakeWhile<T>(this IObservable<T> source, Func<T, bool> predicate) { return Rx.TakeWhile(source, predicate); }
        public static IObservable<T> SkipWhile<T>(this IObservable<T> source, Func<T, bool> predicate) { return Rx.SkipWhile(source, predicate); }
        public static IConnectableObservable<T> Publish<T>(this IObservable<T> source) { return new Connectable<T>(Rx.Publish(source)); }
        /// <summary>
        /// The cast only works for connectables made by Publish in this stub; any other
        /// IConnectableObservable throws InvalidCastException, unlike UniRx, which accepts any
        /// implementation.
        /// </summary>
        public static IObservable<T> RefCount<T>(this IConnectableObservable<T> source) { return Rx.RefCount(((Connectable<T>)source).inner); }
        public static IObservable<T> Share<T>(this IObservable<T> source) { return Rx.Publish(source).RefCount(); }
    }

    /// <summary>A hidden object kept across scenes that runs the coroutines of FromCoroutine.</summary>
    class CoroutineRunner : MonoBehaviour
    {
        static CoroutineRunner instance;
        internal static CoroutineRunner Get()
        {
            if (instance == null)
            {
                var go = new GameObject("MainThreadDispatcher");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<CoroutineRunner>();
            }
            return instance;
        }
    }
}
