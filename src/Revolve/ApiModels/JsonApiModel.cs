/*
 * Wraps UnityWebRequest calls in UniRx observables that send a request, parse the body as JSON
 * into T with Newtonsoft, emit that one value and complete. Nothing is sent until subscription:
 * FromCoroutine starts the Request coroutine for each subscriber, and the create delegate builds a
 * fresh UnityWebRequest each time. Paths are prefixed with urlApi from InitializeDataContainer, so
 * that must be loaded first; GetRequestUrl uses its URL unchanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Revolve.DataContainer;
using Revolve.Utility.MonoBehaviour;
using UniRx;
using UnityEngine.Networking;

namespace Revolve.ApiModels
{
	/// <summary>
	/// JSONを返すAPIの呼び出し。応答を一度通知して完了し、通信失敗やエラー応答はOnErrorになる。
	/// </summary>
	public class JsonApiModel : Singleton<JsonApiModel>
	{
		public IObservable<T> GetRequestUrl<T>(string url)
		{
			return Send<T>(() => UnityWebRequest.Get(url), null);
		}

		public IObservable<T> GetRequest<T>(string path)
		{
			return GetRequest<T>(path, null, null);
		}

		public IObservable<T> GetRequest<T>(string path, HTTP.Headers header)
		{
			return GetRequest<T>(path, null, header);
		}

		/// <summary>
		/// param is sent as the query string; onError and onCompleted are also told of the outcome.
		/// </summary>
		public IObservable<T> GetRequest<T>(string path, Dictionary<string, string> param, HTTP.Headers header, Action<Exception> onError = null, Action onCompleted = null)
		{
			// Builds the query from param with keys and values escaped and null values sent empty;
			// the prefix is & when path already has a ?. Example: path "a?x=1" with param {b:"c
			// d"} gives "&b=c%20d".
			var query = param == null || param.Count == 0 ? ""
				: (path.Contains("?") ? "&" : "?") + string.Join("&", param.Select(x => Uri.EscapeDataString(x.Key) + "=" + Uri.EscapeDataString(x.Value ?? "")));
			return Send<T>(() => UnityWebRequest.Get(ApiUrl(path) + query), header)
				.DoOnError(e => { if (onError != null) onError(e); })
				.DoOnCompleted(() => { if (onCompleted != null) onCompleted(); });
		}

		public IObservable<T> PostRequest<T>(string path, Dictionary<string, string> param, HTTP.Headers header = null)
		{
			// A null param is sent as an empty form.
			return Send<T>(() => UnityWebRequest.Post(ApiUrl(path), param ?? new Dictionary<string, string>()), header);
		}

		static string ApiUrl(string path)
		{
			return SingletonMonoBehaviour<InitializeDataContainer>.Instance.urlApi + path;
		}

		static IObservable<T> Send<T>(Func<UnityWebRequest> create, HTTP.Headers header)
		{
			return Observable.FromCoroutine<T>(observer => Request(create(), header, observer));
		}

		static IEnumerator Request<T>(UnityWebRequest request, HTTP.Headers header, IObserver<T> observer)
		{
			if (header != null)
			{
				foreach (var h in header)
				{
					request.SetRequestHeader(h.Key, h.Value);
				}
			}
			yield return request.SendWebRequest();
			// On a network or HTTP error only OnError is emitted, carrying the URL and the error
			// text, with no OnNext.
			if (request.isNetworkError || request.isHttpError)
			{
				observer.OnError(new Exception(request.url + " : " + request.error));
				yield break;
			}
			T result;
			try
			{
				result = JsonConvert.DeserializeObject<T>(request.downloadHandler.text);
			}
			catch (Exception e)
			{
				observer.OnError(e);
				yield break;
			}
			observer.OnNext(result);
			observer.OnCompleted();
		}
	}
}
