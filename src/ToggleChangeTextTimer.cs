using Revolve.Utility;
using Revolve.Utility.MonoBehaviour;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// トグルの中のテキストの切り替え
/// </summary>
public class ToggleChangeTextTimer : SingletonMonoBehaviour<ToggleChangeTextTimer>
{
    /// <summary>
    /// 入れ替わるまでの時間
    /// </summary>
    [SerializeField]
    private float animationTime;
    /// <summary>
    /// 変えるまでのアニメーション
    /// </summary>
    [SerializeField]
    private AnimationCurve animationCurve;
    /// <summary>
    /// ワークタイム
    /// </summary>
    private float workTime = 0f;

    /// <summary>
    /// タイムを初期化
    /// </summary>
    private void OnEnable()
    {
        // Re-enabling the timer restarts the cycle from the start of the curve.
        workTime = 0f;
    }

    /// <summary>
    /// サイクル継続
    /// </summary>
    private void Update()
    {
        workTime += Time.deltaTime;
        // The time wraps to zero after exceeding animationTime, so the cycle repeats indefinitely.
        if (animationTime < workTime)
        {
            workTime = 0f;
        }
    }

    /// <summary>
    /// 現在のアニメーション値を返却する
    /// </summary>
    /// <returns></returns>
    public float GetNowTimeValue()
    {
        // Normalised progress through the cycle, roughly 0 to 1. For example, with animationTime 4
        // and workTime 1, this gives 0.25 before the curve is applied.
        var timer = workTime / animationTime;

        // The curve shapes the progress into the value that readers use as an alpha.
        timer = animationCurve.Evaluate(timer);
        return timer;
    }

}
