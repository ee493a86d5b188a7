/*
 * Destroys this loading-wait object as soon as the UI controller reports that setup is complete;
 * the subscription ends with the object.
 */
using UnityEngine;
using UnityEngine.UI;
using Revolve.Utility.Transform;
using UniRx;
using DG.Tweening;
using Assets.Revolve.Scripts.Battle.View;

public class BattleLoadingWaitController : MonoBehaviour
{
    void Start()
    {
        var ui = UIController.Instance;
        ui.SetupCompleteAsObservable
        .TakeUntilDestroy(gameObject)
        .Subscribe(_ =>
        {
            Destroy(gameObject);
        })
        .AddTo(this);
    }
}
