namespace Revolve.Models
{
	/// <summary>
	/// 種類によらないクエスト情報
	/// </summary>
	public class QuestCommonData
	{
		public string QuestId;
		public string QuestNo;
		public string QuestName;
		public RewardModel FirstClearReward;
	}
}
