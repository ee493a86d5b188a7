using Revolve.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 輝石使用確認画面
/// </summary>
public class BuyPackDialog : LANLEDOR.TransitionSystem.Dialog
{

    /// <summary>
    /// タイトルテキスト
    /// </summary>
    [SerializeField]
    private Text titleText=null;

    /// <summary>
    /// 輝石アイコン
    /// </summary>
    [SerializeField]
    private ItemImageIcon useCategoryIcon=null;
    /// <summary>
    /// 輝石名テキスト
    /// </summary>
    [SerializeField]
    private Text useCategoryNmaeText=null;
    /// <summary>
    /// 輝石持ち数テキスト
    /// </summary>
    [SerializeField]
    private Text useCategoryNumText=null;
    
    /// <summary>
    /// 左パックタイトルオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject leftPackTitleObj=null;
    /// <summary>
    /// 左パックタイトルテキスト
    /// </summary>
    [SerializeField]
    private Text leftPackTitleText=null;
    /// <summary>
    /// 左パック名テキスト
    /// </summary>
    [SerializeField]
    private Text leftPackNameText=null;
    /// <summary>
    /// 左パック使用数
    /// </summary>
    [SerializeField]
    private Text leftPackUseNumText=null;

    /// <summary>
    /// 右パックタイトルオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject rightPackTitleObj=null;

    /// <summary>
    /// 右パックタイトルテキスト
    /// </summary>
    [SerializeField]
    private Text rightPackTitleText=null;
    /// <summary>
    /// 右パック名テキスト
    /// </summary>
    [SerializeField]
    private Text rightPackNameText=null;
    /// <summary>
    /// 右パック使用数テキスト
    /// </summary>
    [SerializeField]
    private Text rightPackUseNumText=null;
    /// <summary>
    /// 左ボタンテキスト
    /// </summary>
    [SerializeField]
    private Text leftButtonText;
    /// <summary>
    /// 右ボタンテキスト
    /// </summary>
    [SerializeField]
    private Text rightButtonText;

    /// <summary>
    /// 左ボタンを押下した時にやること
    /// </summary>
    private System.Action onLeftButtonAction;

    /// <summary>
    /// 右ボタンを押下した時にやること
    /// </summary>
    private System.Action onRightButtonAction;

    [SerializeField]
    private GameObject HalfBanner;

    /// <summary>
    /// 左ボタン押下
    /// </summary>
    public void OnLeftButton()
    {
        // SetButtonFunction must be called before the buttons can be pressed, because this invokes
        // the stored action directly.
        onLeftButtonAction();
    }

    /// <summary>
    /// 右ボタン押下
    /// </summary>
    public void OnRightButton()
    {
        // This also depends on SetButtonFunction having been called first.
        onRightButtonAction();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="title"></param>
    /// <param name="categoryName"></param>
    /// <param name="nowNum"></param>
    /// <param name="leftPackTitle"></param>
    /// <param name="leftPackUseCount"></param>
    /// <param name="rightPackTitle"></param>
    /// <param name="rightPackUseCount"></param>
    public void Initialize(string title, string categoryName,int nowNum,
        string leftPackTitle,int leftPackUseCount,string rightPackTitle,int rightPackUseCount,
        string leftButtonText,string rightButtonText,bool isHalf = false,int halfUseCount =0)
    {
        // Initialize hides both pack title bars. Call SetLeftPackTitle or SetRightPackTitle
        // afterwards to show them.
        titleText.text = title;

        // The category name is used both as the key for the reward category lookup and as both
        // arguments to the icon.
        var rewardCategory = RewardCategoryModel.GetRewardCategoryModel(categoryName);
        useCategoryIcon.SetItem(categoryName, categoryName);
        useCategoryNmaeText.text = "現在の"+rewardCategory.ModelData.DisplayName;
        useCategoryNumText.text = nowNum.ToString();

        leftPackNameText.text = leftPackTitle;
        // Use counts are shown with the "個" counter suffix. For example, 10 is shown as "10個".
        leftPackUseNumText.text = leftPackUseCount.ToString()+"個";
        rightPackNameText.text = rightPackTitle;
        rightPackUseNumText.text = rightPackUseCount.ToString() + "個";

        this.leftButtonText.text = leftButtonText;
        this.rightButtonText.text = rightButtonText;

        // Both title bars are reset on every Initialize call, so a title set earlier does not
        // carry over.
        leftPackTitleObj.SetActive(false);
        rightPackTitleObj.SetActive(false);
        // The banner is shown only when isHalf is true. halfUseCount is used only in that case.
        HalfBanner.SetActive(isHalf);
        if (isHalf)
        {
            // The banner text comes from the first Text component found under the banner object.
            HalfBanner.GetComponentInChildren<Text>().text = "<color=#FF6000>サービスパック</color>輝石<color=#FF6000>" + halfUseCount+"個</color>!!";

        }
    }

    /// <summary>
    /// ボタンファンクションをセット
    /// </summary>
    /// <param name="onLeftButton"></param>
    /// <param name="onRightButton"></param>
    public void SetButtonFunction(System.Action onLeftButton,System.Action onRightButton)
    {
        // Both actions are replaced together. Passing null leaves the matching button without an
        // action.
        onLeftButtonAction = onLeftButton;
        onRightButtonAction = onRightButton;
    }
    /// <summary>
    /// 左タイトルテキストを登録
    /// </summary>
    /// <param name="text"></param>
    public void SetLeftPackTitle(string text)
    {
        // Showing the title bar here undoes the hide performed in Initialize, so this must be
        // called after Initialize.
        leftPackTitleObj.SetActive(true);
        leftPackTitleText.text = text;
    }
    /// <summary>
    /// 右タイトルテキストを登録
    /// </summary>
    /// <param name="text"></param>
    public void SetRightPackTitle(string text)
    {
        // As on the left side, this must be called after Initialize or the title bar will be
        // hidden again.
        rightPackTitleObj.SetActive(true);
        rightPackTitleText.text = text;
    }

}
