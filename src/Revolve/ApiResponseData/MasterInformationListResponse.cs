/*
 * Announcement list response: the inherited Success flag plus the entries under the
 * information_list key.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Revolve.ModelData;

namespace Revolve.ApiResponseData
{
	/// <summary>
	/// お知らせ一覧の応答
	/// </summary>
	public class MasterInformationListResponse : SuccessResponse
	{
		[JsonProperty("information_list")]
		public List<MasterInformationModelData> InformationDataList;
	}
}
