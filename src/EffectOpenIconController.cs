/*
 * Drives one reward or pack-card icon that starts face down. The Set methods fill in the content
 * and show the cover, and the open methods call Skip to swap the cover for the content, play the
 * opening animation and wait for it to end. Reward icons use the Animator states "first" and
 * "open", while pack cards use the Animation component.
 */
using System;
using System.Collections;
using Revolve.Models;
using Revolve.Utility.Resource;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 報酬アイコン。伏せた面で出て、開くと中身(アイコンと個数)を見せる
/// </summary>
public class EffectOpenIconController : MonoBehaviour
{
	[SerializeField]
	private GameObject cover;

	[SerializeField]
	private GameObject content;

	[SerializeField]
	private Image icon;

	[SerializeField]
	private Text numText;

	[SerializeField]
	private GameObject rareFrame;

	[SerializeField]
	private Text nameText;

	private bool isOpen;

	private CardModel cardModel;

	/// <summary>
	/// 報酬を伏せた状態で持たせる
	/// </summary>
	public void SetRewardModel(RewardModel reward, bool isRare)
	{
		rareFrame.SetActive(isRare);
		numText.text = "×" + reward.ModelData.Num;
		// The icon sprite is assigned only when the loading coroutine calls back.
		StartCoroutine(AssetBundleHelper.LoadFlexible(reward.ModelData.Id, sprite => icon.sprite = sprite));
		isOpen = false;
		cover.SetActive(true);
		content.SetActive(false);
	}

	/// <summary>
	/// 伏せた面が出てくる演出
	/// </summary>
	public void StartResultFirstAnimation()
	{
		GetComponent<Animator>().Play("first");
	}

	/// <summary>
	/// 開く演出。開いた時にonOpen、演出が終わるとonEndを呼ぶ。開いているアイコンと隠したアイコンでは何もしない
	/// </summary>
	public IEnumerator StartResultOpenAnimation(Action onOpen, Action onEnd)
	{
		// Neither callback is called in this case.
		if (isOpen || !gameObject.activeSelf)
		{
			yield break;
		}
		Skip();
		Animator animator = GetComponent<Animator>();
		animator.Play("open");
		onOpen();
		// Waits until the current state on layer 0 has played through once.
		while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
		{
			yield return null;
		}
		onEnd();
	}

	/// <summary>
	/// 演出を飛ばしてすぐに開く
	/// </summary>
	public void Skip()
	{
		isOpen = true;
		cover.SetActive(false);
		content.SetActive(true);
	}
	/// <summary>
	/// パックのカードを伏せた状態で持たせ、伏せた面が出てくる演出を始める
	/// </summary>
	public void SetCardModel(CardModel card)
	{
		cardModel = card;
		// Rarity 3 and above gets the rare frame.
		rareFrame.SetActive(card.ModelData.RarityId >= 3);
		nameText.text = card.ModelData.Name;
		StartCoroutine(AssetBundleHelper.Card.LoadThumbSmall(card, sprite => icon.sprite = sprite));
		isOpen = false;
		cover.SetActive(true);
		content.SetActive(false);
		GetComponent<Animation>().Play();
	}

	public CardModel GetCardMaster()
	{
		return cardModel;
	}

	/// <summary>
	/// パックのカードを開く演出。開いた時に onOpen を呼び、演出が終わるまで待つ
	/// </summary>
	public IEnumerator StartPackOpenAnimation(Action<EffectOpenIconController> onOpen)
	{
		Animation animation = GetComponent<Animation>();
		animation.Play();
		Skip();
		// onOpen runs right after the swap, before the animation has finished.
		onOpen(this);
		while (animation.isPlaying)
		{
			yield return null;
		}
	}
}
