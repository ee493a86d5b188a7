/*
 * Tutorial steps that run in the process flow alongside the battle. Each one polls with "Repeat"
 * while it waits and throws away any other incoming commands. TutorialGuide pauses the battle
 * engine and the turn timer, shows a text and a tap effect on a card or named object, and resumes
 * everything after that spot is tapped once. TutorialMove listens on its own "UI-Engine"
 * connection and, when the battle shows the opponent's turn, sends one scripted operation as that
 * opponent.
 */
using Core.Command.Communication;
using Core.DependencyInjection;
using Core.Process;
using Revolve.Utility.MonoBehaviour;
using UniRx;
using UniRx.Triggers;

namespace Game.Battle
{
    /// <summary>
    /// チュートリアルの始め："Entry" を送り、BattleTutorialの準備ができて "Continue" が届いたら次へ
    /// </summary>
    public class TutorialEntry : TurnBehavior
    {
        protected internal override ProcessResult Processing(ProcessingParam param)
        {
            return SendAndWait(param, () => Send(param, "Entry"));
        }
    }

    /// <summary>
    /// 操作の案内：自分の操作待ちになったらバトルのエンジンを止め、説明（Text）を出し、
    /// カード（Card：データの道筋。手札なら先頭）か物（Tap：道筋）の位置にタップエフェクトを置いて、
    /// タップ防止の板を出す。そこがタップされたら片付けてエンジンを戻す。待つ間は "Repeat" で呼び直してもらう
    /// </summary>
    public class TutorialGuide : TurnBehavior
    {
        private Arguments args;
        private bool tapped;
        private UnityEngine.GameObject effect;
        private bool timerUse;

        private static TurnTimerController TurnTimer
        {
            get { return UnityEngine.Object.FindObjectOfType<TurnTimerController>(); }
        }

        public override void ArgumentsInjection(Arguments args)
        {
            this.args = args;
        }

        protected static BattleTutorial Tutorial
        {
            get { return SingletonMonoBehaviour<BattleTutorial>.Instance; }
        }

        private string Arg(string key)
        {
            var v = args.GetValue(key);
            return v == null ? null : v.ValueToString();
        }

        protected internal override ProcessResult Processing(ProcessingParam param)
        {
            // Incoming commands are discarded on every call, so progress depends only on this
            // step's own flags.
            while (param.communicator.HasCommand)
            {
                param.communicator.GetCommand();
            }
            if (!wait)
            {
                // Until the UI is waiting for this player's input, nothing is shown and the step
                // asks to be called again.
                if (!Assets.Revolve.Scripts.Battle.View.UIController.Instance.IsTurnWait)
                {
                    Send(param, "Repeat");
                    return ProcessResult.Break;
                }
                Guide();
                wait = true;
            }
            // tapped is set by the click subscription made in Guide, which can fire between calls.
            if (!tapped)
            {
                Send(param, "Repeat");
                return ProcessResult.Break;
            }
            UnityEngine.Object.Destroy(effect);
            SingletonMonoBehaviour<BattleInfoView>.Instance.Close();
            // This restores the timer setting saved in Guide, so Guide must have run before this
            // cleanup.
            TurnTimer.IsUse = timerUse;
            Tutorial.SetPlaneCollision(false);
            Tutorial.ResumeEngine();
            wait = false;
            // Both flags are cleared so the same step can run another guide.
            tapped = false;
            return ProcessResult.Running;
        }

        private void Guide()
        {
            var tutorial = Tutorial;
            tutorial.StopEngine();
            // 案内を待つ間は持ち時間を数えない
            timerUse = TurnTimer.IsUse;
            TurnTimer.IsUse = false;
            // 案内の文は手順が済むまで出したまま（時間0）
            SingletonMonoBehaviour<BattleInfoView>.Instance.ShowBattleLog("チュートリアル", Arg("Text"), BattleLogView.BattleIconEnum.None, BattleLogView.BattleTitleIconEnum.None, 0);
            System.Action<SPFX.SPFXInstance> placed = e => effect = e.gameObject;
            UnityEngine.Component target;
            string path = Arg("Card");
            if (path != null)
            {
                var card = Data.GetObject(path);
                // A path ending in "/Hand" points at the hand container, so its first child card
                // is targeted instead.
                if (path.EndsWith("/Hand"))
                {
                    foreach (var key in card.GetObjectKeys())
                    {
                        card = card.GetObject(key);
                        break;
                    }
                }
                var obj = SingletonMonoBehaviour<ObjectController>.Instance.GetCardObject(card);
                target = obj;
                // The effect object arrives later through the coroutine callback, and placed
                // stores it so it can be destroyed after the tap.
                tutorial.StartCoroutine(tutorial.GetTapEffect(obj, placed));
            }
            else
            {
                // When there is no Card argument, Tap must name a scene object that
                // GameObject.Find can locate.
                target = UnityEngine.GameObject.Find(Arg("Tap")).transform;
                tutorial.StartCoroutine(tutorial.GetTapEffect(target.transform.position, placed));
            }
            // Take(1) counts only the first click and ends the subscription after it.
            target.OnPointerClickAsObservable().Take(1).Subscribe(_ => tapped = true);
            // The plane collision stays on until the tap, and it is switched off in the cleanup
            // above.
            tutorial.SetPlaneCollision(true);
        }
    }

    /// <summary>
    /// 相手（CPU）の操作：相手の操作待ちになったら、引数の Name の命令を残りの引数の値つきでバトルへ送る
    /// </summary>
    public class TutorialMove : TurnBehavior
    {
        private Arguments args;
        private Communicator battle;

        public override void ArgumentsInjection(Arguments args)
        {
            this.args = args;
        }

        protected internal override ProcessResult Processing(ProcessingParam param)
        {
            while (param.communicator.HasCommand)
            {
                param.communicator.GetCommand();
            }
            // The connection is opened on the first call and kept across Repeat calls until the
            // move is sent.
            if (battle == null)
            {
                battle = Communicator.CreateLocalCommunicator();
                battle.Connect("UI-Engine");
            }
            while (battle.HasCommand)
            {
                var jco = new JSONCommunicateObject();
                jco.ConvertFromJson(battle.GetCommand());
                // Only a "Turn" state whose Player is not this client's own triggers the move.
                // Other commands on this connection are dropped.
                if (jco.name == "State" && jco.GetValue("Name") == "Turn" && !Engine.CheckMyObject(jco.GetValue("Player")))
                {
                    var move = new JSONCommunicateObject();
                    // "Name" becomes the command name and every other argument becomes a value.
                    // For example, Name=Attack, From=PlayerTwo/Anima/1 and To empty gives an
                    // "Attack" command carrying From and To.
                    foreach (var key in args.Keys)
                    {
                        if (key == "Name")
                        {
                            move.SetName(args.GetValue(key).ValueToString());
                        }
                        else
                        {
                            move.SetValue(key, args.GetValue(key).ValueToString());
                        }
                    }
                    battle.Send(move.ConvertToJson());
                    // Dropping the reference means a later run of this step opens a new
                    // connection.
                    battle = null;
                    return ProcessResult.Running;
                }
            }
            Send(param, "Repeat");
            return ProcessResult.Break;
        }
    }
}
