/*
 * Battle result response mapped from JSON by Newtonsoft: experience, gold, medals, the clear,
 * speed-clear and no-continue rewards, drops, any EX quest that appeared and rank-match points.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Revolve.ModelData;

namespace Revolve.ApiResponseData
{
	/// <summary>
	/// バトル結果を送った応答。得た経験値と報酬、ランクマッチならポイントの増減
	/// </summary>
	public class BattleResultResponse
	{
		[JsonProperty("prev_exp")]
		public int PrevExp;

		[JsonProperty("get_exp")]
		public int GetExp;

		[JsonProperty("gold")]
		public int Gold;

		[JsonProperty("medal")]
		public int Medal;

		[JsonProperty("clear_reward")]
		public RewadModelData ClearReward;

		[JsonProperty("speed_clear_reward")]
		public RewadModelData SpeedClearReward;

		[JsonProperty("no_continue_reward")]
		public RewadModelData NoContinueReward;

		/// <summary>
		/// 初回クリアか (報酬はクエストの初回クリア報酬)
		/// </summary>
		[JsonProperty("first_clear")]
		public bool FirstClear;

		/// <summary>
		/// The drop lists start empty, so a response without these keys leaves an empty list rather
		/// than null.
		/// </summary>
		[JsonProperty("drop_rewards")]
		public List<RewadModelData> DropRewards = new List<RewadModelData>();

		[JsonProperty("rare_drop_rewards")]
		public List<RewadModelData> RareDropRewards = new List<RewadModelData>();

		/// <summary>
		/// 出現したEXクエスト (無ければ空)
		/// </summary>
		[JsonProperty("ex_quest_id")]
		public string ExQuestId;

		/// <summary>
		/// PrevPoint and GetPoint hold the rank-match points before the battle and their change.
		/// </summary>
		[JsonProperty("prev_point")]
		public int PrevPoint;

		[JsonProperty("get_point")]
		public int GetPoint;
	}
}
