using Newtonsoft.Json;
using Revolve.ModelData.Abstract;

namespace Revolve.ModelData
{
    /// <summary>
    /// セッション情報.
    /// </summary>
    [JsonObject("session_data")]
    public class SessionModelData : ModelDataAbstract
    {
        /// <summary>
        /// ユーザーID.
        /// </summary>
        [JsonProperty("user_id")]
        public int UserId;

        /// <summary>
        ///  ログイン回数.
        /// </summary>
        [JsonProperty("login_id")]
        public int LoginId;

        /// <summary>
        /// デバイスのタイプ.
        /// </summary>
        [JsonProperty("device_type")]
        public int DeviceType;

        /// <summary>
        /// 失効日時.
        /// </summary>
        [JsonProperty("expire_at")]
        public int ExpireAt;

        /// <summary>
        ///  セッションID.
        /// </summary>
        [JsonProperty("session_id")]
        public string SessionId;
    }
}
