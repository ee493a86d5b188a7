/*
 * Builds the session ID and user ID headers that identify the login on API requests.
 */
using Revolve.ModelData;
using Revolve.Models.Abstract;

namespace Revolve.Models
{
	/// <summary>
	/// ログインセッション
	/// </summary>
	public class SessionModel : ModelAbstract<SessionModelData>
	{
		/// <summary>
		/// API認証用のヘッダー
		/// </summary>
		public HTTP.Headers GetHeaderData()
		{
			return new HTTP.Headers
			{
				{ "X-Session-Id", ModelData.SessionId },
				{ "X-User-Id", ModelData.UserId.ToString() },
			};
		}
	}
}
