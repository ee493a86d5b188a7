/*
 * Grants a reward named by a receive ID. GetItemCategory maps the ID to a category by exact match
 * or prefix, and RecieveItem applies the amount to the matching store in the OutGameDataContainer
 * singleton. Currency categories add to UserModel fields and then call ChangeUserModel. Medals go
 * to the current partner, while cards, costumes and items accumulate under the ID. Partners and
 * titles are recorded by ID. Unknown and scenario IDs change nothing.
 */
using Revolve.DataContainer;
using Revolve.Models;
using Revolve.Utility.MonoBehaviour;

namespace Revolve.Utility
{
	/// <summary>
	/// マスターデータから報酬を受け取る
	/// </summary>
	public class ReceiveManager
	{
		/// <summary>
		/// 取得アイテムカテゴリ
		/// </summary>
		public enum ItemCategories
		{
			unknown, // 未知
			gold, // ゴールド
			ether, // クラフトポイント
			card, // トレーディングカード
			item, // アイテム
			medal, // メダル
			gem_payment, //課金ジェム
			gem_free, //無料ジェム
			partner,	//パートナー
			costume,	//衣装
			scenario,	//シナリオ
			title,		//称号
		}

		/// <summary>
		/// 報酬が渡せる前提で受け渡し
		/// </summary>
		/// <param name="receiveId"></param>
		/// <param name="amount"></param>
		public static void RecieveItem(string receiveId, int amount = 1)
		{
			// A null receiveId passes the exact-match checks in GetItemCategory and then throws at
			// its first IndexOf call.
			var itemCategory = GetItemCategory(receiveId);

			switch (itemCategory)
			{
				case ItemCategories.gold:
					// ゴールド
					SingletonMonoBehaviour<OutGameDataContainer>.Instance.UserModel.ModelData.Gold += amount;
					// Amount is added without a range check, so a negative amount subtracts. Only
					// the four currency cases call ChangeUserModel.
					SingletonMonoBehaviour<OutGameDataContainer>.Instance.ChangeUserModel();
					break;
				case ItemCategories.ether:
					// クラフトポイント
					SingletonMonoBehaviour<OutGameDataContainer>.Instance.UserModel.ModelData.CraftPoint += amount;
					SingletonMonoBehaviour<OutGameDataContainer>.Instance.ChangeUserModel();
					break;
				case ItemCategories.gem_free:
					// 無料ジェム
					SingletonMonoBehaviour<OutGameDataContainer>.Instance.UserModel.ModelData.StoneFree += amount;
					SingletonMonoBehaviour<OutGameDataContainer>.Instance.ChangeUserModel();
					break;
				case ItemCategories.gem_payment:
					// 課金ジェム
					SingletonMonoBehaviour<OutGameDataContainer>.Instance.UserModel.ModelData.StonePayment += amount;
					SingletonMonoBehaviour<OutGameDataContainer>.Instance.ChangeUserModel();
					break;
				case ItemCategories.medal:
					// メダル
					UserPartnerModel userPartnerModel = SingletonMonoBehaviour<OutGameDataContainer>.Instance.GetCurrentUserPartnerModel();
					// Only the partner returned as current receives the medals.
					userPartnerModel.AddMedal(amount);
					break;
				case ItemCategories.card:
					// カード
					SingletonMonoBehaviour<OutGameDataContainer>.Instance.AddCard(receiveId, amount);
					break;
				// The title is appended with no duplicate check and amount is ignored, so granting
				// the same title twice lists it twice.
				case ItemCategories.title:
					// 称号
					SingletonMonoBehaviour<OutGameDataContainer>.Instance.UserTitleIdList.Add(receiveId);
					break;
				case ItemCategories.partner:
					//パートナー
					if (!SingletonMonoBehaviour<OutGameDataContainer>.Instance.UserPartners.ContainsKey(receiveId))
					{
						var newModel = UserPartnerModel.CreateDefaultData(receiveId);
						SingletonMonoBehaviour<OutGameDataContainer>.Instance.UserPartners.Add(receiveId, newModel);
					}
					break;
				case ItemCategories.costume:
					// 衣装道具
					if (SingletonMonoBehaviour<OutGameDataContainer>.Instance.UserCostumeItems.ContainsKey(receiveId))
					{
						// An existing costume count is increased; otherwise a new entry starts at
						// amount. The item case below follows the same rule.
						SingletonMonoBehaviour<OutGameDataContainer>.Instance.UserCostumeItems[receiveId] += amount;
					}
					else
					{
						SingletonMonoBehaviour<OutGameDataContainer>.Instance.UserCostumeItems.Add(receiveId, amount);
					}
					break;
				case ItemCategories.item:
					// 道具
					if (SingletonMonoBehaviour<OutGameDataContainer>.Instance.UserItems.ContainsKey(receiveId))
					{
						SingletonMonoBehaviour<OutGameDataContainer>.Instance.UserItems[receiveId] += amount;
					}
					else
					{
						SingletonMonoBehaviour<OutGameDataContainer>.Instance.UserItems.Add(receiveId, amount);
					}
					break;
				// Falls through with no change, as do unknown IDs, which have no case at all.
				case ItemCategories.scenario:
					// シナリオ（未実装）
					break;
			}
		}

		/// <summary>
		/// ReceiveIdからカテゴリを判定して返す
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public static ItemCategories GetItemCategory(string id)
		{
			// The four currencies need an exact match; the rest match when the ID starts with the
			// word (IndexOf == 0). Example: "item_05" maps to item, while "gold_bonus" is not
			// exactly "gold", matches no prefix, and maps to unknown.
			if ("gold".Equals(id))
			{
				return ItemCategories.gold;
			}
			else if ("ether".Equals(id))
			{
				return ItemCategories.ether;
			}
			else if ("gem_payment".Equals(id))
			{
				return ItemCategories.gem_payment;
			}
			else if ("gem_free".Equals(id))
			{
				return ItemCategories.gem_free;
			}
			else if (id.IndexOf("medal") == 0)
			{
				return ItemCategories.medal;
			}
			else if (id.IndexOf("card") == 0)
			{
				return ItemCategories.card;
			}
			else if (id.IndexOf("partner") == 0)
			{
				return ItemCategories.partner;
			}
			else if (id.IndexOf("costume") == 0)
			{
				return ItemCategories.costume;
			}
			else if (id.IndexOf("scenario") == 0)
			{
				return ItemCategories.scenario;
			}
			else if (id.IndexOf("item") == 0)
			{
				return ItemCategories.item;
			}
			else if (id.IndexOf("title") == 0)
			{
				return ItemCategories.title;
			}
			else
			{
				return ItemCategories.unknown;
			}
		}
	}
}
