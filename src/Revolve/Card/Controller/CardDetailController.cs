/*
 * Component whose IsClosed flag turns true once CloseDetail is called and is never reset here.
 */
using UnityEngine;

namespace Revolve.Card.Controller
{
	/// <summary>
	/// 開いているカード詳細。CloseDetail で表示を終える
	/// </summary>
	public class CardDetailController : MonoBehaviour
	{
		public bool IsClosed { get; private set; }

		public void CloseDetail()
		{
			IsClosed = true;
		}
	}
}
