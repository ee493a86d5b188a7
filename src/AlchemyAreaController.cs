/*
 * Fills one alchemy recipe row. It shows the evolved card's name and the gold cost, then gives
 * each of up to four material slots an icon and a "usable/required" count. Usable means owned
 * minus the amount usedDeckCard lists for that id. The owned amount comes from
 * OutGameDataContainer, from its card map or its item map depending on the material id.
 */
using System.Collections.Generic;
using Revolve.DataContainer;
using Revolve.Models;
using Revolve.Utility.MonoBehaviour;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 進化のレシピ: 進化先のカード、必要なゴールド、素材ごとの「使える数/必要数」(デッキで使っている分は使えない)
/// </summary>
public class AlchemyAreaController : MonoBehaviour
{
	[SerializeField]
	private Text evolveCardNameText;

	[SerializeField]
	private Text goldText;

	/// <summary>
	/// 素材1～4のアイコン
	/// </summary>
	[SerializeField]
	private MaterialCardIconBase[] materialIcons;

	/// <summary>
	/// 素材1～4の数
	/// </summary>
	[SerializeField]
	private Text[] materialCountTexts;

	public void SetAlchemyData(MasterCardAlchemyModel alchemy, Dictionary<string, int> usedDeckCard)
	{
		var data = alchemy.ModelData;
		var outGameData = SingletonMonoBehaviour<OutGameDataContainer>.Instance;
		evolveCardNameText.text = CardModel.GetCardModel(data.EvolveCardId).ModelData.Name;
		goldText.text = data.Gold.ToString();

		// These two arrays are read by slot index, so ids[i] and amounts[i] belong with
		// materialIcons[i] and materialCountTexts[i].
		string[] ids = { data.MaterialId1, data.MaterialId2, data.MaterialId3, data.MaterialId4 };
		int[] amounts = { data.MaterialAmount1, data.MaterialAmount2, data.MaterialAmount3, data.MaterialAmount4 };
		for (int i = 0; i < materialIcons.Length; i++)
		{
			// 空の素材IDは使わない枠
			bool isUse = !string.IsNullOrEmpty(ids[i]);
			materialIcons[i].gameObject.SetActive(isUse);
			materialCountTexts[i].gameObject.SetActive(isUse);
			if (!isUse)
			{
				continue;
			}

			int have = 0;
			// An id that contains "card" is looked up as a card, and any other id as an item. An
			// id with no entry leaves have at 0.
			if (ids[i].Contains("card"))
			{
				materialIcons[i].SetCard(CardModel.GetCardModel(ids[i]));
				UserCardModel userCard;
				if (outGameData.UserCardMap.TryGetValue(ids[i], out userCard))
				{
					have = userCard.ModelData.Num;
				}
			}
			else
			{
				materialIcons[i].SetItem(ids[i]);
				outGameData.UserItems.TryGetValue(ids[i], out have);
			}
			int used;
			usedDeckCard.TryGetValue(ids[i], out used);
			// A missing deck entry makes used 0. Example: own 5, 2 in decks, recipe needs 3, so
			// the text is "3/3". With own 1 and 2 in decks it is shown as "-1/3".
			materialCountTexts[i].text = (have - used) + "/" + amounts[i];
		}
	}
}
