/*
 * Shows the pack results: the back panel grows to a height chosen by pack type, then the card
 * icons are opened one at a time with rarity effects and banners. Cards new to the player pause on
 * the card detail view unless skipping is on. When every icon is done, the next button is enabled.
 * TapArea adds the drawn cards to the player's data and returns to the my page scene.
 */
using UnityEngine;
using System.Collections;

using LANLEDOR.TransitionSystem;
using UnityEngine.Events;
using UnityEngine.UI;
using Revolve.Models;

using Revolve.Network.WebAPI;
using Assets.Revolve.Scripts.Network.WebAPI.Models.ResponseParameters;
using System.Collections.Generic;
using System.Linq;
using DataContainer = Revolve.DataContainer;
using Revolve.Utility;
using Revolve.Utility.MonoBehaviour;
using Revolve;
using Revolve.DataContainer;
using Assets.Revolve.Scripts.Network.WebAPI;
using Assets;

public partial class PackResultDataController : MonoBehaviour
{
	[SerializeField]
	public GameObject ResultBackImage;

	[SerializeField]
	public GameObject IconParent;

	/// <summary>
	/// Start height and duration of the back panel growth in ResultWindowOpen.
	/// </summary>
	float startHeight = 100f;
	float MoveSeconds = 0.2f;

	[SerializeField]
	public GameObject ClonePrefab;

	[SerializeField]
	public GameObject VeryRareEffectPrefab;

	[SerializeField]
	public GameObject LegendEffectPrefab;

	[SerializeField]
	public GameObject RarityBannerPrefab;

	/// <summary>
	/// TapArea ignores taps until isRegistFinish is true; isOpenSkip and isDetailSkip are set only
	/// by TapSkip.
	/// </summary>
	List<EffectOpenIconController> IconControllers;
	bool isRegistFinish;
	bool isOpenFinish;
	bool isOpenSkip;
	bool isDetailSkip;

	GameObject effectParent;

	void Start()
	{

		SingletonMonoBehaviour<CRISoundPlayer>.Instance.BGMStop();
		SingletonMonoBehaviour<CRISoundPlayer>.Instance.PlayBgm(CRISoundPlayer.BgmTypeEnum.BGM_02,true);

		if (SingletonMonoBehaviour<PackResultDataContainer>.Instance.ResultType == PackResultDataContainer.PackType.ShareBox ||
		    SingletonMonoBehaviour<PackResultDataContainer>.Instance.ResultType == PackResultDataContainer.PackType.FreeBox)
		{
			// Box packs open the panel to 1090 and every other pack type to 250.
			StartCoroutine(ResultWindowOpen(1090));
		}
		else
		{
			StartCoroutine(ResultWindowOpen(250));
		}


		IconControllers = new List<EffectOpenIconController>();
		RegistIconController();

		SingletonMonoBehaviour<PackResultDataContainer>.Instance.UnKeepDestory();
	}

	/// <summary>
	/// Maps an icon's local position into the effect space; (220, 225) becomes (3.1, 2.95).
	/// </summary>
	public Vector3 IconPosToSparkPos(Vector3 pos)
	{
		float x = pos.x * 0.014090909f;
		float y = pos.y * 0.014222222f - 0.25f;

		return new Vector3(x, y, 0f);
	}

