/*
 * Deck list card icon that shows or hides its leader mark object.
 */
using UnityEngine;

/// <summary>
/// デッキ一覧のカード。エースカードには印を出す
/// </summary>
public class DeckListCard : CardIconSimple
{
	[SerializeField]
	private GameObject leaderMark;

	public void SetLeader(bool isLeader)
	{
		leaderMark.SetActive(isLeader);
	}
}
