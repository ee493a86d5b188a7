/*
 * Runs the tutorial battle by exchanging JSON with a script engine through a local communicator.
 * Outside tutorial mode the component destroys itself; otherwise it starts the engine, advances it
 * every LateUpdate, and polls incoming commands every Update. Each command is parsed and
 * published, keyed by its name, to subscribers of ProcessAsObservable. When the first Entry
 * message, UI setup and the partner image have all arrived, it locks several buttons, turns the AI
 * off and sends Continue. Other code uses its public helpers to send JSON, toggle the tap-blocking
 * plane and spawn a tap effect over a battle object or at a position.
 */
using System;
using System.Collections;

using Core.Command.Communication;
using Core.Process;

using DataContainer;

using Revolve.DataContainer;
using Revolve.Utility.Extension;
using Revolve.Utility.MonoBehaviour;
using Revolve.Utility.Resource;

using SPFX;

using UniRx;
using UniRx.Triggers;

using UnityEngine;
using UnityEngine.UI;

using Assets.Revolve.Scripts.Battle.AI;
using Assets.Revolve.Scripts.Battle.View;

/// <summary>
/// チュートリアル時のJavaScriptとの通信のやり取りを行います
/// </summary>
public class BattleTutorial : SingletonMonoBehaviour<BattleTutorial>
{
    /// <summary>
    /// Passed both to Engine.Setup and to Communicator.Connect, so the engine and the communicator
    /// are set up with the same name.
    /// </summary>
    private const string URL = "Tutorial-Engine";

    /// <summary> タップ防止用のオブジェクト </summary>
    [SerializeField] private GameObject PlaneCollision;

    /// <summary> ログ確認ボタン </summary>
    [SerializeField] private Button _logButton;

    /// <summary> メニューボタン </summary>
    [SerializeField] private Button _menuButton;
    
    /// <summary> エモーションボタン </summary>
    [SerializeField] private Button _emotionButton;

    /// <summary> AI</summary>
    [SerializeField] private SampleAI aiGameObject;

    /// <summary>
    /// Node.js側との通信エンジン
    /// </summary>
    private Engine engine;

    /// <summary>
    /// Node.js側への通信オブジェクト
    /// </summary>
    private Communicator _communicator;

    /// <summary>
    /// JavaScriptからChangeProcessでJSONがセットしたものを配送する
    /// </summary>
    private Subject<UIController.ProcessData> _processSubject;

    /// <summary>
    /// JavaScriptからChangeProcessでJSONがセットしたものを配送する
    /// </summary>
    public IObservable<UIController.ProcessData> ProcessAsObservable
    {
        // The subject is created on the first read of this property. Until then it is null and
        // Process drops incoming messages. Setup reads it, so every message that arrives after
        // Setup runs reaches subscribers.
        get { return _processSubject ?? (_processSubject = new Subject<UIController.ProcessData>()).Publish().RefCount(); }
    }

    /// <summary>
    /// タップエフェクト。
    /// </summary>
    private GameObject tapEffect;

    /// <summary>
    /// メイン カメラ
    /// </summary>
	[SerializeField] private Camera MainCam;

    /// <summary>
    /// UIカメラ
    /// </summary>
    [SerializeField]
    private Camera uiCamera;

    /// <summary>
    /// UIのRect
    /// </summary>
    [SerializeField]
    private RectTransform uiRectTransform;

    /// <summary>
    /// 計算用のUI
    /// </summary>
    [SerializeField]
    private RectTransform uiCalcObject;

    /// <summary>
    /// 対戦相手の画像
    /// </summary>
    [SerializeField]
    private Image tutorialPertonerImage;

    /// <summary>
    /// タップ無効化オブジェクト。
    /// タップエフェクトが完全にエフェクトを開始するまでタップを無効化する。
    /// </summary>
    public GameObject TapGuardObject;

    /// <summary>
    /// Must run after GameEngine has its BattleData, because the battle mode decides whether this
    /// component stays alive.
    /// </summary>
    protected override void OnStart()
    {
        // バトル種別がチュートリアル以外なら、もう何もせずに破棄する
        if (SingletonMonoBehaviour<GameEngine>.Instance.BattleData.BattleMode != BattleDataContainer.BattleModeEnum.Tutorial)
        {
            // Returning here means no engine, communicator or subscription is created, so calls to
            // CommunicationSend on a destroyed tutorial would find no communicator.
            Destroy(gameObject);
            
            return;
        }
        
        engine = new Engine();

        // Everything below runs inside the Setup callback, so commands are polled and the engine
        // is advanced only after the engine reports that it is ready.
        engine.Setup("DIBattleTutorial", URL).Subscribe(
            _ =>
            {
                // Advances the engine once per frame after all Update calls, so replies sent
                // during Update are handled in the same frame.
                this.LateUpdateAsObservable()
                    .Subscribe(__ => engine.Processing());

                _communicator = Communicator.CreateLocalCommunicator();

                _communicator.Connect(URL); // 名前は使わないので適当に入れる

                // Reads at most one command per frame; if several are queued, they are drained one
                // frame at a time.
                this.UpdateAsObservable()
                    .Where(__ => _communicator.HasCommand)
                    .Select(__ => _communicator.GetCommand())
                    .Subscribe(x => Process(x));
                
                Setup();
            }
        );
    }
    
