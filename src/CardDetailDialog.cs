using Revolve.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// カード詳細画面
/// </summary>
public class CardDetailDialog : LANLEDOR.TransitionSystem.Dialog
{

    /// <summary>
    /// カードモデル
    /// </summary>
    private CardModel cardModel;

    /// <summary>
    /// カード名テキスト
    /// </summary>
    [SerializeField]
    private Text cardNameText=null;

    /// <summary>
    /// カードモデルを登録する
    /// </summary>
    /// <param name="card"></param>
    public void SetCardModel(CardModel card)
    {
        // The model is stored alongside the displayed name, and only the name is rendered here.
        cardModel = card;
        cardNameText.text = card.ModelData.Name;
    }

}
