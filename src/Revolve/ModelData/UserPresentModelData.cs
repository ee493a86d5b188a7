using Newtonsoft.Json;
using Revolve.ModelData.Abstract;

namespace Revolve.ModelData
{
    /// <summary>
    /// ユーザーのプレゼント.
    /// </summary>
    [JsonObject("present")]
    public class UserPresentModelData : ModelDataAbstract
    {
        /// <summary>
        /// プレゼントID.
        /// </summary>
        [JsonProperty("present_id")]
        public string PresentId;

        /// <summary>
        /// タイトル.
        /// </summary>
        [JsonProperty("title")]
        public string Title;

        /// <summary>
        /// 説明.
        /// </summary>
        [JsonProperty("description")]
        public string Description;

        /// <summary>
        /// アイテムID.
        /// </summary>
        [JsonProperty("item_id")]
        public string ItemId;

        /// <summary>
        /// 個数.
        /// </summary>
        [JsonProperty("num")]
        public int Num;

        /// <summary>
        /// ロック.
        /// </summary>
        [JsonProperty("lock_flag")]
        public int LockFlag;

        /// <summary>
        /// 受取済み.
        /// </summary>
        [JsonProperty("receive_flag")]
        public int ReceiveFlag;
    }
}