    private void Setup()
    {
        // Zip emits only when all three sources have emitted. Each source is limited to one item,
        // so the start sequence below runs exactly once, however many Entry messages arrive.
        Observable.Zip(
            this.ProcessAsObservable.Where(x => x.Key == "Entry").Take(1), 
            Assets.Revolve.Scripts.Battle.View.UIController.Instance.SetupCompleteAsObservable.Take(1),
            Observable.FromCoroutine<Unit>(x => AssetBundleHelper.Partner.LoadFullImage("partner_002", "001", d =>
            {
                // Wraps the whole loaded texture in a sprite with a centred pivot.
                tutorialPertonerImage.sprite = Sprite.Create(d, new Rect(0, 0, d.width, d.height), new Vector2(0.5f, 0.5f));
                // Without this OnNext the coroutine source never emits and the zip never fires.
                x.OnNext(Unit.Default);
                x.OnCompleted();
            })).Select(_ => Unit.Default), (a, b, c) => Unit.Default)
            .TakeUntilDestroy(gameObject)
            .Subscribe(_ =>
            {
                // Disabling the Button components blocks clicks while keeping the buttons visible
                // during the tutorial.
                this._logButton.enabled = false;
                this._menuButton.enabled = false;
                this._emotionButton.enabled = false;
                // Stops the AI from acting, so the tutorial script controls the battle; then
                // Continue tells the script to proceed.
                aiGameObject.UseAi = false;
                SendContinue();
            })
            .AddTo(this);

        // regame
        this.ProcessAsObservable.Where(x => x.Key == "Repeat")
            .TakeUntilDestroy(gameObject)
            .Subscribe(_ => { CommunicationSend(string.Empty); });
    }

    /// <summary>
    /// JavaScriptからの要求処理
    /// </summary>
    private void Process(string json)
    {
        // The command's name becomes the Key that Setup filters on, for example Entry or Repeat.
        var jco = new JSONCommunicateObject();
        jco.ConvertFromJson(json);

        if ((_processSubject != null))
        {
            _processSubject.OnNext(new UIController.ProcessData {Key = jco.name, Jco = jco});
        }
    }

    /// <summary>
    /// チュートリアル状態のゲームを復帰させる
    /// </summary>
    public void SendContinue()
    {
        var jco = new JSONCommunicateObject();
        jco.SetName("Continue");
        CommunicationSend(jco.ConvertToJson());
    }
    
    /// <summary>
    /// 共通通信処理
    /// </summary>
    /// <param name="json">通信済みのJSON</param>
    public void CommunicationSend(string json)
    {
        // Requires OnStart's engine setup to have completed. Before that, or on a non-tutorial
        // battle, _communicator is still null.
        _communicator.Send(json);
    }
    
    /// <summary>
    /// Node.js側との通信エンジンを止める
    /// </summary>
    public void StopEngine()
    {
        // Turns off the GameEngine component, so Unity stops calling its Update methods until
        // ResumeEngine enables it again.
        SingletonMonoBehaviour<GameEngine>.Instance.enabled = false;
    }
    
    /// <summary>
    /// Node.js側との通信エンジンを始める
    /// </summary>
    public void ResumeEngine()
    {
        SingletonMonoBehaviour<GameEngine>.Instance.enabled = true;
    }

    /// <summary>
    /// タップ防止用のオブジェクトのオンオフ
    /// </summary>
    public void SetPlaneCollision(bool active)
    {
        PlaneCollision.SetActive(active);
    }
    
    /// <summary>
    /// Loads the effect prefab on the first call and caches it in tapEffect for later calls. It
    /// places a new instance over the object's on-screen position and passes the instance's
    /// SPFXInstance to resultAction.
    /// </summary>
    public IEnumerator GetTapEffect(ObjectControllerBase objectControllerBase, Action<SPFXInstance> resultAction)
    {
        if (tapEffect == null)
        {
            // エフェクト読み込み
            yield return StartCoroutine(AssetBundleHelper.Effect.LoadSpfxEffect(
                "focus02",
                o => tapEffect = o));
        }

        // 座標取得
        var tapObject = Instantiate(tapEffect);
        tapObject.transform.localScale = Vector3.one;
        
        Vector2 pos = Vector2.zero;
        // Projects the object's world position to screen pixels through the main camera, then maps
        // those pixels into the UI rect as seen by the UI camera.
        var screenPos = RectTransformUtility.WorldToScreenPoint(MainCam, objectControllerBase.transform.position);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(uiRectTransform, screenPos, uiCamera, out pos);
        // Moving the helper object lets the UI layout turn the local point back into a world
        // position in UI space, which the effect then copies.
        uiCalcObject.anchoredPosition = pos;

        // 計算後の座標に配置
        tapObject.transform.position = uiCalcObject.transform.position;

        resultAction.Invoke(tapObject.GetComponent<SPFXInstance>());
    }


    /// <summary>
    /// Places the effect at a given world position with no camera conversion, and keeps
    /// TapGuardObject active while the effect loads and for half a second afterwards.
    /// </summary>
    public IEnumerator GetTapEffect(Vector3 position, Action<SPFXInstance> resultAction)
    {
        this.TapGuardObject.SetActive(true);

        if (tapEffect == null)
        {
            // エフェクト読み込み
            yield return StartCoroutine(AssetBundleHelper.Effect.LoadSpfxEffect(
                "focus02",
                o => tapEffect = o));
        }

        // 座標取得
        var tapObject = Instantiate(tapEffect);
        tapObject.transform.localScale = Vector3.one;

        // 計算後の座標に配置
        tapObject.transform.position = position;
        
        // Taps stay blocked for 0.5 s so the effect is fully playing before input is allowed
        // again.
        yield return new WaitForSeconds(0.5f);

        this.TapGuardObject.SetActive(false);

        resultAction.Invoke(tapObject.GetComponent<SPFXInstance>());
    }
}
