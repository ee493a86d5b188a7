/*
 * Turns the per-frame state of the primary mouse button, and the pointer position, into shared
 * streams. Separate Update loops push presses, releases, each held frame and the position on every
 * frame into subjects. Callers read these through observable wrappers.
 */
using System;
using System.Linq;
using UnityEngine;
using Revolve.Utility.MonoBehaviour;
using UniRx;
using UniRx.Triggers;

namespace Revolve.Scripts.Battle
{
    public class BattleMouseInput : SingletonMonoBehaviour<BattleMouseInput>
    {
        public IObservable<Unit> MouseButtonDownAsObservable
        {
            // AsObservable hides the subject, so subscribers can listen but cannot push values of
            // their own.
            get { return _getMouseButtonDown.AsObservable(); }
        }
        private readonly Subject<Unit> _getMouseButtonDown = new Subject<Unit>();

        public IObservable<Unit> MouseButtonUpAsObservable
        {
            get { return _getMouseButtonUp.AsObservable(); }
        }
        private readonly Subject<Unit> _getMouseButtonUp = new Subject<Unit>();

        public IObservable<Unit> MouseButtonAsObservable
        {
            get { return _getMouseButton.AsObservable(); }
        }
        private readonly Subject<Unit> _getMouseButton = new Subject<Unit>();

        public ReadOnlyReactiveProperty<Vector3> MousePositionReactiveProperty
        {
            get
            {
                // Built on first access, so positions pushed before anyone reads this property are
                // not held.
                return _mousePosition
                    ?? (_mousePosition = _mousePositionSubject.ToReadOnlyReactiveProperty());
            }
        }
        ReadOnlyReactiveProperty<Vector3> _mousePosition;
        private readonly Subject<Vector3> _mousePositionSubject = new Subject<Vector3>();

        /// <summary>
        /// Only OnNext is forwarded, so the subjects are not completed when disabling ends these
        /// loops. Existing subscribers stay attached and receive values again after the object is
        /// re-enabled.
        /// </summary>
        void OnEnable()
        {
            //マウスクリック
            this.UpdateAsObservable()
                .Where(_ => Input.GetMouseButtonDown(0))
                .TakeUntilDisable(this)
                .Subscribe(_getMouseButtonDown.OnNext);

            //マウスリリース
            this.UpdateAsObservable()
                .Where(_ => Input.GetMouseButtonUp(0))
                .TakeUntilDisable(this)
                .Subscribe(_getMouseButtonUp.OnNext);

            //マウスホールド
            this.UpdateAsObservable()
                .Where(_ => Input.GetMouseButton(0))
                .TakeUntilDisable(this)
                .Subscribe(_getMouseButton.OnNext);

            //マウスポジション
            this.UpdateAsObservable()
                .Select(_ => Input.mousePosition)
                .TakeUntilDisable(this)
                .Subscribe(_mousePositionSubject.OnNext);
        }
    }
}
