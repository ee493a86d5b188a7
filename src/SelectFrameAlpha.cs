/*
 * Loops a fade-and-scale effect on a frame. Over each animationTime cycle the image alpha falls
 * from 1 toward 0 while the scale moves from one toward endScale. The cycle then restarts from
 * zero.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 選択枠の背景
/// </summary>
public class SelectFrameAlpha : MonoBehaviour
{
    /// <summary>
    /// 枠画像
    /// </summary>
    [SerializeField]
    private Image frameImage;
    /// <summary>
    /// Cycle length in seconds. The alpha is divided by it, so it must not be zero.
    /// </summary>
    [SerializeField]
    private float animationTime;
    /// <summary>
    /// 終了時サイズ
    /// </summary>
    [SerializeField]
    private Vector2 endScale;
    /// <summary>
    /// ワークタイム
    /// </summary>
    private float countTime = 0f;

    private void OnEnable()
    {
        countTime = 0f;
    }

    private void Update()
    {
        countTime += Time.deltaTime;
        if (animationTime <= countTime)
        {
            countTime = 0f;
        }

        // With animationTime 1 and countTime 0.25, alpha is 0.75, so the scale lies 75% of the way
        // from endScale to one.
        float alpha = (animationTime - countTime) / animationTime;

        var c = frameImage.color;
        frameImage.color = new Color(c.r, c.g, c.b, alpha);

        // Assigning a Vector2 to localScale sets the z scale to 0.
        transform.localScale = Vector2.Lerp(endScale, Vector2.one, alpha);
    }

}
