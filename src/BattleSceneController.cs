/*
 * Plays the battle attack presentation. Start hides the object and subscribes to UIController
 * "Battle" process events. Each event activates the object, resolves the attacking and damaged
 * card objects, and runs ObjectController's attack animation. Half a second after that animation
 * emits, the code tells UIController the battle scene has finished and hides the object again.
 */
using Assets.Revolve.Scripts.Battle.View;
using Core.Command.Communication;
using Core.Data;
using Core.Data.Value.Enum;
using Core.Utility;
using Revolve.Utility.MonoBehaviour;
using System;
using System.Linq;
using UniRx;
using UnityEngine;

public class BattleSceneController : MonoBehaviour
{
    private void Start()
    {
        // Hiding the object here does not end the subscription below, because it lives on
        // UIController's stream; a later Battle event reactivates the object.
        this.gameObject.SetActive(false);
        var uiCtrl = UIController.Instance;
        //過程Playイベントに反応して過程
        uiCtrl.PlayProcessAsObservable
            .Where(x => x.Key == "Battle")
            .Select(x => x.Jco)
            .TakeUntilDestroy(this.gameObject)
            .Subscribe(x =>
            {
                //攻撃演出内容
                Play(
                    x.GetValueToBoolean("AttackWin"),
                    x.GetValueToBoolean("DamageWin"),
                    x.GetValue("AttackAnima"),
                    x.GetValue("DamageAnima"));
            })
            .AddTo(this);
    }

    private static ObjectControllerBase GetCardObject(string path)
    {
        var pathArray = path.Split('/');

        var player = SingletonMonoBehaviour<GameEngine>.Instance.GetControllerType("Mine").ToString();

        // Paths are split on '/'. A single segment such as "Mine" becomes the string
        // "Mine/Anima/3". Three segments are first resolved through Manager to a data object. Any
        // other segment count yields null.
        switch (pathArray.Length)
        {
            case 1:
                return SingletonMonoBehaviour<ObjectController>.Instance.GetCardObject($"{pathArray[0]}/Anima/3");
            case 3:
                {
                    var card = Singleton<Manager>.Instance.GetObject(path);

                    return SingletonMonoBehaviour<ObjectController>.Instance.GetCardObject(card);
                }
            default:
                return null;
        }
    }

    //指定されたアニメーションIDを演出する
    private void Play(bool attackWin, bool damageWin, string attack, string damage)
    {
        this.gameObject.SetActive(true);
        var attackObject = Singleton<Manager>.Instance.GetObject(attack);
        var element = attackObject.GetValue("Element") as Element;
        var effectId = attackObject.GetValue("EffectId").ValueToInteger();
        var attackCard = GetCardObject(attack);
        var damageCard = GetCardObject(damage);
        // The damaged side's win flag is inverted before it is passed in. BattleSceneFieldFinish
        // runs for every value AttackAsObservable emits, each delayed by 0.5 seconds.
        SingletonMonoBehaviour<ObjectController>.Instance
            .AttackAsObservable(attackCard, damageCard, true, !damageWin, effectId, element.value) .Delay(TimeSpan.FromSeconds(.5f))
            .Subscribe(xs =>
                {
                    BattleSceneFieldFinish();
                });
    }

    private void BattleSceneFieldFinish()
    {
        UIController.Instance.BattleSceneFinish();
        this.gameObject.SetActive(false);
    }
}
