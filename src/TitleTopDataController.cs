using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Revolve.ApiModels;
using Revolve.ApiResponseData;
using Revolve.DataContainer;
using Revolve.Utility;
using Revolve.Utility.MonoBehaviour;
using LANLEDOR.TransitionSystem;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using CielaSpike;
using UnityEngine.Networking;

#if UNITY_EDITOR
using UnityEditor;
#endif

/// <summary>
/// TaitleのTopDialogのデータコントローラ
/// </summary>
public class TitleTopDataController : MonoBehaviour {
    private const string URL_PATH = "Dialog/";
    private const string WINDOW_TITLE_NAME = "Title";

    [SerializeField]
    private GameObject AccessDialog;
    [SerializeField]
    private Text versionText;
    [SerializeField]
    private GameObject playerIdObj;
    [SerializeField]
    private Text playerIdText;
    
    private void Start() {
        AccessDialog.SetActive(false);

        // 通信が正常かチェック
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            TransitionSystem.openDialog(URL_PATH + "SingleButtonDialog", "通信エラーが発生しました。\n電波のよい場所で再度お試しください。");
            TransitionSystem.bindDialogPositiveButton(() => {
                FadeSceneTransition.Instance.FadeChangeScene(SceneNameEnum.Init, 0.3f);
            });
        }
        else {
            StartCoroutine(LoadInitializeFile());
        }

