/*
 * Finds the message_table row for a window ID and returns the first match, or null.
 */
using Revolve.ModelData;
using Revolve.Models.Abstract;

namespace Revolve.Models
{
	/// <summary>
	/// 画面ごとの文言
	/// </summary>
	public class MasterMessageTableModel : ModelAbstract<MasterMessageTableModelData>
	{
		/// <summary>
		/// windowIdの文言. 無ければnull
		/// </summary>
		public static MasterMessageTableModel GetModelByWindowId(string windowId)
		{
			return ModelsUtility.SelectOne<MasterMessageTableModel, MasterMessageTableModelData>("message_table", "window_id", windowId);
		}
	}
}
