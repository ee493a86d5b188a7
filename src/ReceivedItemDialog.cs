/*
 * Shows a received reward's icon and quantity, taken from a present, a mission reward or a
 * rank-match reward. All three setters follow the same rule. A positive amount shows the item
 * group with the icon for the id and the amount as text. A zero or negative amount hides the
 * group.
 */
using Revolve.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アイテム取得ダイアログ
/// </summary>
public class ReceivedItemDialog : LANLEDOR.TransitionSystem.Dialog
{

    /// <summary>
    /// アイテムグループ
    /// </summary>
    [SerializeField]
    private RectTransform itemGroup;
    /// <summary>
    /// アイテムアイコン
    /// </summary>
    [SerializeField]
    private ItemImageIcon itemIcon;
    /// <summary>
    /// アイテム数
    /// </summary>
    [SerializeField]
    private Text itemNumText;

    /// <summary>
    /// プレゼントモデルからデータをセット
    /// </summary>
    /// <param name="present"></param>
    public void SetPresentData(UserPresentModel present)
    {
        // 数量が有り指定時に表示
        if (present.ModelData.Num > 0)
        {
            itemGroup.gameObject.SetActive(true);
            // The second SetItem argument is empty for all three sources.
            itemIcon.SetItem(present.ModelData.ItemId, string.Empty);
            // Formatting with "{0}" gives the plain number, so 3 becomes "3".
            itemNumText.text = string.Format("{0}", present.ModelData.Num);
        }
        else
        {
            itemGroup.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// ミッションモデルからデータをセット
    /// </summary>
    /// <param name="mission"></param>
    public void SetMissionRewrdData(MasterMissionModel mission)
    {
        // 数量が有り指定時に表示
        if (mission.ModelData.RewardAmount > 0)
        {
            // Same display rule, using the mission's reward id and reward amount.
            itemGroup.gameObject.SetActive(true);
            itemIcon.SetItem(mission.ModelData.RewardId, string.Empty);
            itemNumText.text = string.Format("{0}", mission.ModelData.RewardAmount);
        }
        else
        {
            itemGroup.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// ランクマッチ報酬モデルからデータをセット
    /// </summary>
    /// <param name="rp"></param>
    public void SetRankMatchRewrdData(MasterBattlePointRewardModel rp)
    {
        // 数量が有り指定時に表示
        if (rp.ModelData.ItemAmount > 0)
        {
            // Same display rule, using the battle-point reward's item id and item amount.
            itemGroup.gameObject.SetActive(true);
            itemIcon.SetItem(rp.ModelData.ItemId, string.Empty);
            itemNumText.text = string.Format("{0}", rp.ModelData.ItemAmount);
        }
        else
        {
            itemGroup.gameObject.SetActive(false);
        }
    }

}
