// Stand-in for UniRx's reactive properties, triggers (UniRx.Triggers), lifetime helpers and the
// uGUI bridges: Unity-only parts written over the engine stand-in.
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public interface IReadOnlyReactiveProperty<T> : IObservable<T> { T Value { get; } }
    public interface IReactiveProperty<T> : IReadOnlyReactiveProperty<T> { new T Value { get; set; } }

    /// <summary>Holds a value; subscribers get the current value at once, then every change.</summary>
    public class ReactiveProperty<T> : IReactiveProperty<T>, IDisposable
    {
        readonly System.Reactive.Subjects.Subject<T> changes = new System.Reactive.Subjects.Subject<T>();
        T value;
        public ReactiveProperty() { }
        public ReactiveProperty(T initialValue) { value = initialValue; }
        public T Value
        {
            get { return value; }
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value)) return;
                this.value = value;
                changes.OnNext(value);
            }
        }
        public void SetValueAndForceNotify(T v) { value = v; changes.OnNext(v); }
        public IDisposable Subscribe(IObserver<T> observer)
        {
            observer.OnNext(value);
            return changes.Subscribe(observer);
        }
        public bool HasValue { get { return true; } }
        public void Dispose() { changes.OnCompleted(); }
        public override string ToString() { return value == null ? "(null)" : value.ToString(); }
    }
    public class BoolReactiveProperty : ReactiveProperty<bool> { public BoolReactiveProperty() { } public BoolReactiveProperty(bool v) : base(v) { } }
    public class IntReactiveProperty : ReactiveProperty<int> { public IntReactiveProperty() { } public IntReactiveProperty(int v) : base(v) { } }
    public class FloatReactiveProperty : ReactiveProperty<float> { public FloatReactiveProperty() { } public FloatReactiveProperty(float v) : base(v) { } }
    public class StringReactiveProperty : ReactiveProperty<string> { public StringReactiveProperty() { } public StringReactiveProperty(string v) : base(v) { } }

    /// <summary>A read-only view that follows its source and keeps the latest value.</summary>
    public class ReadOnlyReactiveProperty<T> : IReadOnlyReactiveProperty<T>, IDisposable
    {
        readonly ReactiveProperty<T> inner = new ReactiveProperty<T>();
        readonly IDisposable link;
        public ReadOnlyReactiveProperty(IObservable<T> source) { link = ObservableExtensions.Subscribe(source, v => inner.Value = v); }
        /// <summary>
        /// The initialValue argument is ignored in this stub, so Value stays default(T) until the
        /// source emits, unlike UniRx, which starts from initialValue.
        /// </summary>
        public ReadOnlyReactiveProperty(IObservable<T> source, T initialValue) : this(source) { }
        public T Value { get { return inner.Value; } }
        /// <summary>
        /// A subscriber always gets the current value first, which is default(T) if the source has
        /// not emitted yet. UniRx's ReadOnlyReactiveProperty built without an initial value sends
        /// nothing until the source has produced a value.
        /// </summary>
        public IDisposable Subscribe(IObserver<T> observer) { return inner.Subscribe(observer); }
        public void Dispose() { link.Dispose(); inner.Dispose(); }
    }

    public static partial class Observable
    {
        public static ReadOnlyReactiveProperty<T> ToReadOnlyReactiveProperty<T>(this IObservable<T> source) { return new ReadOnlyReactiveProperty<T>(source); }
        public static ReactiveProperty<T> ToReactiveProperty<T>(this IObservable<T> source)
        {
            var p = new ReactiveProperty<T>();
            // The subscription to the source is not kept in this stub, so disposing the returned
            // property does not detach it from the source, unlike UniRx, whose ReactiveProperty
            // ends that subscription on Dispose.
            ObservableExtensions.Subscribe(source, v => p.Value = v);
            return p;
        }

        // ---- lifetimes ----
        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable { return AddTo(disposable, component.gameObject); }
        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            if (gameObject == null) { disposable.Dispose(); return disposable; }
            ObservableExtensions.Subscribe(gameObject.GetOrAdd<ObservableDestroyTrigger>().OnDestroyAsObservable(), _ => disposable.Dispose());
            return disposable;
        }
        public static T AddTo<T>(this T disposable, ICollection<IDisposable> container) where T : IDisposable { container.Add(disposable); return disposable; }
        public static T AddTo<T>(this T disposable, CompositeDisposable container) where T : IDisposable { container.Add(disposable); return disposable; }
        public static IObservable<T> TakeUntilDestroy<T>(this IObservable<T> source, Component target) { return TakeUntilDestroy(source, target.gameObject); }
        public static IObservable<T> TakeUntilDestroy<T>(this IObservable<T> source, GameObject target)
        {
            return Rx.TakeUntil(source, target.GetOrAdd<ObservableDestroyTrigger>().OnDestroyAsObservable());
        }
        /// <summary>Subscribes again each time the source completes, until the target dies; a source that
        /// completes while being subscribed is subscribed again on the next frame.</summary>
        public static IObservable<T> RepeatUntilDestroy<T>(this IObservable<T> source, GameObject target)
        {
            return Rx.Create<T>(o =>
            {
                var serial = new System.Reactive.Disposables.SerialDisposable();
                Action subscribe = null;
                subscribe = () =>
                {
                    bool subscribing = true, completedAtOnce = false;
                    serial.Disposable = source.Subscribe(o.OnNext, o.OnError, () => { if (subscribing) completedAtOnce = true; else subscribe(); });
                    subscribing = false;
                    if (completedAtOnce) serial.Disposable = Observable.NextFrame().Subscribe(_ => subscribe());
                };
                subscribe();
                return serial;
            }).TakeUntilDestroy(target);
        }
        public static IObservable<T> TakeUntilDisable<T>(this IObservable<T> source, Component target) { return TakeUntilDisable(source, target.gameObject); }
        public static IObservable<T> TakeUntilDisable<T>(this IObservable<T> source, GameObject target)
        {
            return Rx.TakeUntil(source, target.GetOrAdd<ObservableEnableTrigger>().OnDisableAsObservable());
        }

        /// <summary>Emits the watched value at once and whenever it differs at the end of a frame, until the target dies.</summary>
        public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> propertySelector)
            where TSource : class
        {
            return Rx.Create<TProperty>(o =>
            {
                var last = propertySelector(source);
                o.OnNext(last);
                return ObservableExtensions.Subscribe(EveryUpdate(), _ =>
                {
                    if (source is UnityEngine.Object uo && uo == null) { o.OnCompleted(); return; }
                    TProperty now;
                    try { now = propertySelector(source); }
                    catch (Exception e) { o.OnError(e); return; }
                    if (!EqualityComparer<TProperty>.Default.Equals(now, last)) { last = now; o.OnNext(now); }
                });
            });
        }
    }

    /// <summary>The class that holds ObserveEveryValueChanged, for callers that name it (the extension form is on Observable).</summary>
    public static class ObserveExtensions
    {
        public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(TSource source, Func<TSource, TProperty> propertySelector)
            where TSource : class
        {
            return Observable.ObserveEveryValueChanged(source, propertySelector);
        }
    }

    public static class UnityUIComponentExtensions
    {
        public static IObservable<Unit> OnClickAsObservable(this Button button)
        {
            return Observable.FromEvent(h => button.onClick.AddListener(new UnityEngine.Events.UnityAction(h)), h => button.onClick.RemoveListener(new UnityEngine.Events.UnityAction(h)));
        }
        static IObservable<T> WithCurrent<T>(T current, UnityEngine.Events.UnityEvent<T> ev)
        {
            var changes = Rx.FromEvent<UnityEngine.Events.UnityAction<T>, T>(h => new UnityEngine.Events.UnityAction<T>(h), h => ev.AddListener(h), h => ev.RemoveListener(h));
            return Rx.Defer(() => Rx.StartWith(changes, current));
        }
        public static IObservable<float> OnValueChangedAsObservable(this Slider slider) { return Rx.Defer(() => WithCurrent(slider.value, slider.onValueChanged)); }
        public static IObservable<bool> OnValueChangedAsObservable(this Toggle toggle) { return Rx.Defer(() => WithCurrent(toggle.isOn, toggle.onValueChanged)); }
        public static IObservable<int> OnValueChangedAsObservable(this Dropdown dropdown) { return Rx.Defer(() => WithCurrent(dropdown.value, dropdown.onValueChanged)); }
        public static IObservable<string> OnValueChangedAsObservable(this InputField field) { return Rx.Defer(() => WithCurrent(field.text, field.onValueChanged)); }
        public static IObservable<Vector2> OnValueChangedAsObservable(this ScrollRect scroll) { return Rx.Defer(() => WithCurrent(scroll.normalizedPosition, scroll.onValueChanged)); }
        public static IObservable<string> OnEndEditAsObservable(this InputField field)
        {
            return Rx.FromEvent<UnityEngine.Events.UnityAction<string>, string>(h => new UnityEngine.Events.UnityAction<string>(h), h => field.onEndEdit.AddListener(h), h => field.onEndEdit.RemoveListener(h));
        }
    }
}

