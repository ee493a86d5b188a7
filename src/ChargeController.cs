/*
 * Handles "Charge" process events. The comma-separated Card value, such as "A,B", is split into
 * card ids and charged through ObjectController for the Host's controller type.
 */
using System;
using UnityEngine;
using UniRx;
using System.Linq;
using Core.Command.Communication;
using Assets.Revolve.Scripts.Battle.View;
using Core.Data;
using Core.Data.Value.Enum;
using Revolve.Utility.MonoBehaviour;
using Core.Utility;

public class ChargeController : MonoBehaviour
{
    private void Start()
    {
        UIController uiCtrl = UIController.Instance;
        uiCtrl.PlayProcessAsObservable
            .Where(x => x.Key == "Charge")
            .Select(x => x.Jco)
            .Subscribe(x =>
            {
                var host = x.GetValue("Host");
                var card = x.GetValue("Card");
                var cards = card.Split(',');
                //指定されたカードをチャージする
                SingletonMonoBehaviour<ObjectController>.Instance
                    .Chage(cards, SingletonMonoBehaviour<GameEngine>.Instance.GetControllerType(host))
                    .Take(1)
                    .Subscribe(_ =>
                    {
                        UIController.Instance.ChargeFinish(host);
                    });
            })
            .AddTo(this);
    }
}
