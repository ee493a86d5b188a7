/*
 * A card-list icon showing a user card's thumbnail, cost sprite and owned count. SetUserCard
 * stores the count and writes it as a colored cross followed by the number. It then passes the
 * master card to SetCard, which starts an asynchronous thumbnail load and picks the cost sprite by
 * card level. ReSet restores the placeholder sprite, costSprite[1] and an empty count.
 */
using Assets;
using Revolve.DataContainer;
using Revolve.Db;
using Revolve.Models;
using Revolve.UIController;
using Revolve.Utility.Manager;
using Revolve.Utility.MonoBehaviour;
using Revolve.Utility.Resource;
using Revolve.Utility.TransitionSystem;
using Revolve.Utility.Touch;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// カードリストのアイコン
/// </summary>
public class UserCardIconBase : CardIconBase
{
    /// <summary>
    /// カード所持数
    /// </summary>
    [SerializeField]
    private Text countText = null;

    /// <summary>
    /// カード所持数
    /// </summary>
    private int count;

    /// <summary>
    /// カードセット
    /// </summary>
    /// <param name="userCard"></param>
    public void SetUserCard(UserCardModel userCard)
    {
        count = userCard.ModelData.Num;
        var card = userCard.GetMaster();
        // Num 3 shows as "×3", with the cross in aqua rich-text color.
        countText.text = "<color=aqua>×</color>" + count;
        SetCard(card);
    }

    /// <summary>
    /// 表示のリセット
    /// </summary>
    public override void ReSet()
    {
        cardImage.sprite = DummySprite;
        costImage.sprite = costSprite[1];
        countText.text = string.Empty;
    }

    /// <summary>
    /// マスターからセットする
    /// </summary>
    /// <param name="card"></param>
    public override void SetCard(CardModel card)
    {
        // The sprite is assigned only when the coroutine's callback fires, so the previous sprite
        // stays visible until then.
        StartCoroutine(Revolve.Utility.Resource.AssetBundleHelper.Card.LoadThumbSmall(card, s =>
        {
            cardImage.sprite = s;
        }));
        // Level indexes costSprite directly, so every level used needs an entry at that index.
        costImage.sprite = costSprite[card.ModelData.Level];
    }
}
