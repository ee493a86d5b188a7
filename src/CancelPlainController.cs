/*
 * Shows a clickable cancel surface on demand and reports one click on it. CancelClickAsObservable
 * activates the object and hands out a fresh subject. While the object is active, OnEnable's mouse
 * subscription raycasts each press from mainCamera and calls SendCancel when the ray hits this
 * object's own transform. SendCancel emits once, completes, disposes the subject and hides the
 * object, so each activation yields at most one value.
 */
using System;
using UnityEngine;
using Assets.Revolve.Scripts.Battle.View;
using UniRx;
using UnityEngine.EventSystems;

public class CancelPlainController : MonoBehaviour {
    [SerializeField]
    private Camera mainCamera;

    private Subject<Unit> cancelClickSubject;

    private bool _checkUi;

    public IObservable<Unit> CancelClickAsObservable(bool uiCheck = true) {
        // If the object is already active, the existing subject is returned and only the UI check
        // flag changes, so repeated callers share one click.
        if (!gameObject.activeInHierarchy) {
            if (cancelClickSubject != null) {
                cancelClickSubject.Dispose();
                cancelClickSubject = null;
            }
            cancelClickSubject = new Subject<Unit>();
            gameObject.SetActive(true);
        }
        _checkUi = uiCheck;
        return cancelClickSubject.AsObservable();
    }

    private void Start() {
        gameObject.SetActive(false);
    }

    private void OnEnable() {
        // Passing uiCheck false lets presses over UI elements through. TakeUntilDisable drops the
        // subscription on hide, so each re-enable subscribes only once.
        Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<Revolve.Scripts.Battle.BattleMouseInput>.Instance.MouseButtonDownAsObservable.Where(_ => !EventSystem.current.IsPointerOverGameObject(0) || !_checkUi).Select(_ => Input.mousePosition).Select(x =>
        {
            Ray mouseRay = mainCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(mouseRay, out hit)) {
                return new StateHitPair<bool, RaycastHit>(true, hit);
            }
            return new StateHitPair<bool, RaycastHit>(false, hit);
        }).TakeUntilDisable(this).Subscribe(x =>
        {
            if (x.State) {
                if (x.Hit.transform == transform) {
                    SendCancel();
                }
            }
        });
    }

    public void SendCancel() {
        if (cancelClickSubject != null) {
            cancelClickSubject.OnNext(Unit.Default);
            cancelClickSubject.OnCompleted();
            cancelClickSubject.Dispose();
            cancelClickSubject = null;
            gameObject.SetActive(false);
        }
        // This close runs even when no subject is pending.
        Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<BattleInfoView>.Instance.Close();
    }

}
