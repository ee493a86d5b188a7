/*
 * Boot-time configuration loader run as coroutines: it fetches JSON files under
 * UriMapper.ServerUrl in a fixed chain, the initialize file, then the file for this app version,
 * then the environment that file names. Each step stops the chain on failure and records why in
 * ErrorInfo; only a full run sets isInit, urlApi and UriMapper.ResourceUrl, which JsonApiModel
 * needs to build API URLs.
 */
using System;
using System.Collections;
using System.Linq;
using Newtonsoft.Json.Linq;
using Revolve.ApiModels;
using Revolve.Utility.MonoBehaviour;
using UnityEngine;
using UnityEngine.Networking;

namespace Revolve.DataContainer
{
    /// <summary>
    /// 起動時に読む初期化ファイル・バージョンファイル・環境ファイルの内容
    /// </summary>
    public class InitializeDataContainer : SingletonMonoBehaviour<InitializeDataContainer>
    {
        public enum ErrorType
        {
            None,
            OldVersionApp,
            NotFoundInitializeFile,
            NotFoundVersionFile,
        }

        public ErrorType ErrorInfo { get; private set; }

        public string storeURL;
        public bool maintenanceFlag;
        public string maintenanceMessage;
        public string urlApi;

        /// <summary>
        /// 環境ファイルまで読めたらtrue
        /// </summary>
        public bool isInit;

        /// <summary>
        /// Reads the initialize file, checks the app version against its minimum, then reads this
        /// version's file and the environment it names.
        /// </summary>
        public IEnumerator LoadInitializeFile(string version)
        {
            // Both are reset first so a retry does not keep a previous run's result.
            isInit = false;
            ErrorInfo = ErrorType.None;
            JObject initialize = null;
            yield return Load("initialize.json", x => initialize = x);
            // Load only calls back on success, so null here means the file could not be fetched.
            if (initialize == null)
            {
                ErrorInfo = ErrorType.NotFoundInitializeFile;
                yield break;
            }
            // These are read before the version check, so they are set even when the result is
            // OldVersionApp.
            storeURL = (string)initialize["store_url"];
            maintenanceFlag = (bool)initialize["maintenance"];
            maintenanceMessage = (string)initialize["maintenance_message"];
            // Example: app "1.2.9" against minimum "1.2.10" compares 9 with 10 at the third part,
            // gives -1 and stops with OldVersionApp.
            if (CompareVersion(version, (string)initialize["min_version"]) < 0)
            {
                ErrorInfo = ErrorType.OldVersionApp;
                yield break;
            }

            JObject versionFile = null;
            yield return Load("version/" + version + ".json", x => versionFile = x);
            if (versionFile == null)
            {
                ErrorInfo = ErrorType.NotFoundVersionFile;
                yield break;
            }
            yield return LoadEnvironmentFile((string)versionFile["environment"]);
        }

        /// <summary>
        /// 環境ファイル（dev, stab, stg, rev, prd）を読み、APIとリソースのURLを決める
        /// </summary>
        public IEnumerator LoadEnvironmentFile(string env)
        {
            JObject environment = null;
            yield return Load("environment/" + env + ".json", x => environment = x);
            if (environment == null)
            {
                // A missing environment file is reported as NotFoundInitializeFile and leaves
                // isInit false.
                ErrorInfo = ErrorType.NotFoundInitializeFile;
                yield break;
            }
            urlApi = (string)environment["url_api"];
            UriMapper.ResourceUrl = (string)environment["url_resource"];
            isInit = true;
        }

        static IEnumerator Load(string file, Action<JObject> onLoad)
        {
            var request = UnityWebRequest.Get(UriMapper.ServerUrl + file);
            yield return request.SendWebRequest();
            // Failed requests skip onLoad, leaving the caller's variable null.
            if (!request.isNetworkError && !request.isHttpError)
            {
                onLoad(JObject.Parse(request.downloadHandler.text));
            }
        }

        /// <summary>
        /// ドット区切りの数字で比較する（1.2.10 は 1.2.9 より新しい）
        /// </summary>
        static int CompareVersion(string a, string b)
        {
            // Parts that are not integers count as 0, and a missing part counts as 0, so "1.2"
            // equals "1.2.0" and "1.a" equals "1.0".
            var x = a.Split('.').Select(s => int.TryParse(s, out var n) ? n : 0).ToArray();
            var y = b.Split('.').Select(s => int.TryParse(s, out var n) ? n : 0).ToArray();
            for (int i = 0; i < Math.Max(x.Length, y.Length); i++)
            {
                var d = (i < x.Length ? x[i] : 0).CompareTo(i < y.Length ? y[i] : 0);
                if (d != 0) return d;
            }
            return 0;
        }
    }
}
