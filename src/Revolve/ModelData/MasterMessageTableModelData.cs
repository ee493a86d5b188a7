using Revolve.ModelData.Abstract;
using SQLiteTool;

namespace Revolve.ModelData
{
    /// <summary>
    /// マスターのメッセージテーブルのデータ.
    /// </summary>
    public class MasterMessageTableModelData : ModelDataAbstract
    {
        /// <summary>
        /// ID.
        /// </summary>
        [SQLColumnName("id")]
        public int Id;

        /// <summary>
        /// ウィンドウID.
        /// </summary>
        [SQLColumnName("window_id")]
        public string WindowId;

        /// <summary>
        /// タイトル.
        /// </summary>
        [SQLColumnName("title")]
        public string Title;

        /// <summary>
        /// メッセージ.
        /// </summary>
        [SQLColumnName("message")]
        public string Message;
    }
}
