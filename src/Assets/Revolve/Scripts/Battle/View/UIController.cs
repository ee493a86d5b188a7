/*
 * The bridge between the battle engine and the battle screen over the local "UI-Engine"
 * connection. Update drains incoming commands. "State" goes through OnState, which updates the
 * turn flags and timer; "Play" is passed on as is. Both reach subscribers keyed by Name or Prefab.
 * Screen code calls the public methods, which either only notify local subjects or send a command
 * back. The move methods send only while IsTurnWait is set and clear it, so one Turn state admits
 * one move. Methods that end an animation notify first, then send Continue to release the engine.
 */
using System;
using Core.Command.Communication;
using Revolve.Utility.MonoBehaviour;
using UniRx;
using UnityEngine;

namespace Assets.Revolve.Scripts.Battle.View
{
    /// <summary>
    /// バトル画面とエンジンの間。エンジンの命令を State / Play の流れに分けて画面に渡し、画面の操作を命令にして返す。
    /// </summary>
    public class UIController : SingletonMonoBehaviour<UIController>
    {
        /// <summary>
        /// SampleAI connects to the same name.
        /// </summary>
        private const string URL = "UI-Engine";

        /// <summary>
        /// 画面に渡す命令。Key は State なら "Name"、Play なら "Prefab" の値
        /// </summary>
        public class ProcessData
        {
            public string Key { get; set; }
            public JSONCommunicateObject Jco { get; set; }
        }

        /// <summary>
        /// エモーション表示の依頼
        /// </summary>
        public class EmotionData
        {
            public GameEngine.ControllerType ControllerType;
            public int EmotionId;
        }

        public Sprite[] EmotionIcons;
        public string[] EmotionIds;
        public Sprite[] CostIcons;
        public Sprite[] TypeIcons;
        public Texture TelopLimitTexture;
        public Texture TelopSpeedTexture;
        public Texture[] TurnTelopTextures;
        [SerializeField]
        private GameObject battlePopWindowPrefab;
        private TurnTimerController turnTimer;

        /// <summary>
        /// 画面のターンの持ち時間
        /// </summary>
        private TurnTimerController TurnTimer
        {
            // Looked up on first use and cached after that.
            get { return turnTimer ?? (turnTimer = FindObjectOfType<TurnTimerController>()); }
        }

        private Communicator communicator;
        /// <summary>
        /// The subjects are private. Other code subscribes through the AsObservable properties, and
        /// only this class pushes values.
        /// </summary>
        private readonly Subject<ProcessData> stateSubject = new Subject<ProcessData>();
        private readonly Subject<ProcessData> playSubject = new Subject<ProcessData>();
        private readonly Subject<Unit> setupComplete = new Subject<Unit>();
        private readonly Subject<Unit> battleSceneFinish = new Subject<Unit>();
        private readonly Subject<string> chargeFinish = new Subject<string>();
        private readonly Subject<GameEngine.ControllerType> cardDrawFinish = new Subject<GameEngine.ControllerType>();
        private readonly Subject<UniRx.Tuple<string, bool>> cardPreview = new Subject<UniRx.Tuple<string, bool>>();
        private readonly Subject<bool> cardPreviewClose = new Subject<bool>();
        private readonly Subject<Unit> playerLose = new Subject<Unit>();
        private readonly Subject<Unit> turnEndSend = new Subject<Unit>();
        private readonly Subject<Unit> cancelGimmick = new Subject<Unit>();
        private readonly Subject<string> sendUseGimmick = new Subject<string>();
        private readonly Subject<string> useGimmickProcess = new Subject<string>();

        /// <summary>
        /// EmotionShowSubject is exposed directly, so any holder can also push into it.
        /// </summary>
        public Subject<EmotionData> EmotionShowSubject { get; } = new Subject<EmotionData>();

