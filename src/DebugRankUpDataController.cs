/*
 * Previews the rank progress bar animation between two rank points taken from the transition
 * arguments "prev" and "now". Start converts both points, lets SetRankResult work out the bar
 * values, and then starts the animation. A tap skips the running animation, and once the animation
 * has ended a tap destroys the tap area.
 */
using System;
using UnityEngine;

public class DebugRankUpDataController : MonoBehaviour
{
    [SerializeField]
    private BattleRankStateController resultRank;       //ランク進捗バー
    [SerializeField]
    private GameObject tapArea;                         //リザルト演出終了待ち遷移判定領域

    private ResultDataController dataController;        //リザルトのデータコントローラ

    private bool isStart = false;                       //開始フラグ


    public void Start()
    {
        var prev = LANLEDOR.TransitionSystem.TransitionSystem.GetArgement("prev");
        var now = LANLEDOR.TransitionSystem.TransitionSystem.GetArgement("now");
        var intPrev = Convert.ToInt32(prev);
        var intNow = Convert.ToInt32(now);
        SetRankResult(intPrev, intNow);
        StartAnimation();
    }
    /// <summary>
    /// プレイヤーランク結果情報情報更新
    /// </summary>
    /// <param name="prevRankPoint">前のランクポイント</param>
    /// <param name="nowRankPoint">今のランクポイント</param>
    public void SetRankResult(int prevRankPoint, int nowRankPoint)
    {
        var preRankModel = Revolve.Models.MasterBattleRankModel.NeedPointToRankModel(prevRankPoint, 0);
        var rankModel = Revolve.Models.MasterBattleRankModel.NeedPointToRankModel(nowRankPoint, 0);
        var nextRank = rankModel.GetNextRankModel();
        // The bar's upper bound is the point needed for the next rank, or the current rank's own
        // needed point when there is no next rank.
        int nextPoint = nextRank == null ? rankModel.ModelData.NeedPoint : nextRank.ModelData.NeedPoint;
        // A rank-up is flagged whenever the two points fall in different ranks, which is also true
        // when "now" is lower than "prev".
        bool isRankUp = preRankModel.ModelData.Rank != rankModel.ModelData.Rank;
        // Clamps the current point to the bar's upper bound; for example, with the next rank at
        // 100 and a current point of 130, the bar receives 100.
        nowRankPoint = Math.Min(nowRankPoint, nextPoint);
        resultRank.SetExp(isRankUp, prevRankPoint, nowRankPoint, nextPoint);
    }

    /// <summary>
    /// アニメーション開始
    /// </summary>
    public void StartAnimation()
    {
        // Setting isStart opens OnTap, so taps made before the animation starts are ignored.
        isStart = true;
        resultRank.StartAnimation();
    }

    /// <summary>
    /// データコントローラのセット
    /// </summary>
    /// <param name="controller">リザルトのデータコントローラ</param>
    public void SetDataController(ResultDataController controller)
    {
        dataController = controller;
    }

    /// <summary>
    /// 画面タップ
    /// </summary>
    public void OnTap()
    {
        //開始フラグが立っていないならボタンおせない
        if (!isStart)
        {
            return;
        }

        // The first tap during the animation ends it at once; only a tap after it has finished
        // removes the tap area.
        if (resultRank.IsAnimation)
        {
            // ランクアップ演出中なのでアニメーションキャンセル
            resultRank.TapEndAnimation();
        }
        else
        {
            // ホーム遷移演出終了待ち完了

            // ホーム遷移演出終了待ち完了待機領域を削除
            Destroy(tapArea);
        }
    }

    public void Close()
    {
        gameObject.GetComponent<LANLEDOR.TransitionSystem.Window>().asyncCloseWindow();
    }
}
