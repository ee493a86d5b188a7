/*
 * Shows this object while a gimmick plays. It starts hidden; a "PlayGimmick" process event
 * activates it, and a "GimmickEnd" state event hides it and sends continue to UIController. Both
 * subscriptions end when the object is destroyed.
 */
using Assets.Revolve.Scripts.Battle.View;
using UniRx;
using UnityEngine;

public class GimmickBlock : MonoBehaviour
{
    private void Start()
    {
        this.gameObject.SetActive(false);
        var ui = UIController.Instance;
        ui.PlayProcessAsObservable
            .Where(x => x.Key == "PlayGimmick")
            .TakeUntilDestroy(this.gameObject)
            .Subscribe(x =>
            {
                gameObject.SetActive(true);
            })
            .AddTo(this);

        ui.StateProcessAsObservable
            .Where(x => x.Key == "GimmickEnd")
            .TakeUntilDestroy(this.gameObject)
            .Subscribe(x =>
            {
                gameObject.SetActive(false);
                ui.SendContinue();
            })
            .AddTo(this);
    }
}