        public IObservable<ProcessData> StateProcessAsObservable { get { return stateSubject; } }
        public IObservable<ProcessData> PlayProcessAsObservable { get { return playSubject; } }
        public IObservable<Unit> SetupCompleteAsObservable { get { return setupComplete; } }
        public IObservable<Unit> BattleSceneFinishAsObservable { get { return battleSceneFinish; } }
        public IObservable<string> ChargeFinishAsObservable { get { return chargeFinish; } }
        public IObservable<GameEngine.ControllerType> CardDrawFinishAsObservable { get { return cardDrawFinish; } }
        public IObservable<UniRx.Tuple<string, bool>> CardPreviewAsObservable { get { return cardPreview; } }
        public IObservable<bool> CardPreviewCloseAsObservable { get { return cardPreviewClose; } }
        public IObservable<Unit> PlayerLoseAsObservable { get { return playerLose; } }
        public IObservable<Unit> TurnEndSendAsObservable { get { return turnEndSend; } }
        public IObservable<Unit> CancelGimmickAsObservable { get { return cancelGimmick; } }
        public IObservable<string> SendUseGimmickAsObservable { get { return sendUseGimmick; } }
        public IObservable<string> UseGimmickProcessAsObservable { get { return useGimmickProcess; } }

        /// <summary>
        /// 自分のターンで、エンジンが操作を待っている
        /// </summary>
        public bool IsTurnWait { get; private set; }

        /// <summary>
        /// このターンのターンエンドを送った
        /// </summary>
        public bool isTurnEnd { get; private set; }

        public bool IsShowPopup { get; private set; }

        protected override void OnAwake()
        {
            communicator = Communicator.CreateLocalCommunicator();
            communicator.Connect(URL);
        }

        private void Update()
        {
            while (communicator.HasCommand)
            {
                var jco = new JSONCommunicateObject();
                jco.ConvertFromJson(communicator.GetCommand());
                if (jco.name == "State")
                {
                    OnState(jco);
                }
                else if (jco.name == "Play")
                {
                    IsTurnWait = false;
                    // Any Play command ends the wait for input, so moves tapped while animations
                    // play are ignored.
                    playSubject.OnNext(new ProcessData { Key = jco.GetValue("Prefab"), Jco = jco });
                }
            }
        }

        private void OnState(JSONCommunicateObject jco)
        {
            string key = jco.GetValue("Name");
            switch (key)
            {
                case "Wait":
                    // Continue is sent after the given number of seconds. If this object is
                    // destroyed first, it is never sent.
                    Observable.Timer(TimeSpan.FromSeconds(jco.GetValueToFloat("Time"))).TakeUntilDestroy(gameObject).Subscribe(_ => SendContinue());
                    break;
                case "Setup":
                    // 画面の準備ができたことを知らせ、エンジンを先へ進める
                    setupComplete.OnNext(Unit.Default);
                    // バトルへ移るときの読み込み待ちの画面を終える
                    var fade = FindObjectOfType<global::Revolve.Utility.FadeSceneTransition>();
                    // A scene without the fade is allowed, and Continue is still sent.
                    if (fade != null)
                    {
                        fade.EndSceneLoading();
                    }
                    SendContinue();
                    break;
                case "StartTurn":
                    // Re-arms SetTurnEnd for the new turn.
                    isTurnEnd = false;
                    // 自分のターンの間だけ持ち時間を数える
                    TurnTimer.Reset();
                    TurnTimer.IsUse = GameEngine.Instance.CheckMyObject(jco.GetValue("Player"));
                    break;
                case "Turn":
                    // Only a Turn state for this device's side opens input.
                    IsTurnWait = GameEngine.Instance.CheckMyObject(jco.GetValue("Player"));
                    break;
                default:
                    // Any other state name closes input. Wait, Setup and StartTurn leave the flag
                    // as it was, although Setup clears it through SendContinue.
                    IsTurnWait = false;
                    break;
            }
            // Published after the flags are updated, so subscribers already see IsTurnWait for
            // this state.
            stateSubject.OnNext(new ProcessData { Key = key, Jco = jco });
        }

        private void Send(string name, params string[] keyValues)
        {
            var jco = new JSONCommunicateObject();
            jco.SetName(name);
            // Arguments are read as key/value pairs, and a trailing key without a value is
            // dropped. Example: ("Key", k, "Slot") sets only Key.
            for (int i = 0; i + 1 < keyValues.Length; i += 2)
            {
                jco.SetValue(keyValues[i], keyValues[i + 1]);
            }
            communicator.Send(jco.ConvertToJson());
        }

        public void SendContinue()
        {
            // Sending Continue also closes input.
            IsTurnWait = false;
            Send("Continue");
        }

