/*
 * Runs a card battle as a scene singleton. On start it builds an Engine from the "DIProcessMap"
 * map, opens a local Communicator on the same "UI-Engine" address, and ticks the engine once per
 * LateUpdate until a result is set or an exception occurs. Incoming commands are taken one per
 * Update and logged from the Setup state onward, and GetBattleEngineLog returns that log as JSON.
 * Battle settings come from a BattleDataContainer, which is reused if one exists or otherwise
 * built with a default single-player setup. The end type and the game result are both write-once,
 * and an engine failure forces a disconnect, a loss and a dialog that leads to the results screen.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Core;
using Core.Command.Communication;
using Core.Data;
using Core.Process;
using Core.Utility;
using LitJson;
using Revolve;
using Revolve.DataContainer;
using Revolve.Models;
using Revolve.Utility;
using Revolve.Utility.MonoBehaviour;
using LANLEDOR.TransitionSystem;
using UnityEngine;
using UnityEngine.Analytics;
using UniRx;
using SPFX;


public class GameEngine : SingletonMonoBehaviour<GameEngine>
{
    #region enums
    public enum ControllerType
    {
        PlayerOne,
        PlayerTwo,
        Num,
    }

    private static string GetLogPath { get; set; }

    public enum GameResultEnum
    {
        Win,
        Lose,
        Draw,
        None,
    }

    public enum BattlePriorityEnum
    {
        Equal,
        Superiority,
        Inferiority,
    }

    /// <summary>
    /// Explicit values put Disconnect at 4 ahead of TurnLimit at 5, so LifeBeat, LibraryEmpty and
    /// Giveup are numbered 1 to 3 and DataMissMatch is 6.
    /// </summary>
    public enum ButtleEndTypeEnum
    {
        None,
        LifeBeat,    // ライフが指定ポイント減った場合
        LibraryEmpty,  // ライブラリが指定枚数になった場合
        Giveup,  // 降参された場合
        TurnLimit = 5,  // ターン制限
        Disconnect = 4,   // ネットワークが切断された場合
        DataMissMatch = 6,  // データサーバー上におけるデータの不備があった場合。
    }
    #endregion

    private const string URL = "UI-Engine";

    private GameResultEnum _gameResult = GameResultEnum.None;

    public ControllerType ControllerName
    {
        get
        {
            return BattleData.Controller;
        }
    }

    public BattlePriorityEnum LastMineBattlePriorityEnum = BattlePriorityEnum.Equal;
    public BattlePriorityEnum LastOpBattlePriorityEnum = BattlePriorityEnum.Equal;
    public BattlePriorityEnum LastBgmBattlePriorityEnum = BattlePriorityEnum.Equal;

    /// <summary>
    /// Write-once: a value is stored only while the current one is None, so once LifeBeat is set, a
    /// later Disconnect is ignored.
    /// </summary>
    public ButtleEndTypeEnum ButtleEndType
    {
        get
        {
            return _buttleEndType;
        }
        set
        {
            if (_buttleEndType == ButtleEndTypeEnum.None)
            {
                _buttleEndType = value;
            }
        }
    }
    private ButtleEndTypeEnum _buttleEndType = ButtleEndTypeEnum.None;

    public string GiveupControllerType = string.Empty;

    Engine engine = null;

    public bool GameReady = true;

    /// <summary>
    /// Each read wraps the clip event stream in a new Publish().RefCount(), so subscribers share
    /// one callback registration only when they subscribe to the same returned instance; the stream
    /// is null until OnAwake has run.
    /// </summary>
    public IObservable<CLIPEVENTDATA> SparkEventAsObservable
    {
        get { return _sparkEventAsObservable.Publish().RefCount(); }
    }

    // AddSpark(エフェクト)でエフェクトが再生しきったときに通知を飛ばす
    private IObservable<CLIPEVENTDATA> _sparkEventAsObservable;

    private BattleDataContainer _battleDataContenaer;
    /// <summary>
    /// Resolves the container on first read, so ControllerName, SetGameResult or OnStart, whichever
    /// comes first, triggers SetupBattleData.
    /// </summary>
    public BattleDataContainer BattleData
    {
        get
        {
            if (_battleDataContenaer == null)
            {
                SetupBattleData();
            }
            return _battleDataContenaer;
        }
    }

    private Communicator _communicator;

    private bool isBattleStart = false;

    private bool isError;

    [SerializeField]
    ResultController resultController;

    private List<string> _battleLogList = new List<string>();

    public GameResultEnum GameResult
    {
        get { return _gameResult; }
    }

    /// <summary>
    /// Returns the recorded commands as a JSON array of strings, in the order they arrived.
    /// </summary>
    public string GetBattleEngineLog()
    {
        return JsonMapper.ToJson(_battleLogList.ToArray());
    }

    /// <summary>
    /// オブジェクト呼び出しが行われたときにコールするアウェイクです
    /// 子クラスの再定義を行うときには、base.OnAwakeを最初に呼んでください
    /// </summary>
    protected override void OnAwake()
    {
        // The handler is added to the static SPFXSystem.ClipEventEventCallback when something
        // subscribes and removed when that subscription is disposed.
        _sparkEventAsObservable = Observable.FromEvent<SPFXSystem.ClipEventEvent, CLIPEVENTDATA>(
           h => new SPFXSystem.ClipEventEvent(h.Invoke),
           h => SPFXSystem.ClipEventEventCallback += h,
           h => SPFXSystem.ClipEventEventCallback -= h);
    }

    /// <summary>
    /// オブジェクトの呼び出し直後にコールされるスタートです
    /// 子クラスの再定義を行うときには、base.OnStartを最初に呼んでください
    /// </summary>
    protected override void OnStart()
    {
        // Path.Combine may produce backslashes on Windows; they are replaced, so a data path of
        // C:\Game gives C:/Game/Log.log.
        GetLogPath = Path.Combine(Application.persistentDataPath, "Log.log").Replace("\\", "/");

        // 初期データを用意する
        engine = new Engine();
        // IsStarted becomes true only when the setup stream emits, and until then LateUpdate does
        // not tick the engine.
        engine.Setup("DIProcessMap", URL).Subscribe(_ => IsStarted = true);

        _communicator = Communicator.CreateLocalCommunicator();
        _communicator.Connect(URL);

        // Reading BattleMode here ensures the battle data is set up by the end of start.
        Analytics.CustomEvent("BattleStart", new Dictionary<string, object>()
        {
            { "Mode", BattleData.BattleMode.ToString() },
        });
    }

    [DefaultValue(false)]
    public bool IsStarted { get; private set; }

    private void LateUpdate()
    {
        // Processing stops for good after the first exception, and it also stops once any game
        // result has been set.
        if (IsStarted && _gameResult == GameResultEnum.None && !isError)
        {
            try
            {
                engine.Processing();
            }

            catch (Exception e)
            {
                // This is set first so the failure handling runs only once; later frames skip the
                // engine entirely.
                isError = true;
                string message = string.Empty;
                message += "message :" + e.Message + "\n";
                message += "stack trace :" + e.StackTrace + "\n";
                Debug.LogError(message);

                // 現在のダイアログはすべて閉じる(コメント表示系は残る可能性もあるので専用の破棄処理は必要のもよう)
                TransitionSystem.closeDialog(false);
                string localizeMes = R_M.Msg("8_2_8", string.Empty);
                if (PhotonSingleton<NetworkEngine>.Instance != null)
                {
                    PhotonSingleton<NetworkEngine>.Instance.PhotonDisconnect();
                }
                // Disconnect is recorded only if no end type was set earlier, and in online modes
                // SetGameResult sends the loss over the network.
                ButtleEndType = ButtleEndTypeEnum.Disconnect;
                SetGameResult(GameResultEnum.Lose);
                // ダイアログでメッセージ表示
                TransitionSystem.closeDialog(false);
                TransitionSystem.openDialog("Dialog/SingleButtonDialog", localizeMes, false);
                // The dialog's single button opens the results screen through resultController.
                TransitionSystem.bindDialogPositiveButton(() => {
                    //結果画面へ
                    resultController.Setup(true);
                }, false);
            }
        }
    }

    private void Update()
    {
        // At most one command is taken per frame, so a backlog drains over several frames.
        if (_communicator.HasCommand)
        {
            var command = _communicator.GetCommand();

            // Before the battle starts, commands are parsed only to look for a State command whose
            // Name is Setup; earlier commands are dropped, while that command and every later one
            // is logged as raw text.
            if (!isBattleStart)
            {
                JSONCommunicateObject json = new JSONCommunicateObject();
                json.ConvertFromJson(command);

                if (json.name == "State" && json.GetValue("Name") == "Setup")
                {
                    isBattleStart = true;
                    _battleLogList.Add(command);
                }
            }
            else
            {
                _battleLogList.Add(command);
            }
        }
    }

    public string GetController(ControllerType type)
    {
        // Maps a controller to its relative name: when the local side is PlayerOne, PlayerOne
        // gives Mine and PlayerTwo gives Op.
        return type == ControllerName ? "Mine" : "Op";
    }

    public ControllerType GetControllerType(string name)
    {
        // Explicit player names are parsed as they are, Mine means the local side, and any other
        // string, such as Op, means the opposite side; with the local side as PlayerTwo, Op
        // resolves to PlayerOne.
        if (name == ControllerType.PlayerOne.ToString() || name == ControllerType.PlayerTwo.ToString())
        {
            return (ControllerType)System.Enum.Parse(typeof(ControllerType), name);
        }
        else if (name == "Mine")
        {
            return ControllerName;
        }

        return ControllerName == ControllerType.PlayerOne ? ControllerType.PlayerTwo : ControllerType.PlayerOne;
    }

    void SetupBattleData()
    {
        // An existing container is reused as it is and keeps its settings.
        _battleDataContenaer = SingletonMonoBehaviour<BattleDataContainer>.Instance;
        if (_battleDataContenaer != null)
        {
            _battleDataContenaer.UnKeepDestory();
            return;
        }

        // Without an existing container, a default battle is built from the start of the full card
        // list, which must hold at least 20 models for the indexing below to succeed.
        var fullDeckCardList = CardModel.GetAllModel(false, CardModel.SortOption.eNone);

        GameObject gameObj = new GameObject();
        gameObj.name = "BattleDataContainer";

        _battleDataContenaer = gameObj.AddComponent<BattleDataContainer>();

        // プレイヤーデッキとして20枚のカードIDのリストを作成する
        List<string> playerDeckIds = new List<string>();
        for (int i = 0; i < 20; i++)
        {
            if (playerDeckIds.Count >= 20)
            {
                break;
            }

            string cardId = fullDeckCardList[i].ModelData.CardId;
            playerDeckIds.Add(cardId);
        }

        // カードIDのリストから、プレイヤーデッキのリストを作る
        List<CardModel> playerListSrc = new List<CardModel>();
        // Each id gets its own CardModel through Select.
        foreach (string id in playerDeckIds)
        {
            var cardModel = new CardModel();
            cardModel.Select(id);

            playerListSrc.Add(cardModel);
        }

        // The same 20 cards are mixed once for the enemy deck and mixed again for the user deck,
        // so each deck is taken after its own Mix call.
        var mPlayerList = new ArrayMixer<CardModel>(playerListSrc.ToArray());
        mPlayerList.Mix();

        _battleDataContenaer.SetEnemyDeckCardList(mPlayerList.ToList());
        mPlayerList.Mix();
        _battleDataContenaer.SetUserDeckCardList(mPlayerList.ToList());

        // The leader is the last card of the unmixed list, which is the twentieth id.
        _battleDataContenaer.UserLeaderCardId = playerListSrc.Last().ModelData.CardId;

        OutGameDataContainer outgameData = SingletonMonoBehaviour<OutGameDataContainer>.Instance;
        if (outgameData == null)
        {
            GameObject outgameObj = new GameObject("OutGameDataContainer");
            outgameData = outgameObj.AddComponent<OutGameDataContainer>();
        }

        // Title is queued as the next scene, and the OutGameDataContainer is created first if none
        // exists.
        outgameData.PushNextSceneNameEnum(Revolve.Utility.SceneNameEnum.Title);

        // Default match: the local side is PlayerOne, the mode is single, each side has 8000 life,
        // the turn limit is 15 and the speed-clear mark is turn 10.
        _battleDataContenaer.Controller = ControllerType.PlayerOne;
        _battleDataContenaer.BattleMode = BattleDataContainer.BattleModeEnum.Single;
        _battleDataContenaer.PlayerLifePoint = 8000;
        _battleDataContenaer.EnemyLifePoint = 8000;
        _battleDataContenaer.LimitTurn = 15;
        _battleDataContenaer.SpeedClearTurn = 10;
        _battleDataContenaer.UnKeepDestory();
    }

    public void SetGameResult(GameResultEnum result)
    {
        // Only the first result is kept, so a later Lose from the error path cannot replace an
        // earlier Win.
        if (_gameResult == GameResultEnum.None)
        {
            _gameResult = result;
            // Room, FreeMatch and RankMatch send the result through NetworkEngine, while other
            // modes such as Single keep it local.
            switch (BattleData.BattleMode)
            {
                case BattleDataContainer.BattleModeEnum.Room:
                case BattleDataContainer.BattleModeEnum.FreeMatch:
                case BattleDataContainer.BattleModeEnum.RankMatch:
                    PhotonSingleton<NetworkEngine>.Instance.SendBattleResult(result);
                    break;
                default:
                    break;
            }
        }
    }

    public bool CheckMyObject(string key)
    {
        // Only the first slash-separated segment decides ownership: Mine/Hand is always local, and
        // PlayerTwo/Field is not local when the local side is PlayerOne.
        var data = key.Split('/');

        return GetControllerType(data[0]) == ControllerName;
    }

    public CardModel GetCardmodel(Core.Data.Object card)
    {
        // Each field is read from the engine object, with numbers converted by ValueToInteger and
        // text by ValueToString.
        var cardData = new Revolve.Card.CardData()
        {
            Id = card.GetValue("Id").ValueToString(),
            ImageId = card.GetValue("Image").ValueToString(),
            Name = card.GetValue("Name").ValueToString(),
            Element = card.GetValue("Element").ValueToInteger(),
            Race = card.GetValue("Race").ValueToInteger(),
            Level = card.GetValue("Level").ValueToInteger(),
            ChgCost = card.GetValue("ChgCost").ValueToInteger(),
            AtkCost = card.GetValue("AtkCost").ValueToInteger(),
            Power = card.GetValue("Power").ValueToInteger(),
            AtkCount = card.GetValue("AtkCount").ValueToInteger(),
            Reach = card.GetValue("Reach").ValueToInteger(),
            AttackPriority = card.GetValue("AttackPriority").ValueToInteger(),
            AntiBattleDestruction = card.GetValue("AntiBattleDestruction").ValueToInteger(),
            AnimaSkill = card.GetValue("Anima").ValueToString(),
            AnimaDesc = card.GetValue("DescA").ValueToString(),
            GimmicSkill = card.GetValue("Gimmick").ValueToString(),
            GimmickDesc = card.GetValue("DescG").ValueToString(),
        };

        // The returned model is selected by the Id value alone.
        var model = new CardModel();
        model.Select(cardData.Id);
        return model;
    }

}
