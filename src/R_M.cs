/*
 * Looks up a message master row by window ID and returns either its message or its title. When no
 * row exists, it returns the given default, which is an empty string if none is supplied.
 */
using Revolve.DataContainer;
using Revolve.Models;

public static class R_M
{
	/// <summary>
	/// メッセージマスターからデータを取得して文言を返す
	/// </summary>
	/// <param name="windowId">メッセージマスターのwindowId</param>
	/// <param name="defaultMsg">取得できないときのデフォルト文言</param>
	/// <returns>取得したメッセージ</returns>
	public static string Msg(string windowId, string defaultMsg = "")
	{
		var model = MasterMessageTableModel.GetModelByWindowId(windowId);
		// Msg and Title each do their own lookup, so fetching both for one window queries the
		// table twice.
		return model != null ? model.ModelData.Message : defaultMsg;
	}

	/// <summary>
	/// メッセージマスターからデータを取得してタイトルを返す
	/// </summary>
	/// <param name="windowId">メッセージマスターのwindowId</param>
	/// <param name="defaultTitle">取得できないときのデフォルトタイトル</param>
	/// <returns>取得したタイトル</returns>
	public static string Title(string windowId, string defaultTitle = "")
	{
		var model = MasterMessageTableModel.GetModelByWindowId(windowId);
		return model != null ? model.ModelData.Title : defaultTitle;
	}
}
