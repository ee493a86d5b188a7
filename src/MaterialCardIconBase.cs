using UnityEngine;
using Revolve.Models;
using UnityEngine.UI;
using Revolve.Utility.Resource;
using Revolve.Utility.Manager;


/// <summary>
/// カード素材クラス
/// </summary>
public class MaterialCardIconBase : CardIconBase
{

    [SerializeField]
    private ItemImageIcon itemImageIcon = null;

    /// <summary>
    /// カードセット
    /// </summary>
    /// <param name="card"></param>
    public override void SetCard(CardModel card)
    {
        // The item icon is hidden here, so an icon first set with SetItem and then with SetCard
        // shows the card art.
        itemImageIcon.gameObject.SetActive(false);
        cardImage.gameObject.SetActive(true);
        // The thumbnail loads asynchronously, and the sprite is only replaced when the callback
        // runs.
        StartCoroutine(Revolve.Utility.Resource.AssetBundleHelper.Card.LoadThumbSmall(card, s =>
        {
            cardImage.sprite = s;
        }));
    }
    /// <summary>
    /// アイテムセット
    /// </summary>
    /// <param name="itemId"></param>
    public void SetItem(string itemId)
    {
        // Hiding the card image and showing the item icon leaves only the item icon visible. An
        // empty string is passed as the second SetItem argument.
        cardImage.gameObject.SetActive(false);
        itemImageIcon.gameObject.SetActive(true);
        itemImageIcon.SetItem(itemId, string.Empty);
    }

}
