using System.Collections.Generic;

namespace HTTP
{
	/// <summary>
	/// APIリクエストに付けるヘッダー（名前と値）
	/// </summary>
	public class Headers : Dictionary<string, string>
	{
	}
}
