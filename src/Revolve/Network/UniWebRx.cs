/*
 * Wraps a form POST made with UnityWebRequest in an observable. A coroutine sends the request,
 * then either pushes the response body once and completes, or raises an error that carries the
 * request's error text.
 */
using System;
using System.Collections;
using UniRx;
using UnityEngine;
using UnityEngine.Networking;

namespace Revolve.Network
{
	/// <summary>
	/// WebリクエストをIObservableで返す
	/// </summary>
	public static class UniWebRx
	{
		/// <summary>
		/// フォームをPOSTし、返ってきた本文を一つ流して完了する。通信に失敗すればエラー
		/// </summary>
		public static IObservable<string> Post(string url, WWWForm form)
		{
			return Observable.FromCoroutine<string>(observer => Send(UnityWebRequest.Post(url, form), observer));
		}

		private static IEnumerator Send(UnityWebRequest request, IObserver<string> observer)
		{
			yield return request.SendWebRequest();
			// Network errors and HTTP error statuses both end in OnError, so subscribers never get
			// a body for a failed request.
			if (request.isNetworkError || request.isHttpError)
			{
				observer.OnError(new Exception(request.error));
				yield break;
			}
			observer.OnNext(request.downloadHandler.text);
			observer.OnCompleted();
		}
	}
}
