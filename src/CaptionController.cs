/*
 * Shows captions in the battle log for two UIController process events. A "Caption" event names a
 * card whose Name becomes the title above the given text. A "GameEndCaption" event builds a
 * game-over message from GameEngine's battle end type. Both handlers send continue to UIController
 * right after showing the log, without waiting for it to close, so the process flow moves on at
 * once. The object hides itself once both subscriptions are in place; this does not stop them.
 */
using Assets.Revolve.Scripts.Battle.View;
using Core.Command.Communication;
using Core.Data;
using Core.Utility;
using Revolve.Utility.MonoBehaviour;
using System;
using System.Linq;
using UniRx;
using UnityEngine;

public class CaptionController : MonoBehaviour
{
    private void Start()
    {
        var uiCtrl = UIController.Instance;
        //過程Playイベントに反応して過程
        uiCtrl.PlayProcessAsObservable
            .Where(x => x.Key == "Caption")
            .Select(x => x.Jco)
            .Subscribe(x => { Play(x); })
            .AddTo(this);
        //過程Playイベントに反応して過程
        uiCtrl.PlayProcessAsObservable
            .Where(x => x.Key == "GameEndCaption")
            .Select(x => x.Jco)
            .Subscribe(x => { PlayGameEnd(x); })
            .AddTo(this);

        this.gameObject.SetActive(false);
    }

    public void Play(JSONCommunicateObject jco)
    {
        var text = jco.GetValue("Text");

        string title = string.Empty;
        // With no Card key the caption is skipped, but the flow is still continued.
        if (jco.keys.FirstOrDefault(x => x == "Card") != null)
        {
            // The Card value is a data path resolved through Manager, and the card's Name value
            // becomes the log title.
            var path = jco.GetValue("Card");
            var card = Singleton<Manager>.Instance.GetObject(path);
            title = card.GetValue("Name").ValueToString();
        }
        else
        {
            //セットされていなかったらそのまま返却する
            UIController.Instance.SendContinue();
            return;
        }
        SingletonMonoBehaviour<BattleInfoView>.Instance.ShowBattleLog(
            title,
            text,
            BattleLogView.BattleIconEnum.None,
            BattleLogView.BattleTitleIconEnum.None,
            5.0f);
        UIController.Instance.SendContinue();
    }

    public void PlayGameEnd(JSONCommunicateObject jco)
    {
        var text = string.Empty;
        // Giveup, LibraryEmpty and LifeBeat insert the Text value into their message, while
        // TurnLimit and Disconnect use fixed text. Any other end type leaves the text empty but
        // still shows the title and sends continue.
        switch (SingletonMonoBehaviour<GameEngine>.Instance.ButtleEndType)
        {
            case GameEngine.ButtleEndTypeEnum.Giveup:
                text = string.Format("{0}がギブアップしました。", jco.GetValue("Text"));
                break;
            case GameEngine.ButtleEndTypeEnum.LibraryEmpty:
                text = string.Format("{0}がデッキ切れになりました。", jco.GetValue("Text"));
                break;
            case GameEngine.ButtleEndTypeEnum.LifeBeat:
                text = string.Format("{0}のライフが0になりました。", jco.GetValue("Text"));
                break;
            case GameEngine.ButtleEndTypeEnum.TurnLimit:
                text = "リミットターンに到達しました。";
                break;
            case GameEngine.ButtleEndTypeEnum.Disconnect:
                text = "ゲームが切断されました。";
                break;
        }

        string title = "GAME SET！！";
        SingletonMonoBehaviour<BattleInfoView>.Instance.ShowBattleLog(
            title,
            text,
            BattleLogView.BattleIconEnum.None,
            BattleLogView.BattleTitleIconEnum.None,
            5.0f);
        UIController.Instance.SendContinue();
    }
}
