/*
 * Plays the break sequence for each "Break" process step from the UI controller. It finds the
 * broken card from FromPos and moves its object toward the first segment of ToPos. Once the move
 * finishes, it removes the object and then lets the UI continue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;
using Assets.Revolve.Scripts.Battle.View;
using Core.Utility;
using Core.Data;
using Core.Command.Communication;
using Core.Data.Value;
using DG.Tweening;
using Revolve.Utility;
using Revolve.Utility.Transform;
using Revolve.Utility.MonoBehaviour;

public class BreakAnime : MonoBehaviour
{
    void Start()
    {
        var ui = UIController.Instance;

        ui.PlayProcessAsObservable
            .Where(x => x.Key == "Break")
            .Select(x => x.Jco)
            .TakeUntilDestroy(gameObject)
            .Subscribe(x =>
            {
                // ﾌﾟﾚｲﾔｰｶｰﾄﾞの撃破
                var fromPos = x.GetValue("FromPos");
                // Only the last '/' segment of FromPos is used, as the card id; for "X/Y/Z" the
                // card is looked up as "Game/Card/Z".
                var fromPosCodeList = fromPos.Split('/');

                // 撃破先の割り出し
                var toPos = x.GetValue("ToPos");
                var toPosCodeList = toPos.Split('/');

                // 撃破されるカードオブジェクト
                var card = Singleton<Manager>.Instance.GetObject(string.Format("Game/Card/{0}", fromPosCodeList[fromPosCodeList.Length - 1]));
                // The UI is told to continue only inside the move's callback, after any removal,
                // so the process waits for the animation.
                var cardOb = SingletonMonoBehaviour<ObjectController>.Instance.GetCardObject(card);

                //移動
                SingletonMonoBehaviour<ObjectController>.Instance.BreakMoveMaterial(cardOb.gameObject, toPosCodeList[0])
                .Subscribe(_ =>
                {
                    // キャラクターオブジェクトだったら
                    if (cardOb.GetType() == typeof(AnimaObjectController))
                    {
                        // These checks compare exact types, so a subclass of either controller
                        // matches neither branch and is not removed.
                        var anime = cardOb as AnimaObjectController;

                        anime.Remove();
                    }

                    // 破壊
                    if (cardOb.GetType() == typeof(GimmickObjectController))
                    {
                        var gimmickOb = cardOb as GimmickObjectController;

                        // ギミックの無効化
                        gimmickOb.DeactiveGimmick();

                        gimmickOb.Remove();
                    }
                    // 続けて返信
                    ui.SendContinue();
                });
            })
            .AddTo(this);
    }
}
