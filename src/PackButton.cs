/*
 * One entry in the pack list. SetPackInfo shows the name and description and loads the image in a
 * coroutine, setting IsLoadComplete when the load ends. The free and share buttons open
 * BuyPackDialog priced in free or paid gems, and each dialog button calls Buy with a pack type.
 * Buy posts pack/buy while the UI is blocked, updates the gem balances, stores the drawn cards in
 * PackResultDataContainer and passes "PackEffectWindow" to the function set by SetNextScneneFunc,
 * which must therefore be set before a purchase succeeds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LANLEDOR.TransitionSystem;
using Revolve.ApiModels;
using Revolve.ApiResponseData;
using Revolve.DataContainer;
using Revolve.Models;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// パック一覧の一つ: パックの画像・名前・説明と、無償ジェム・有償ジェムで引くボタン。
/// 引くと輝石使用確認を出し、サーバーが引いたカードを PackResultDataContainer に入れて開封演出へ進む
/// </summary>
public class PackButton : MonoBehaviour
{
	[SerializeField]
	private Image packImage;
	[SerializeField]
	private Text nameText;
	[SerializeField]
	private Text descriptionText;

	private MasterPackModel pack;
	private Action<string> nextSceneFunc;

	/// <summary>
	/// パックの画像を読み終えたか
	/// </summary>
	public bool IsLoadComplete { get; private set; }

	public void SetPackInfo(MasterPackModel data)
	{
		pack = data;
		nameText.text = data.ModelData.Name;
		descriptionText.text = data.ModelData.Description;
		StartCoroutine(LoadImage(data.ModelData.image));
	}

	IEnumerator LoadImage(string image)
	{
		var request = Resources.LoadAsync<Sprite>("Pack/" + image);
		yield return request;
		// IsLoadComplete is set once the request finishes, whether or not a sprite was found.
		packImage.sprite = (Sprite)request.asset;
		IsLoadComplete = true;
	}

	/// <summary>
	/// 購入後に開く画面 (開封演出のウィンドウ名を渡す)
	/// </summary>
	public void SetNextScneneFunc(Action<string> func)
	{
		nextSceneFunc = func;
	}

	public void OnFreeButton()
	{
		OpenBuyDialog(true);
	}

	public void OnShareButton()
	{
		OpenBuyDialog(false);
	}

	/// <summary>
	/// 左は1パック(有償で割引のパックならサービスパック)、右はBOX
	/// </summary>
	void OpenBuyDialog(bool isFree)
	{
		var user = OutGameDataContainer.Instance.UserModel.ModelData;
		var data = pack.ModelData;
		// The discount applies only to paid gems with a DiscountFlag of 1. The left button then
		// costs HalfPrice and carries the service-pack title.
		bool isHalf = !isFree && data.DiscountFlag == 1;
		var dialog = TransitionSystem.openDialog<BuyPackDialog>("Dialog/BuyPackDialog");
		// The left side is one pack, and the right side is a BOX of Amount packs at BoxPrice.
		dialog.Initialize(data.Name, isFree ? "gem_free" : "gem_payment", isFree ? user.StoneFree : user.StonePayment,
			"1パック", isHalf ? data.HalfPrice : data.Price, "BOX(" + data.Amount + "パック)", data.BoxPrice, "1パック購入", "BOX購入", isHalf, data.HalfPrice);
		if (isHalf)
		{
			dialog.SetLeftPackTitle("サービスパック");
		}
		dialog.SetButtonFunction(
			() => Buy(isFree ? PackResultDataContainer.PackType.FreePack : isHalf ? PackResultDataContainer.PackType.ShareHalf : PackResultDataContainer.PackType.SharePack),
			() => Buy(isFree ? PackResultDataContainer.PackType.FreeBox : PackResultDataContainer.PackType.ShareBox));
	}

	void Buy(PackResultDataContainer.PackType type)
	{
		TransitionSystem.closeDialog();
		var data = OutGameDataContainer.Instance;
		// The type is sent as its enum name.
		var param = new Dictionary<string, string> { { "pack_id", pack.ModelData.PackId }, { "type", type.ToString() } };
		bool finished = false;
		PackBuyResponse response = null;
		JsonApiModel.Instance.GetRequest<PackBuyResponse>("pack/buy", param, data.SessionModel.GetHeaderData())
			.Subscribe(res => { response = res; finished = true; }, e => finished = true);
		// The callback is polled until it returns true, and it returns false while the request is
		// still pending.
		FrontWindowEffecter.BlockingUi(this, () =>
		{
			if (!finished)
			{
				return false;
			}
			// An unsuccessful response shows the not-enough-gems dialog. On an error the response
			// stays null, nothing is shown and the block simply ends.
			if (response != null && !response.Success)
			{
				TransitionSystem.openDialog("Dialog/SingleButtonDialog", "ジェムが足りません。");
			}
			else if (response != null)
			{
				// The balances come from the server, and ChangeUserModel follows so the rest of
				// the UI sees them.
				data.UserModel.ModelData.StoneFree = response.StoneFree;
				data.UserModel.ModelData.StonePayment = response.StonePayment;
				data.ChangeUserModel();
				SetResult(type, response.Cards);
				nextSceneFunc("PackEffectWindow");
			}
			return true;
		});
	}

	/// <summary>
	/// 引いたカードを開封演出と結果画面に渡す。一番高いレアリティで演出が変わる
	/// </summary>
	static void SetResult(PackResultDataContainer.PackType type, List<string> cards)
	{
		var container = PackResultDataContainer.Instance;
		if (container == null)
		{
			// Created when no container exists, and then kept across scenes by KeepDestory.
			container = new GameObject("PackResultDataContainer").AddComponent<PackResultDataContainer>();
		}
		container.KeepDestory();
		// The highest RarityId among the drawn cards. Max throws on an empty list, so this needs
		// the server to return at least one card.
		int rarity = cards.Max(x => CardModel.GetCardModel(x).ModelData.RarityId);
		container.ResultType = type;
		// Example: a highest rarity of 4 or more gives the rainbow effect, exactly 3 gives gold,
		// and anything lower gives the normal effect.
		container.EffectType = rarity >= 4 ? PackResultDataContainer.EffectTypes.RainbowEffect
			: rarity == 3 ? PackResultDataContainer.EffectTypes.GoldEffect : PackResultDataContainer.EffectTypes.NormalEffect;
		container.GetCards = cards;
	}
}
