/*
 * A card icon that keeps the user card model it was given. It shows that card's master data
 * through the base SetCard, passing type through unchanged.
 */
using Assets;
using Revolve.Models;
using Revolve.UIController;
using Revolve.Utility.MonoBehaviour;
using Revolve.Utility.Resource;
using Revolve.Utility.TransitionSystem;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ユーザーカードアイコン
/// </summary>
public class UserCardIconSimple : CardIconSimple
{
    /// <summary>
    /// ユーザーカードモデル
    /// </summary>
    protected UserCardModel userCard;
    /// <summary>
    /// Returns the last model passed to SetUserCardModel, or null before any call.
    /// </summary>
    public UserCardModel UserCard { get { return userCard; } }

    /// <summary>
    /// ユーザーカードモデル登録
    /// </summary>
    /// <param name="userCard"></param>
    public virtual void SetUserCardModel(UserCardModel userCard, int type = 0)
    {
        this.userCard = userCard;
        SetCard(userCard.GetMaster(), type);
    }
}
