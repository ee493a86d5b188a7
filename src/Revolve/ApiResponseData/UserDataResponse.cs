/*
 * Login payload read by Newtonsoft and consumed by OutGameDataContainer.SetUserData, which
 * converts it into models.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Revolve.ModelData;

namespace Revolve.ApiResponseData
{
	/// <summary>
	/// ログイン時に読むプレイヤーのデータ
	/// </summary>
	public class UserDataResponse
	{
		[JsonProperty("user")]
		public UserModelData User;

		/// <summary>
		/// SetUserData calls Select or ToDictionary on the lists here, so each must be present;
		/// cards, partners, presents and information are keyed by ID there, and a duplicate ID
		/// throws.
		/// </summary>
		[JsonProperty("cards")]
		public List<UserCardModelData> Cards;

		[JsonProperty("decks")]
		public List<DeckModelData> Decks;

		[JsonProperty("current_deck_id")]
		public int CurrentDeckId;

		[JsonProperty("partners")]
		public List<UserPartnerModelData> Partners;

		/// <summary>
		/// アイテムIDと個数
		/// </summary>
		[JsonProperty("items")]
		public Dictionary<string, int> Items;

		[JsonProperty("costume_items")]
		public Dictionary<string, int> CostumeItems;

		[JsonProperty("titles")]
		public List<string> TitleIds;

		[JsonProperty("presents")]
		public List<UserPresentModelData> Presents;

		[JsonProperty("information")]
		public List<MasterInformationModelData> Information;

		[JsonProperty("exchanges")]
		public List<UserExchangeModelData> Exchanges;

		[JsonProperty("missions")]
		public List<UserMissionModelData> Missions;

		[JsonProperty("action_data")]
		public UserActionDataModelData ActionData;

		[JsonProperty("rank_matches")]
		public List<UserRankMatchModelData> RankMatches;
	}
}
