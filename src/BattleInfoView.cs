/*
 * Shows one of two child panels, a battle log or a monster card summary, and hides it again after
 * a timeout. Each Show method first hides the other panel so only the requested one is visible,
 * then fills and activates its own and restarts the shared closeWait timer. Close hides both
 * panels, and it also runs at start so neither shows until asked.
 */
using System;
using System.Collections;
using UnityEngine;
using Revolve.Utility.MonoBehaviour;

public class BattleInfoView : SingletonMonoBehaviour<BattleInfoView>
{
    //ログビュー
    [SerializeField]
    private BattleLogView _battleLogView;

    //モンスタービュー
    [SerializeField]
    private BattleMonsterInfoView _battleMonsterInfoView;

    /// <summary>
    /// 開始
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();

        //非表示
        this.Close();
    }

    /// <summary>
    /// 戦闘検出ログ
    /// </summary>
    /// <param name="title">タイトル</param>
    /// <param name="text">テキスト</param>
    /// <param name="battleIconEnum">アイコンEnum</param>
    /// <param name="battleTitleIconEnum">タイトル上部のアイコンEnum</param>
    /// <param name="time">表示時間</param>
    public void ShowBattleLog(string title, string text, BattleLogView.BattleIconEnum battleIconEnum = BattleLogView.BattleIconEnum.attack1, BattleLogView.BattleTitleIconEnum battleTitleIconEnum = BattleLogView.BattleTitleIconEnum.attack, float time = 5.0f)
    {
        _battleMonsterInfoView.gameObject.SetActive(false);
        _battleLogView.Show(title, text, battleIconEnum, battleTitleIconEnum);
        _battleLogView.gameObject.SetActive(true);
        // Stopping the pending timer first keeps an earlier call's countdown from closing this
        // newer content early. The string form must match the coroutine's method name, so renaming
        // closeWait breaks it without a compile error.
        this.StopCoroutine("closeWait");
        this.StartCoroutine("closeWait", time);
    }

    /// <summary>
    /// モンスター情報表示
    /// </summary>
    public void ShowMonsterInfo(Core.Data.Object card, float time = 5.0f)
    {
        _battleLogView.gameObject.SetActive(false);
        _battleMonsterInfoView.Setup(card);
        _battleMonsterInfoView.gameObject.SetActive(true);
        this.StopCoroutine("closeWait");
        this.StartCoroutine("closeWait", time);
    }

    public void Close()
    {
        _battleLogView.gameObject.SetActive(false);
        _battleMonsterInfoView.gameObject.SetActive(false);
    }

    /// <summary>
    /// クローズ待機
    /// </summary>
    /// <returns></returns>
    private IEnumerator closeWait(float time)
    {
        // A time of zero or less skips the countdown, so the panel stays open until Close is
        // called or another Show restarts the timer.
        if (time <= 0)
        {
            yield break;
        }

        yield return new WaitForSeconds(time);

        this.Close();
    }
}
