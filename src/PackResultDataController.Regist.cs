/*
 * Lays out one face-down icon per drawn card, five to a row, under IconParent. Each icon gets its
 * card model. Once every icon is registered, the reveal coroutine starts.
 */
using Revolve.DataContainer;
using Revolve.Models;
using Revolve.Utility.MonoBehaviour;
using UnityEngine;

public partial class PackResultDataController
{
	/// <summary>
	/// 一列に並べるアイコンの数と間隔
	/// </summary>
	const int IconColumns = 5;
	const float IconWidth = 110f;
	const float IconHeight = 150f;

	/// <summary>
	/// 引いたカードを伏せたアイコンとして並べ(5枚で一列)、登録が済んだら順に開いていく
	/// </summary>
	void RegistIconController()
	{
		var cards = SingletonMonoBehaviour<PackResultDataContainer>.Instance.GetCards;
		for (int i = 0; i < cards.Count; i++)
		{
			var icon = Instantiate(ClonePrefab, IconParent.transform, false);
			// Rows are centred on x = 0 and step down by IconHeight. For example, i = 7 gives
			// column 2, so x = (2 - 2) * 110 = 0, and row 1, so y = -150. i = 0 gives x = -220.
			icon.transform.localPosition = new Vector3((i % IconColumns - (IconColumns - 1) / 2f) * IconWidth, -(i / IconColumns) * IconHeight, 0f);
			var controller = icon.GetComponent<EffectOpenIconController>();
			controller.SetCardModel(CardModel.GetCardModel(cards[i]));
			IconControllers.Add(controller);
		}
		isRegistFinish = true;
		StartCoroutine(OpenIconController());
	}
}