	IEnumerator OpenIconController()
	{
		//下準備
		effectParent = new GameObject("EffectParent");

		List<string> getList = new List<string>();


		//開封エフェクト
		foreach (var controller in IconControllers)
		{
			bool isWait;

			// Waits for the icon's own Animation so the icons open strictly one after another.
			while (controller.GetComponent<Animation>().isPlaying)
			{
				yield return null;
			}

			isWait = true;

			// A card counts as new only if it was not drawn earlier in this pack and the player
			// does not already own it, so a duplicate in one pack shows its detail once.
			bool isFirstGet = !getList.Contains(controller.GetCardMaster().ModelData.CardId) && !SingletonMonoBehaviour<OutGameDataContainer>.Instance.CheckCardPossession(controller.GetCardMaster().ModelData.CardId);

			// When the open animation finishes, rarity 3 gets the very rare effect with banner
			// trigger 2 and rarity 4 the legend effect with banner trigger 1, banners being
			// dropped once skipping is on; isWait is cleared in every case.
			StartCoroutine(controller.StartPackOpenAnimation(x =>
			{
				if (x.GetCardMaster().ModelData.RarityId == 3)
				{
					var effect = Instantiate(VeryRareEffectPrefab);
					effect.transform.SetParent(effectParent.transform);
					effect.transform.localPosition = IconPosToSparkPos(x.transform.localPosition);

					SingletonMonoBehaviour<CRISoundPlayer>.Instance.PlaySe(CRISoundPlayer.SeTypeEnum.SE_35);

					if (!isOpenSkip)
					{
						var banner = Instantiate(RarityBannerPrefab);
						banner.transform.SetParent(effectParent.transform);
						banner.transform.localPosition = Vector3.zero;
						banner.GetComponent<SPFX.SPFXInstance>().KickTrigger(2);
					}
				}
				else if (x.GetCardMaster().ModelData.RarityId == 4)
				{
					var effect = Instantiate(LegendEffectPrefab);
					effect.transform.SetParent(effectParent.transform);
					effect.transform.localPosition = IconPosToSparkPos(x.transform.localPosition);

					SingletonMonoBehaviour<CRISoundPlayer>.Instance.PlaySe(CRISoundPlayer.SeTypeEnum.SE_36);

					if (!isOpenSkip)
					{
						var banner = Instantiate(RarityBannerPrefab);
						banner.transform.SetParent(effectParent.transform);
						banner.transform.localPosition = Vector3.zero;
						banner.GetComponent<SPFX.SPFXInstance>().KickTrigger(1);
					}
				}

				isWait = false;
			}));
			getList.Add(controller.GetCardMaster().ModelData.CardId);

			if (isFirstGet && !isDetailSkip)
			{
				SingletonMonoBehaviour<CRISoundPlayer>.Instance.PlaySe(CRISoundPlayer.SeTypeEnum.SE_34);

				// isWait is declared inside the loop, so each callback clears only its own icon's
				// flag.
				while (isWait)
				{
					yield return null;
				}

				//カードの数値を確認
				if (!isDetailSkip)
				{
					if (controller.GetCardMaster().ModelData.RarityId < 3)
					{
						yield return new WaitForSeconds(1);
					}
					else
					{
						yield return new WaitForSeconds(2);
					}

					bool isDetailWait = true;
					// The effect parent is shifted aside while the detail view is open and put
					// back when it closes.
					effectParent.transform.localPosition = new Vector3(100f, 0f, 0f);

					CardDetailAction.OpenCardDetail(controller.GetCardMaster(), () =>
					{
						effectParent.transform.localPosition = Vector3.zero;
						isDetailWait = false;
					}, false);
					while (isDetailWait)
					{
						yield return null;
					}
				}
			}
			else
			{
				if (isOpenSkip)
				{
					// When skipping, non-new cards move straight on; the next icon still waits for
					// the previous animation at the top of the loop.
					continue;
				}

				// Rare cards hold for their animation plus one second, others for 0.2 seconds.
				if (controller.GetCardMaster().ModelData.RarityId >= 3)
				{
					while (controller.GetComponent<Animation>().isPlaying)
					{
						yield return null;
					}

					yield return new WaitForSeconds(1f);
				}
				else
				{
					yield return new WaitForSeconds(0.2f);
				}
			}
		}

		// Enables the next button, plays this object's Animation and marks the opening as
		// finished.
		transform.FindChild("NextButton").GetComponent<Button>().interactable = true;

		Animation anime = gameObject.GetComponent<Animation>();
		anime.Play();
		isOpenFinish = true;
	}

	/// <summary>
	/// Also stops banners and detail views for the remaining icons, since both flags are read
	/// inside the loop.
	/// </summary>
	public void TapSkip()
	{
		isOpenSkip = true;
		isDetailSkip = true;
		SingletonMonoBehaviour<CRISoundPlayer>.Instance.PlaySe(CRISoundPlayer.SeTypeEnum.SE_34);
	}

	public void TapArea()
	{
		if (!isRegistFinish)
		{
			return;
		}

		// Nothing happens while a dialog is open, so the cards are added and the scene changes
		// only from the bare result screen.
		if (LANLEDOR.TransitionSystem.TransitionSystem.GetDialogObject() == null)
		{
			// Each drawn card is added once with a count of 1, duplicates included.
			SingletonMonoBehaviour<PackResultDataContainer>.Instance.GetCards.ForEach(
				x =>
					{
					SingletonMonoBehaviour<OutGameDataContainer>.Instance.AddCard(x,1);
					});

			SingletonMonoBehaviour<OutGameDataContainer>.Instance.SetOpenWindowName("PackWindow");

			FadeSceneTransition.Instance.FadeChangeScene(SceneNameEnum.Mypage);
		}
	}

	/// <summary>
	/// Interpolates height linearly over MoveSeconds; at 0.1 seconds toward 250 the height is 100 +
	/// 150 × 0.5 = 175. The last line sets the exact target, as the loop stops before t reaches 1.
	/// </summary>
	IEnumerator ResultWindowOpen(float targetHeight)
	{
		float time = 0;

		var rect = ResultBackImage.GetComponent<RectTransform>();

		while (time < MoveSeconds)
		{
			float t = time / MoveSeconds;

			rect.sizeDelta = new Vector2(640f, startHeight + (targetHeight - startHeight) * t);

			time += Time.deltaTime;

			yield return null;
		}

		rect.sizeDelta = new Vector2(640f, targetHeight);
	}
}
