/*
 * Displays a notice: its title, category icon and name, update date, body text and an optional
 * banner. Through SetPackInformatio it can instead show a pack's name and description with the
 * header hidden. The layout size is adjusted once, on the first Update, which comes after any
 * setter called before the first frame.
 */
using Revolve.Config;
using Revolve.Models;
using Revolve.Utility;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// お知らせダイアログ
/// </summary>
public class InformationDialog : LANLEDOR.TransitionSystem.Dialog
{
    /// <summary>
    /// サイズ調整補助
    /// </summary>
    [SerializeField]
    private DialogSizeHelper sizeHelper;

    /// <summary>
    /// タイトルテキスト
    /// </summary>
    [SerializeField]
    private Text titleText;

    /// <summary>
    /// 本文テキスト
    /// </summary>
    [SerializeField]
    private Text descriptionText;

    /// <summary>
    /// カテゴリアイコン
    /// </summary>
    [SerializeField]
    private Image categoryImage;

    /// <summary>
    /// カテゴリテキスト
    /// </summary>
    [SerializeField]
    private Text categoryText;

    /// <summary>
    /// 更新日時テキスト
    /// </summary>
    [SerializeField]
    private Text updatedDateText;

    /// <summary>
    /// バナーのプレハブ取得
    /// </summary>
    [SerializeField]
    private GameObject bannerAreaPrefab;

    /// <summary>
    /// コンテンツのレクトトランスフォーム
    /// </summary>
    [SerializeField]
    private RectTransform contentsRtf;

    /// <summary>
    /// 新アイコン
    /// </summary>
    [SerializeField]
    private GameObject newIcon;

    /// <summary>
    /// スクロールエリア
    /// </summary>
    [SerializeField]
    private ScrollRect scrollArea;

    /// <summary>
    /// Indexed by category minus one, so category 1 uses element 0.
    /// </summary>
    [SerializeField]
    private Sprite[] categorySpriteList;

    /// <summary>
    /// 運営お知らせモデル
    /// </summary>
    private MasterInformationModel infoModel;

    /// <summary>
    /// Hidden when pack information is shown instead of a notice.
    /// </summary>
    [SerializeField]
    private GameObject headerObject;

    /// <summary>
    /// お知らせモデルをセットする
    /// </summary>
    /// <param name="infoModel"></param>
    public void SetInformationModel(MasterInformationModel infoModel, bool isNew = false)
    {
        this.infoModel = infoModel;
        titleText.text = infoModel.ModelData.Title;
        // Category is treated as 1-based. Category 0, or a value above the array length, indexes
        // outside the array and throws.
        categoryImage.sprite = categorySpriteList[infoModel.ModelData.Category - 1];
        categoryText.text = Config.GetInfoCategoryName(infoModel.ModelData.Category);
        updatedDateText.text = TimeConverter.GetDateToStringDefault(infoModel.UpdatedAtDateTime);

        // バナーがある時
        if (!string.IsNullOrEmpty(infoModel.ModelData.ImagePath))
        {
            // 画像生成
            var banner = Instantiate(bannerAreaPrefab);
            // 登録
            banner.GetComponent<InfoBanner>().SetBanner(infoModel.ModelData.ImagePath);
            // The banner is parented to contentsRtf, then its local position and scale are reset.
            // This places it inside the scrolling contents whatever transform the prefab had.
            banner.transform.SetParent(contentsRtf);
            banner.transform.localPosition = Vector3.zero;
            banner.transform.localScale = Vector3.one;
            // 先頭に
            banner.transform.SetSiblingIndex(0);

        }
        descriptionText.text = infoModel.ModelData.Description;
        // The new icon is only ever hidden here. When isNew is true it keeps whatever active state
        // it already had.
        if (!isNew)
        {
            newIcon.SetActive(false);
        }
    }

    /// <summary>
    /// isInit makes the size adjustment happen once. It is never reset, so later content changes do
    /// not trigger another adjustment.
    /// </summary>
    private bool isInit;
    public void Update()
    {
        if (isInit)
        {
            return;
        }
        sizeHelper.SetSize();
        isInit = true;
    }

    /// <summary>
    /// 情報の登録
    /// </summary>
    /// <param name="pack"></param>
    public void SetPackInformatio(MasterPackModel pack)
    {
        titleText.text = pack.ModelData.Name;
        // Only title and description are set for a pack. The category image, category text and
        // date are left as they were.
        headerObject.SetActive(false);
        descriptionText.text = pack.ModelData.Description;
        newIcon.SetActive(false);
    }
}
