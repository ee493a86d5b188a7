using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ストーンの情報ダイアログ
/// </summary>
public class StoneInfoDialog : TitleDialog
{
    /// <summary>
    /// 輝石アイコン
    /// </summary>
    [SerializeField]
    private ItemImageIcon paymentStoneIcon = null;
    /// <summary>
    /// 無料輝石アイコン
    /// </summary>
    [SerializeField]
    private ItemImageIcon freeStoneIcon = null;
    /// <summary>
    /// 輝石数
    /// </summary>
    [SerializeField]
    private Text paymentStoneNumText = null;
    /// <summary>
    /// 無料輝石数
    /// </summary>
    [SerializeField]
    private Text freeStoneNumText = null;

    /// <summary>
    /// スタート
    /// </summary>
    private void Start()
    {
        // The stone icons are fixed, so they are set once on Start.
        paymentStoneIcon.SetItem("gem_payment", "gem_payment");
        freeStoneIcon.SetItem("gem_free", "gem_free");
    }

    /// <summary>
    /// 情報をセットする
    /// </summary>
    /// <param name="paymentStoneNum"></param>
    /// <param name="freeStoneNum"></param>
    public void SetStoneInfo(int paymentStoneNum,int freeStoneNum)
    {
        // The counts are shown as given, with no formatting or clamping.
        paymentStoneNumText.text = paymentStoneNum.ToString();
        freeStoneNumText.text = freeStoneNum.ToString();

    }
}