        versionText.gameObject.SetActive(false);
        playerIdText.gameObject.SetActive(false);
        SetPlayerInfo();
    }
    /// <summary>
    /// 初期化ファイル取得処理
    /// </summary>
    private IEnumerator LoadInitializeFile() {
        // シーンが変わっても残す為
        SingletonMonoBehaviour<InitializeDataContainer>.Instance.KeepDestory();
        yield return SingletonMonoBehaviour<InitializeDataContainer>.Instance.LoadInitializeFile(Application.version);
        switch (SingletonMonoBehaviour<InitializeDataContainer>.Instance.ErrorInfo) {
            // アプリのバージョンが古い場合
            case InitializeDataContainer.ErrorType.OldVersionApp:
                TransitionSystem.openDialog(URL_PATH + "SingleButtonDialog", "新しいバージョンの\nアプリケーションがあります。");
                TransitionSystem.bindDialogPositiveButton(() => {
                    Application.OpenURL(SingletonMonoBehaviour<InitializeDataContainer>.Instance.storeURL);
                    FadeSceneTransition.Instance.FadeChangeScene(SceneNameEnum.Init, 0.3f);
                });
                break;
            // 初期化ファイルが存在しない場合
            case InitializeDataContainer.ErrorType.NotFoundInitializeFile:
                TransitionSystem.openDialog(URL_PATH + "FlexibleTitleSingleButtonDialog", "ただいまメンテナンスのため\n一時サービスを停止しております。");
                TransitionSystem.GetDialogObject().GetComponent<TitleDialog>().GetTitleText().text = "メンテナンス中";
                TransitionSystem.bindDialogPositiveButton(() => {
                    SingletonMonoBehaviour<InitializeDataContainer>.Instance.UnKeepDestory();
                    FadeSceneTransition.Instance.FadeChangeScene(SceneNameEnum.Init, 0.3f);
                });
                break;
            // バージョンファイルが存在しない場合
            case InitializeDataContainer.ErrorType.NotFoundVersionFile:
                // メンテナンスフラグが立っていた場合
                if (SingletonMonoBehaviour<InitializeDataContainer>.Instance.maintenanceFlag) {
                    TransitionSystem.openDialog(URL_PATH + "FlexibleTitleSingleButtonDialog", SingletonMonoBehaviour<InitializeDataContainer>.Instance.maintenanceMessage);
                    TransitionSystem.GetDialogObject().GetComponent<TitleDialog>().GetTitleText().text = "メンテナンス中";
                    TransitionSystem.bindDialogPositiveButton(() => {
                        SingletonMonoBehaviour<InitializeDataContainer>.Instance.UnKeepDestory();
                        FadeSceneTransition.Instance.FadeChangeScene(SceneNameEnum.Init, 0.3f);
                    });
                    break;
                }

                // デバックビルドの際は、接続指定ウィンドウを表示させる
                if (Debug.isDebugBuild) {
                    AccessDialog.SetActive(true);
                    TitleAccessDialogController AccessDialogController = AccessDialog.GetComponent<TitleAccessDialogController>();
                    
                    AccessDialogController.CallBack = delegate(UriMapper.AccessTypes type)
                    {
                        UriMapper.AccessType = type;

                        AccessDialog.SetActive(false);
                        switch(UriMapper.AccessType)
                        {
                            case UriMapper.AccessTypes.Develop:
                                StartCoroutine(SingletonMonoBehaviour<InitializeDataContainer>.Instance.LoadEnvironmentFile("dev"));
                                break;
                            case UriMapper.AccessTypes.Stable:
                                StartCoroutine(SingletonMonoBehaviour<InitializeDataContainer>.Instance.LoadEnvironmentFile("stab"));
                                break;
                            case UriMapper.AccessTypes.Staging:
                                StartCoroutine(SingletonMonoBehaviour<InitializeDataContainer>.Instance.LoadEnvironmentFile("stg"));
                                break;
                            case UriMapper.AccessTypes.Review:
                                StartCoroutine(SingletonMonoBehaviour<InitializeDataContainer>.Instance.LoadEnvironmentFile("rev"));
                                break;
                            case UriMapper.AccessTypes.Release:
                                StartCoroutine(SingletonMonoBehaviour<InitializeDataContainer>.Instance.LoadEnvironmentFile("prd"));
                                break;
                            default:
                                break;
                        }
                    };
                }
                else {
                    TransitionSystem.openDialog(URL_PATH + "FlexibleTitleSingleButtonDialog", "ただいまメンテナンスのため\n一時サービスを停止しております。");
                    TransitionSystem.GetDialogObject().GetComponent<TitleDialog>().GetTitleText().text = "メンテナンス中";
                    TransitionSystem.bindDialogPositiveButton(() => {
                        SingletonMonoBehaviour<InitializeDataContainer>.Instance.UnKeepDestory();
                        FadeSceneTransition.Instance.FadeChangeScene(SceneNameEnum.Init, 0.3f);
                    });
                }
                break;
            default:
                // メンテナンスフラグが立っていた場合
                if (SingletonMonoBehaviour<InitializeDataContainer>.Instance.maintenanceFlag) {
                    TransitionSystem.openDialog(URL_PATH + "FlexibleTitleSingleButtonDialog", SingletonMonoBehaviour<InitializeDataContainer>.Instance.maintenanceMessage);
                    TransitionSystem.GetDialogObject().GetComponent<TitleDialog>().GetTitleText().text = "メンテナンス中";
                    TransitionSystem.bindDialogPositiveButton(() => {
                        SingletonMonoBehaviour<InitializeDataContainer>.Instance.UnKeepDestory();
                        FadeSceneTransition.Instance.FadeChangeScene(SceneNameEnum.Init, 0.3f);
                    });
                }
                break;
        }
    }

    /// <summary>
    /// プレイヤー情報の代入（バージョン情報・プレイヤーID）
    /// </summary>
    private void SetPlayerInfo() {
        versionText.gameObject.SetActive(true);
        playerIdText.gameObject.SetActive(true);
        #region バージョンの表示
        // 「.」毎に配列に入れる
        var _version = Application.version.Split('.');
        // 配列の長さが３以上だった場合
        if (3 <= _version.Length) {
            versionText.text = _version[0] + "." + _version[1] + "." + _version[2];
        }
        else {
            versionText.text = "-.-.-";
        }
        #endregion

        #region プレイヤーIDの表示
        // プレイヤーIDの取得
        var playerId = PlayerPrefsManager.PlayerId;
        // playerIdの空判定
        if (string.IsNullOrEmpty(playerId)) {
            playerIdObj.SetActive(false);
            return;
        }

        playerIdText.text = playerId;
        #endregion
    }

    #region OnEvent
    /// <summary>
    /// タップ処理
    /// </summary>
    public void OnTap() {
        if (!SingletonMonoBehaviour<InitializeDataContainer>.Instance.isInit) {
            return;
        }

        var isComplete = false;
        var isSuccess = false;

        SQLiteStartUp.SetUpDb();
        
        JsonApiModel jsonApi = Singleton<JsonApiModel>.Instance;
        
        string playerId=PlayerPrefsManager.PlayerId;
        if(string.IsNullOrEmpty(playerId)){
            jsonApi.GetRequestUrl<List<Dictionary<string,string>>>(UriMapper.ResourceUriToUrl("tips.json")).Subscribe(
                (res)=>{
                    SQLiteTool.Utility.Insert("tips",res);
                    isSuccess = true;
                    isComplete = true;
                },
                (error) => {
                    isComplete = true;
                }
            );
        }else{
            
            Observable.WhenAll(new IObservable<List<Dictionary<string,string>>>[]{
                Observable.Create((IObserver<List<Dictionary<string,string>>> observer)=>{
                    string QueryStrings = "?player_id="+playerId;
                    jsonApi.GetRequest<SuccessResponse>("main/ping"+QueryStrings).Subscribe(
                        (_)=>{
                            observer.OnNext(null);
                            observer.OnCompleted();
                        },
                        (err) => {
                            observer.OnError(new Exception());
                        }
                    );
                    return Disposable.Empty;
                }),
                Singleton<JsonApiModel>.Instance.GetRequestUrl<List<Dictionary<string,string>>>(UriMapper.ResourceUriToUrl("tips.json"))
            }).Subscribe(
                (resArry)=>{
                    var res = resArry.FirstOrDefault(x => x != null);
                    SQLiteTool.Utility.Insert("tips",res);
                    isSuccess = true;
                    isComplete = true;
                },
                (error) => {
                    isComplete = true;
                }
            );
        }
        
        FrontWindowEffecter.BlockingUi(this, () => {
            if (isComplete && isSuccess) {
                var loginId = PlayerPrefsManager.LoginId;

                // ログインIDの取得に失敗した場合（ログインデータがない場合）
                if (loginId < 0) {
                    this.gameObject.GetComponent<Window>().asyncOpenWindow(WINDOW_TITLE_NAME + "FirstWakeUpWindow");
                }
                else {
                    var sceneTransitionConfig = new SceneTransitionConfig() {
                        SceneName = SceneNameEnum.Login.ToString(),
                        inTransitionType = TransitionType.BlackFade,
                        outTransitionType = TransitionType.BlackFade,
                        waitTransitionType = TransitionWaitType.TipsProgress,
                        PreLoadSceneFunc = null,
                        EndLoadSceneFunc = null,
                        LoadingWait = true,
                        Interval = 0.3f,
                        AsyncLoad = true,
                    };
                    FadeSceneTransition.Instance.ChangeScene(sceneTransitionConfig);
                }
                return true;
            }

            if (isComplete) {
                TransitionSystem.openDialog(URL_PATH + "SingleButtonDialog", "通信エラーが発生しました。\n電波のよい場所で再度お試しください。");
            }
            return isComplete;
        });
    }
    #endregion
}
