/*
 * Static display settings: the portrait reference size and the mapping from announcement category
 * numbers to display names.
 */
using Revolve.ModelData;

namespace Revolve.Config
{
	/// <summary>
	/// 画面の表示設定
	/// </summary>
	public static class Config
	{
		/// <summary>
		/// 画面の基準の大きさ（縦長）。縦横比をこれに合わせる
		/// </summary>
		public static UnityEngine.Vector2 TargetAspect = new UnityEngine.Vector2(640, 1136);

		/// <summary>
		/// お知らせのカテゴリ名。知らないカテゴリは空
		/// </summary>
		public static string GetInfoCategoryName(int category)
		{
			// The cases use the category constants on MasterInformationModelData; any other value
			// yields an empty string rather than an error.
			switch (category)
			{
				case MasterInformationModelData.InformationCategoryImportant: return "重要";
				case MasterInformationModelData.InformationCategoryMaintenance: return "メンテナンス";
				case MasterInformationModelData.InformationCategoryUpdate: return "アップデート";
				case MasterInformationModelData.InformationCategoryEvent: return "イベント";
				case MasterInformationModelData.InformationCategoryOther: return "その他";
				default: return string.Empty;
			}
		}
	}
}