namespace UniRx.Triggers
{
    static class TriggerHelper
    {
        internal static T GetOrAdd<T>(this GameObject go) where T : Component
        {
            var t = go.GetComponent<T>();
            return t != null ? t : go.AddComponent<T>();
        }
    }

    public class ObservableUpdateTrigger : MonoBehaviour
    {
        readonly Subject<Unit> update = new Subject<Unit>();
        void Update() { update.OnNext(Unit.Default); }
        public IObservable<Unit> UpdateAsObservable() { return update; }
        void OnDestroy() { update.OnCompleted(); }
    }
    public class ObservableLateUpdateTrigger : MonoBehaviour
    {
        readonly Subject<Unit> lateUpdate = new Subject<Unit>();
        void LateUpdate() { lateUpdate.OnNext(Unit.Default); }
        public IObservable<Unit> LateUpdateAsObservable() { return lateUpdate; }
        void OnDestroy() { lateUpdate.OnCompleted(); }
    }
    public class ObservableDestroyTrigger : MonoBehaviour
    {
        readonly Subject<Unit> destroy = new Subject<Unit>();
        bool dead;
        void OnDestroy() { dead = true; destroy.OnNext(Unit.Default); destroy.OnCompleted(); }
        public IObservable<Unit> OnDestroyAsObservable()
        {
            return dead || this == null ? Rx.Return(Unit.Default) : destroy;
        }
    }
    public class ObservableBeginDragTrigger : MonoBehaviour, UnityEngine.EventSystems.IBeginDragHandler
    {
        readonly Subject<UnityEngine.EventSystems.PointerEventData> beginDrag = new Subject<UnityEngine.EventSystems.PointerEventData>();
        public void OnBeginDrag(UnityEngine.EventSystems.PointerEventData eventData) { beginDrag.OnNext(eventData); }
        public IObservable<UnityEngine.EventSystems.PointerEventData> OnBeginDragAsObservable() { return beginDrag; }
    }
    public class ObservableDragTrigger : MonoBehaviour, UnityEngine.EventSystems.IDragHandler
    {
        readonly Subject<UnityEngine.EventSystems.PointerEventData> drag = new Subject<UnityEngine.EventSystems.PointerEventData>();
        public void OnDrag(UnityEngine.EventSystems.PointerEventData eventData) { drag.OnNext(eventData); }
        public IObservable<UnityEngine.EventSystems.PointerEventData> OnDragAsObservable() { return drag; }
    }
    public class ObservableEndDragTrigger : MonoBehaviour, UnityEngine.EventSystems.IEndDragHandler
    {
        readonly Subject<UnityEngine.EventSystems.PointerEventData> endDrag = new Subject<UnityEngine.EventSystems.PointerEventData>();
        public void OnEndDrag(UnityEngine.EventSystems.PointerEventData eventData) { endDrag.OnNext(eventData); }
        public IObservable<UnityEngine.EventSystems.PointerEventData> OnEndDragAsObservable() { return endDrag; }
    }
    public class ObservablePointerClickTrigger : MonoBehaviour, UnityEngine.EventSystems.IPointerClickHandler
    {
        readonly Subject<UnityEngine.EventSystems.PointerEventData> click = new Subject<UnityEngine.EventSystems.PointerEventData>();
        public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData) { click.OnNext(eventData); }
        public IObservable<UnityEngine.EventSystems.PointerEventData> OnPointerClickAsObservable() { return click; }
    }
    /// <summary>
    /// This trigger has no OnDestroy, and neither do the drag and click triggers above, so their
    /// sequences never complete when the object is destroyed, unlike UniRx, whose triggers send
    /// OnCompleted on destroy.
    /// </summary>
    public class ObservableEnableTrigger : MonoBehaviour
    {
        readonly Subject<Unit> enable = new Subject<Unit>();
        readonly Subject<Unit> disable = new Subject<Unit>();
        void OnEnable() { enable.OnNext(Unit.Default); }
        void OnDisable() { disable.OnNext(Unit.Default); }
        public IObservable<Unit> OnEnableAsObservable() { return enable; }
        public IObservable<Unit> OnDisableAsObservable() { return disable; }
    }

    public static class ObservableTriggerExtensions
    {
        public static IObservable<Unit> UpdateAsObservable(this Component component)
        {
            if (component == null) return Rx.Empty<Unit>();
            return component.gameObject.GetOrAdd<ObservableUpdateTrigger>().UpdateAsObservable();
        }
        public static IObservable<Unit> UpdateAsObservable(this GameObject go) { return go.GetOrAdd<ObservableUpdateTrigger>().UpdateAsObservable(); }
        /// <summary>
        /// This overload and the ones below have no null check, so a null component throws here.
        /// UniRx gives an empty sequence for a null component, or a single Unit for
        /// OnDestroyAsObservable.
        /// </summary>
        public static IObservable<Unit> LateUpdateAsObservable(this Component component) { return component.gameObject.GetOrAdd<ObservableLateUpdateTrigger>().LateUpdateAsObservable(); }
        public static IObservable<Unit> OnDestroyAsObservable(this Component component) { return component.gameObject.GetOrAdd<ObservableDestroyTrigger>().OnDestroyAsObservable(); }
        public static IObservable<Unit> OnDestroyAsObservable(this GameObject go) { return go.GetOrAdd<ObservableDestroyTrigger>().OnDestroyAsObservable(); }
        public static IObservable<UnityEngine.EventSystems.PointerEventData> OnPointerClickAsObservable(this Component component) { return component.gameObject.GetOrAdd<ObservablePointerClickTrigger>().OnPointerClickAsObservable(); }
        public static IObservable<Unit> OnEnableAsObservable(this Component component) { return component.gameObject.GetOrAdd<ObservableEnableTrigger>().OnEnableAsObservable(); }
        public static IObservable<Unit> OnDisableAsObservable(this Component component) { return component.gameObject.GetOrAdd<ObservableEnableTrigger>().OnDisableAsObservable(); }
    }
}
