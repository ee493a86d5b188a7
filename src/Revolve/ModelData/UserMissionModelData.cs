using System;
using Newtonsoft.Json;
using Revolve.ModelData.Abstract;

namespace Revolve.ModelData
{
    /// <summary>
    /// ユーザーのミッション状況.
    /// </summary>
    [JsonObject("mission")]
    public class UserMissionModelData : ModelDataAbstract
    {
        /// <summary>
        /// ミッションID.
        /// </summary>
        [JsonProperty("mission_id")]
        public string MissionId;

        /// <summary>
        /// 状態.
        /// </summary>
        [JsonProperty("state")]
        public int State;

        /// <summary>
        /// 開放日時.
        /// </summary>
        [JsonProperty("open_at")]
        public DateTime? OpenAt;
    }
}
