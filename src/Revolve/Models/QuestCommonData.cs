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
		/// <summary>
		/// クエストの行 (デッキ・CPU・難易度・背景など)
		/// </summary>
		public Revolve.ModelData.Abstract.QuestModelDataAbstract Data;
	}
}
