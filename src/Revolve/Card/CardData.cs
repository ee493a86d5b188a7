/*
 * Plain value holder for one card's battle stats, costs, reach and priority values, and its Anima
 * and Gimmick skill texts, with no behavior of its own.
 */
namespace Revolve.Card
{
	/// <summary>
	/// バトルで使うカードの値
	/// </summary>
	public class CardData
	{
		public string Id;
		public string ImageId;
		public string Name;
		public int Element;
		public int Race;
		public int Level;
		public int ChgCost;
		public int AtkCost;
		public int Power;
		public int AtkCount;
		public int Reach;
		public int AttackPriority;
		public int AntiBattleDestruction;
		public int Reality;
		public int EffectId;
		public string SilhouetteColor;
		public string AnimaSkill;
		public string AnimaTiming;
		public string AnimaDesc;
		public string GimmicSkill;
		public string GimmickTiming;
		public string GimmickDesc;
	}
}
