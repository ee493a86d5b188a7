/*
 * Handles the turn-end button, ignoring presses once the turn has ended or while no Turn state is
 * active; any Play process also disables it. A press plays a sound, then ends the turn at once
 * unless the player's check setting is on, the battle is not a tutorial and CheckTurnEnd reports
 * false. In that case a confirmation popup opens, and only confirming ends the turn.
 */
using Assets.Revolve.Scripts.Battle.View;
using Revolve.DataContainer;
using Revolve.Utility;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

public class TurnEndButton : MonoBehaviour
{

    private bool WaitTurnEndProcess = false;

    //前回開いたウィンドウを参照し
    //ボタン押下後にウィンドウを閉じる
    BattlePopWindow lastBattlePopWindow = null;

    void Start()
    {
        // If the turn end is sent some other way while the confirmation popup is open, the stored
        // window is cancelled and forgotten.
        UIController.Instance.TurnEndSendAsObservable
            .Where(_ => lastBattlePopWindow != null)
            .TakeUntilDestroy(gameObject)
            .Subscribe(_ =>
            {
                lastBattlePopWindow.Cancel();
                lastBattlePopWindow = null;
            });


        // Every state process rewrites the flag: true only for the Turn key, false for any other
        // key.
        UIController.Instance
            .StateProcessAsObservable
            .Select(x => x.Key == "Turn")
            .TakeUntilDestroy(gameObject)
            .Subscribe(x => _isActive = x);

        UIController.Instance
            .PlayProcessAsObservable
            .TakeUntilDestroy(gameObject)
            .Subscribe(x => _isActive = false);
    }

    bool _isActive;

    public void OnButton()
    {
        var uiController = UIController.Instance;

        if (uiController.isTurnEnd)
            return;

        if (!_isActive)
            return;

        Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<Assets.CRISoundPlayer>.Instance.PlaySe(Assets.CRISoundPlayer.SeTypeEnum.SE_01);

        if (PlayerPrefsManager.BattleTurnEndCheck
            && GameEngine.Instance.BattleData.BattleMode != BattleDataContainer.BattleModeEnum.Tutorial
            && ObjectController.Instance != null
            && ObjectController.Instance.CheckTurnEnd() == false)
        {

            UIController.Instance
                .BattlePopupAsObservable(R_M.Title("8_2_3", "ターンエンド確認"), R_M.Msg("8_2_3", "\nまだ行動可能ですが、\nターンエンドしますか？\n"), "ターンエンド", "キャンセル")
                .Take(1)
                .Where(x => x)
                .Subscribe(_ =>
                {
                    UIController.Instance.SetTurnEnd();
                });
            // The window is looked up right after the popup is requested so it can be cancelled
            // later if the turn ends another way.
            lastBattlePopWindow = FindObjectOfType<BattlePopWindow>();

            return;
        }

        UIController.Instance.SetTurnEnd();

    }
}
