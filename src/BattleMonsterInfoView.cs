/*
 * Fills the monster panel from a card's model data, which it looks up through GameEngine. It sets
 * the thumbnail, cost icon, name, element icon and label, race label and power.
 */
using Assets.Revolve.Scripts.Battle.View;
using Core;
using Core.Data;
using Core.Utility;
using Revolve.ModelData;
using Revolve.Utility.MonoBehaviour;
using UnityEngine;
using UnityEngine.UI;

public class BattleMonsterInfoView : MonoBehaviour
{
    //モンスターイメージ
    [SerializeField]
    private Image iconImage;
    //ｺｽﾄ数
    [SerializeField]
    private Image levelImage;
    //名前
    [SerializeField]
    private Text nameText;
    //属性
    [SerializeField]
    private Image elementImage;
    //属性
    [SerializeField]
    private Text elementText;
    //種族
    [SerializeField]
    private Text raceText;
    //ﾊﾟﾜｰ
    [SerializeField]
    private Text poewrText;

    /// <summary>
    /// カード情報
    /// </summary>
    public void Setup(Core.Data.Object card)
    {
        //カードモデルデータ獲得
        var data = SingletonMonoBehaviour<GameEngine>.Instance.GetCardmodel(card).ModelData;

        //アイコン
        string iconUrl = string.Format("ThumbSmall/{0}", data.CardImageId);
        // The thumbnail comes from ImagePool by the path "ThumbSmall/" plus the card image id, the
        // same path scheme DebugCardContent uses.
        iconImage.sprite = SingletonMonoBehaviour<ImagePool>.Instance.GetSprite(iconUrl);

        //ｺｽﾄ数表示
        levelImage.sprite = UIController.Instance.CostIcons[data.Level];

        //名前
        nameText.text = data.Name;

        //属性
        elementImage.sprite = UIController.Instance.TypeIcons[data.Element - 1];
        // The icon above is indexed by Element minus one, while this label table takes Element
        // itself. So Element 1 picks TypeIcons[0] but Element[1], and Element must be at least 1.
        elementText.text = Singleton<Enumerate>.Instance.Element[data.Element];

        //種族
        raceText.text = Singleton<Enumerate>.Instance.Race[data.Race];

        //パワー
        poewrText.text = data.Power.ToString();
    }
}
