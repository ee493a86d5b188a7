/*
 * Keeps a pile display, made of an image and a count label, in step with the number of objects at
 * a data path. Start merges several UI controller streams: draws for this pile's owner, a set of
 * process keys, setup completion, battle-scene finish, charge finish and card-draw finish. Each
 * event from these streams triggers one refresh. UpdateCardMount replaces the path's first segment
 * with the controller type that GameEngine reports for it, looks up that object, and shows the
 * image only when the object holds at least one item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using Revolve.Utility.MonoBehaviour;
using UnityEngine.UI;

public class CardMountController : MonoBehaviour
{
    [SerializeField]
    private Image image;
    [SerializeField]
    private Text count;

    /// <summary>
    /// Slash-separated path whose first segment is passed to GetControllerType and replaced by the
    /// result's string form, so "X/Rest" becomes "&lt;type of X&gt;/Rest".
    /// </summary>
    [SerializeField]
    private string objectPath;

    private void Start()
    {
        var checker = new List<IObservable<Unit>>()
        {
            Assets.Revolve.Scripts.Battle.View.UIController.Instance.PlayProcessAsObservable
                .Where(x => x.Key == "Draw" || 
                            x.Key == "OpDraw")
                .Select(x => x.Jco)
                .Where(x => x.GetValue("Player") == GetPlayerName())
                .Select(_ => Unit.Default),
            Assets.Revolve.Scripts.Battle.View.UIController.Instance.PlayProcessAsObservable
                .Where(x =>
                    {
                        // These process keys refresh the pile for either player, with no owner
                        // filter.
                        switch(x.Key){
                            case "Summoning":
                            case "UpdateWait":
                            case "GameSet":
                            case "UpdateUI":
                            case "GimmickCheck":
                            case "TurnEnd":
                            case "Charge":
                            case "OpCharge":
                            case "SendMaterial":
                            case "Turn":
                                return true;
                        }
                        return false;
                    })
                .Select(_ => Unit.Default),
            Assets.Revolve.Scripts.Battle.View.UIController.Instance.SetupCompleteAsObservable,
            Assets.Revolve.Scripts.Battle.View.UIController.Instance.BattleSceneFinishAsObservable,
            Assets.Revolve.Scripts.Battle.View.UIController.Instance.ChargeFinishAsObservable.Select(_ => Unit.Default),
            Assets.Revolve.Scripts.Battle.View.UIController.Instance.CardDrawFinishAsObservable.Select(_ => Unit.Default),
        };

        // Amb mirrors whichever source emits first, Take(1) ends after that event, and
        // RepeatUntilDestroy subscribes again, so each event refreshes once and the race restarts.
        // AddTo disposes the subscription together with this component.
        Observable.Amb(checker.ToArray())
            .Take(1)
            .RepeatUntilDestroy(this.gameObject)
            .Subscribe(_ => UpdateCardMount())
            .AddTo(this);
    }

    /// <summary>
    /// Resolves the pile's owner from the first path segment; draw events are kept only when their
    /// Player field equals this value.
    /// </summary>
    string GetPlayerName()
    {
        var objectPathData = objectPath.Split('/');
        return SingletonMonoBehaviour<GameEngine>.Instance.GetControllerType(objectPathData[0]).ToString();
    }

    public void UpdateCardMount()
    {
        var objectPathData = objectPath.Split('/');
        objectPathData[0] = SingletonMonoBehaviour<GameEngine>.Instance.GetControllerType(objectPathData[0]).ToString();
        var judgePath = string.Join("/", objectPathData);

        var data = Core.Utility.Singleton<Core.Data.Manager>.Instance.GetObject(judgePath);
        // The count text is written in both branches; only the image's visibility depends on
        // whether the count is zero.
        if (data.ObjectCount > 0)
        {
            if (image != null)
            {
                image.gameObject.SetActive(true);
            }
            if (count != null)
            {
                count.text = data.ObjectCount.ToString();
            }
        }
        else
        {
            if (image != null)
            {
                image.gameObject.SetActive(false);
            }
            if (count != null)
            {
                count.text = data.ObjectCount.ToString();
            }
        }
    }

}
