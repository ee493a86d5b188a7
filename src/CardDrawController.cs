/*
 * Reacts to each "Draw" process event by turning its Player value into a controller type and
 * asking ObjectController to draw one card for it. Values emitted by the draw are ignored, and
 * CardDrawFinish is reported only when the draw sequence completes.
 */
using Assets.Revolve.Scripts.Battle.View;
using Core.Command.Communication;
using Core.Data;
using Core.Data.Value.Enum;
using Revolve.Utility.MonoBehaviour;
using System;
using System.Linq;
using UniRx;
using UnityEngine;

public class CardDrawController : MonoBehaviour
{
    private void Start()
    {
        UIController uiCtrl = UIController.Instance;
        uiCtrl.PlayProcessAsObservable
            .Where(x => x.Key == "Draw")
            .Select(x => x.Jco)
            .Subscribe(x => { Play(x.GetValue("Player")); })
            .AddTo(this);
    }

    //カードをドローさせる
    private void Play(string player)
    {
        var ctrl = SingletonMonoBehaviour<GameEngine>.Instance.GetControllerType(player);
        SingletonMonoBehaviour<ObjectController>.Instance.Draw(ctrl, 1)
            .Subscribe(_ =>
            {
            },
            () => {  UIController.Instance.CardDrawFinish(ctrl); });
    }
}
