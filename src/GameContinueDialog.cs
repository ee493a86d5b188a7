/*
 * Shows the player's current stone count on a continue dialog. The icon and caption are chosen by
 * whether the free or the paid stone kind is meant. The count text is set the same way for both
 * kinds.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// バトルコンティニューダイアログ
/// </summary>
public class GameContinueDialog : TitleDialog
{
    /// <summary>
    /// 消費輝石タイプ
    /// </summary>
    public enum UseStoneType
    {
        /// <summary>無料</summary>
        Free,
        /// <summary>有料</summary>
        Payment,
    }

    /// <summary>
    /// 輝石アイコン
    /// </summary>
    [SerializeField]
    private ItemImageIcon paymentStoneIcon = null;
    /// <summary>
    /// 輝石数
    /// </summary>
    [SerializeField]
    private Text paymentStoneNumText = null;
    /// <summary>
    /// 輝石タイトル
    /// </summary>
    [SerializeField]
    private Text paymentStoneTitleText = null;

    /// <summary>
    /// 輝石情報を登録する
    /// </summary>
    /// <param name="useStoneType"></param>
    /// <param name="paymentStoneNum"></param>
    public void SetStoneInfo(UseStoneType useStoneType, int paymentStoneNum)
    {
        // An enum value outside Free and Payment matches no case. The icon and title then stay as
        // they were, but the count is still updated.
        switch (useStoneType)
        {
            // 無料輝石
            case UseStoneType.Free:
                paymentStoneIcon.SetItem("gem_free", "gem_free");
                // Both captions use the same format string, so the branches differ only in the
                // stone name inserted.
                paymentStoneTitleText.text = string.Format("現在の{0}", "夜光石");
                break;
            // 有償輝石
            case UseStoneType.Payment:
                paymentStoneIcon.SetItem("gem_payment", "gem_payment");
                paymentStoneTitleText.text = string.Format("現在の{0}", "輝石");
                break;
        }
        // The count is written without grouping, so 1200 shows as "1200".
        paymentStoneNumText.text = paymentStoneNum.ToString();
    }
}