        /// <summary>
        /// 自分のターンを終える（エンジンが自分の操作を待っている間だけ）
        /// </summary>
        public void SetTurnEnd()
        {
            // 相手のターンには送らない（対戦では相手の画面へ渡ってしまう）
            if (isTurnEnd || !IsTurnWait)
            {
                return;
            }
            // The flags are set before sending, so a second tap in the same turn returns early,
            // and the turn timer stops counting.
            isTurnEnd = true;
            IsTurnWait = false;
            TurnTimer.IsUse = false;
            // The player value is this device's side, as returned by GetControllerType("Mine").
            Send("TurnEnd", "Player", GameEngine.Instance.GetControllerType("Mine").ToString());
            turnEndSend.OnNext(Unit.Default);
        }

        /// <summary>
        /// 手札のカードを場の枠（番号。nullなら空いた最小の枠）に出す
        /// </summary>
        public void PlayCard(string key, string slot = null)
        {
            if (!IsTurnWait)
            {
                return;
            }
            // Cleared before sending, so a repeated tap is ignored until the engine sends the next
            // Turn state.
            IsTurnWait = false;
            Send("PlayCard", "Key", key, "Slot", slot);
        }

        /// <summary>
        /// 場のカードで、相手の場のカード（nullなら相手）を攻撃する
        /// </summary>
        public void Attack(string from, string to)
        {
            if (!IsTurnWait)
            {
                return;
            }
            IsTurnWait = false;
            // A null target becomes an empty To, the same form SampleAI sends for an attack with
            // no target card.
            Send("Attack", "From", from, "To", to ?? string.Empty);
        }

        /// <summary>
        /// 手札のカードの操作（"Charge" チャージ / "SetGimmick" ギミックセット）を送る
        /// </summary>
        public void SendHandCard(string move, string key)
        {
            if (!IsTurnWait)
            {
                return;
            }
            IsTurnWait = false;
            // move is used verbatim as the command name.
            Send(move, "Key", key);
        }

        public void BattleSceneFinish()
        {
            // Subscribers are notified before Continue goes out; ChargeFinish and CardDrawFinish
            // keep the same order.
            battleSceneFinish.OnNext(Unit.Default);
            SendContinue();
        }

        public void ChargeFinish(string host)
        {
            chargeFinish.OnNext(host);
            SendContinue();
        }

        public void CardDrawFinish(GameEngine.ControllerType ctrl)
        {
            cardDrawFinish.OnNext(ctrl);
            SendContinue();
        }

        public void CardPreview(string key, bool isLock)
        {
            // Previews only notify screen subscribers; nothing is sent to the engine.
            cardPreview.OnNext(UniRx.Tuple.Create(key, isLock));
        }

        public void CardPreviewClose(bool force)
        {
            cardPreviewClose.OnNext(force);
        }

        public void PlayerLose()
        {
            // Local notification only.
            playerLose.OnNext(Unit.Default);
        }

        public void UseAutomaticGimmick(string path, string host)
        {
            // The one send that neither needs IsTurnWait nor changes it. useGimmickProcess
            // subscribers hear of it before the engine does.
            useGimmickProcess.OnNext(path);
            Send("UseGimmick", "Path", path, "Host", host);
        }

        public void GimmickCheckExit()
        {
            // The cancel notification goes out first, then Continue.
            cancelGimmick.OnNext(Unit.Default);
            SendContinue();
        }

        public void SendEmotion(GameEngine.ControllerType ctrl, int id)
        {
            // Local only; emotions are not sent to the engine.
            EmotionShowSubject.OnNext(new EmotionData { ControllerType = ctrl, EmotionId = id });
        }

        /// <summary>
        /// 確認の窓を出し、OKならtrueを一つ流す
        /// </summary>
        public IObservable<bool> BattlePopupAsObservable(string title, string msg, string ok, string ng)
        {
            var go = Instantiate(battlePopWindowPrefab);
            // Parented under this object with worldPositionStays false, so the popup keeps its
            // local layout.
            go.transform.SetParent(transform, false);
            // True from this call until the returned sequence completes, errors or is disposed.
            IsShowPopup = true;
            return go.GetComponent<BattlePopWindow>().PopupSetupAsObservable(title, msg, ok, ng)
                .Finally(() => IsShowPopup = false);
        }
    }
}
