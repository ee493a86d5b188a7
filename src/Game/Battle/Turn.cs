/*
 * Steps of a battle turn, run by the process system. Each Processing call returns Break to be
 * called again, Running to move to the next step, or Finish after setting param.nextProcess to
 * jump to a named process. A step sends JSON commands to the view through param.communicator and
 * then pauses until a "Continue" comes back, which is tracked by the shared wait flag. All game
 * state lives in the shared data tree under paths such as "PlayerOne/Hand" or
 * "BattleTemp/AttackAnimaPos", and each step reads and rewrites it in place.
 */
using Core.Command.Communication;
using Core.Process;
using Revolve.Utility.MonoBehaviour;

namespace Game.Battle
{
    /// <summary>
    /// ターンの段の共通部分：データツリー、命令の送信、続行待ち、勝敗の処理名
    /// </summary>
    public abstract class TurnBehavior : Behavior
    {
        /// <summary>
        /// True from the moment a step sends its command until its "Continue" arrives. Setup clears
        /// it so that a reused step starts by sending again.
        /// </summary>
        protected bool wait;

        protected static Core.Data.Manager Data
        {
            get { return Core.Utility.Singleton<Core.Data.Manager>.Instance; }
        }

        protected static GameEngine Engine
        {
            get { return SingletonMonoBehaviour<GameEngine>.Instance; }
        }

        protected static string TurnPlayer
        {
            get { return Data.GetValue("Game/TurnPlayer").ValueToString(); }
        }

        protected internal override void Setup()
        {
            base.Setup();
            wait = false;
            // Clearing sends makes SendEachAndWait rebuild its queue the next time the step runs.
            sends = null;
        }

        protected static void Send(ProcessingParam param, string name, params string[] keyValues)
        {
            var jco = new JSONCommunicateObject();
            jco.SetName(name);
            // keyValues is read as alternating key and value. With an odd count, the last key has
            // no value and is dropped, because i + 1 must stay in range.
            for (int i = 0; i + 1 < keyValues.Length; i += 2)
            {
                jco.SetValue(keyValues[i], keyValues[i + 1]);
            }
            param.communicator.Send(jco.ConvertToJson());
        }

        /// <summary>
        /// 届いた命令を読み、"Continue" があればtrue（他の命令は捨てる）
        /// </summary>
        protected static bool ReadContinue(ProcessingParam param)
        {
            // Commands are consumed as they are read. Anything before the "Continue" is lost, and
            // anything after it stays queued for the next call.
            while (param.communicator.HasCommand)
            {
                var jco = new JSONCommunicateObject();
                jco.ConvertFromJson(param.communicator.GetCommand());
                if (jco.name == "Continue")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// loser が負けたときの処理名（自分から見て "Lose" か "Win"）
        /// </summary>
        protected static string ResultProcess(string loser)
        {
            // CheckMyObject on the loser sets the viewpoint: if the losing side is this client's
            // own, the next process is "Lose", otherwise it is "Win".
            return Engine.CheckMyObject(loser) ? "Lose" : "Win";
        }

        /// <summary>
        /// ギブアップかライフ0で勝敗が決まっていれば、その処理名を次にしてtrue
        /// </summary>
        protected static bool CheckEnd(ProcessingParam param)
        {
            // Giveup is checked first, so it takes priority over a life of 0 in the same check.
            if (!string.IsNullOrEmpty(Engine.GiveupControllerType))
            {
                Engine.ButtleEndType = GameEngine.ButtleEndTypeEnum.Giveup;
                param.nextProcess = ResultProcess(Engine.GiveupControllerType);
                return true;
            }
            // The entries are checked in order, so if both lives are at 0 the first entry is named
            // the loser.
            foreach (GameEngine.ControllerType c in new[] { Engine.ControllerName, Engine.GetControllerType("Op") })
            {
                if (Data.GetValue(c + "/Life").ValueToInteger() <= 0)
                {
                    Engine.ButtleEndType = GameEngine.ButtleEndTypeEnum.LifeBeat;
                    param.nextProcess = ResultProcess(c.ToString());
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 相手の名前（PlayerOne なら PlayerTwo）
        /// </summary>
        protected static string Opponent(string player)
        {
            // Every name that does not map to PlayerOne gives PlayerOne.
            return Engine.GetControllerType(player) == GameEngine.ControllerType.PlayerOne ? GameEngine.ControllerType.PlayerTwo.ToString() : GameEngine.ControllerType.PlayerOne.ToString();
        }

        /// <summary>
        /// 続行を待つ段：最初に命令を送り、"Continue" が届いたら次へ
        /// </summary>
        protected ProcessResult SendAndWait(ProcessingParam param, System.Action send)
        {
            // On the first call the send action runs once, the step is marked as waiting, and it
            // yields. Later calls only poll for "Continue".
            if (!wait)
            {
                send();
                wait = true;
                return ProcessResult.Break;
            }
            if (ReadContinue(param))
            {
                wait = false;
                // Running with wait cleared lets the process move on and leaves the step ready to
                // send again if it is reused.
                return ProcessResult.Running;
            }
            return ProcessResult.Break;
        }

        /// <summary>
        /// Queue of pending send actions, built once per run. Null means it has not been built yet
        /// or the run has finished.
        /// </summary>
        private System.Collections.Generic.Queue<System.Action> sends;

        /// <summary>
        /// 続行を待ちながら順に送る段：送るものを最初に作り、一つ送るごとに "Continue" を待つ
        /// </summary>
        protected ProcessResult SendEachAndWait(ProcessingParam param, System.Func<System.Collections.Generic.IEnumerable<System.Action>> build)
        {
            if (sends == null)
            {
                // build runs only on the first call, so values it reads up front, such as
                // positions and powers, are fixed then, even though each queued action runs later.
                sends = new System.Collections.Generic.Queue<System.Action>(build());
            }
            if (wait && !ReadContinue(param))
            {
                return ProcessResult.Break;
            }
            // Example with three actions: call 1 sends the first and waits, and each later
            // "Continue" sends the next one. After the third "Continue" the queue is empty, wait
            // becomes false and Running is returned.
            wait = sends.Count > 0;
            if (!wait)
            {
                sends = null;
                return ProcessResult.Running;
            }
            sends.Dequeue()();
            return ProcessResult.Break;
        }
    }

    /// <summary>
    /// ターンの始め：ターン数を進め、手番のカードの攻撃回数を戻し、"StartTurn" を見せる
    /// </summary>
    public class TurnStart : TurnBehavior
    {
        protected internal override ProcessResult Processing(ProcessingParam param)
        {
            return SendAndWait(param, () =>
            {
                string turn = TurnPlayer;
                Data.GetValue("Game/TurnCount").Increment();
                var player = Data.GetObject(turn);
                // SafeGetValue gives the per-turn attack count a default if it is missing, and it
                // is then reset to 0 for the new turn.
                player.GetObject("System").SafeGetValue("TurnAttackCount", "Integer", "0").Overwrite(new Core.Data.Value.Integer(0));
                // The discard allowance is copied from the base DiscardSetCnt, while gimmick sets
                // restart at 0.
                player.GetValue("CurDiscardSetCnt").Overwrite(player.GetValue("DiscardSetCnt"));
                player.GetValue("CurGmkSetCnt").Overwrite(new Core.Data.Value.Integer(0));
                var anima = player.GetObject("Anima");
                foreach (var key in anima.GetObjectKeys())
                {
                    var card = anima.GetObject(key);
                    // Each card on the field gets its per-turn attacks back from AtkCount.
                    card.GetValue("CurAtkCount").Overwrite(card.GetValue("AtkCount"));
                }
                Send(param, "State", "Name", "StartTurn", "Player", turn);
            });
        }
    }

    /// <summary>
    /// 手番が山札の先頭を一枚引く。山札が無ければその者の負け（デッキ切れ）
    /// </summary>
    public class Draw : TurnBehavior
    {
        protected internal override ProcessResult Processing(ProcessingParam param)
        {
            string turn = TurnPlayer;
            var library = Data.GetObject(turn + "/Library");
            // The empty-library check runs only before the draw is sent. Once the step is waiting,
            // the card has already moved, so a library emptied by this draw does not end the game
            // here.
            if (!wait && library.ObjectCount == 0)
            {
                Engine.ButtleEndType = GameEngine.ButtleEndTypeEnum.LibraryEmpty;
                param.nextProcess = ResultProcess(turn);
                return ProcessResult.Finish;
            }
            return SendAndWait(param, () =>
            {
                // Only the first key from GetObjectKeys is moved, because of the break. The key
                // order is treated as the top of the library.
                foreach (var key in library.GetObjectKeys())
                {
                    var card = library.GetObject(key);
                    library.RemoveObject(key);
                    Data.GetObject(turn + "/Hand").AddObject(key, card);
                    card.GetValue("State").Overwrite(new Core.Data.Value.String("Hand"));
                    break;
                }
                Send(param, "Play", "Prefab", "Draw", "Player", turn);
            });
        }
    }

    /// <summary>
    /// 手番の操作を待つ。"PlayCard" で手札を場の空いた枠へ出し（登場時のスキルがあればその処理へ）、
    /// "Charge" / "SetGimmick" で手札をチャージ・ギミックセットし、"Attack" で攻撃の処理へ、"TurnEnd" で次へ。
    /// 始めと続行が届いたときに、ギブアップかライフ0で勝敗が決まっていればその処理で終える
    /// </summary>
    public class TurnMain : TurnBehavior
    {
        /// <summary>
        /// 場のアニマの枠の数（1〜5。3が真ん中）
        /// </summary>
        public const int AnimaSlots = 5;

        /// <summary>
        /// True after a successful non-attack operation until its "Continue" arrives. While it is
        /// set, new operations and TurnEnd are ignored.
        /// </summary>
        private bool playing;
        /// <summary>
        /// 出したカードの場の道筋（登場時のスキル用）
        /// </summary>
        private string played;

        protected internal override void Setup()
        {
            base.Setup();
            playing = false;
        }

        protected internal override ProcessResult Processing(ProcessingParam param)
        {
            string turn = TurnPlayer;
            // On the first call the step checks for game end, then shows the "Turn" state and
            // waits for operations.
            if (!wait)
            {
                if (CheckEnd(param))
                {
                    return ProcessResult.Finish;
                }
                Send(param, "State", "Name", "Turn", "Player", turn);
                wait = true;
                return ProcessResult.Break;
            }
            while (param.communicator.HasCommand)
            {
                var jco = new JSONCommunicateObject();
                jco.ConvertFromJson(param.communicator.GetCommand());
                switch (jco.name)
                {
                    case "TurnEnd":
                        // TurnEnd is accepted only from the turn player and only when no operation
                        // is in progress.
                        if (!playing && jco.GetValue("Player") == turn)
                        {
                            wait = false;
                            return ProcessResult.Running;
                        }
                        break;
                    case "PlayCard":
                    case "Attack":
                    case "Charge":
                    case "SetGimmick":
                        if (playing)
                        {
                            break;
                        }
                        played = null;
                        // A successful Attack jumps straight to the "Attack" process (Finish).
                        // Other operations have already sent an animation and wait for it through
                        // playing (Break).
                        if (jco.name == "Attack" ? Attack(param, turn, jco.GetValue("From"), jco.GetValue("To"))
                            : jco.name == "PlayCard" ? PlayCard(param, turn, jco.GetValue("Key"), jco.GetValue("Slot")) : HandMove.Move(param, turn, jco.name, jco.GetValue("Key")))
                        {
                            playing = jco.name != "Attack";
                            return playing ? ProcessResult.Break : ProcessResult.Finish;
                        }
                        // できない操作なら、また操作を待つ
                        Send(param, "State", "Name", "Turn", "Player", turn);
                        break;
                    case "Continue":
                        if (CheckEnd(param))
                        {
                            return ProcessResult.Finish;
                        }
                        // played is cleared before each operation and set only by PlayCard, so it
                        // is null after Charge or SetGimmick.
                        if (playing && AnimaSkill.OnPlay(param, played))
                        {
                            // 登場時のスキルの処理へ
                            return ProcessResult.Finish;
                        }
                        if (playing)
                        {
                            // カードを出し終えたら、また操作を待つ
                            playing = false;
                            Send(param, "State", "Name", "Turn", "Player", turn);
                        }
                        break;
                }
            }
            return ProcessResult.Break;
        }

        /// <summary>
        /// 手番の手札のカードを、場の空いた枠（指定が無ければ最小の番号の枠）へ出す
        /// </summary>
        private bool PlayCard(ProcessingParam param, string turn, string key, string slot)
        {
            var card = key == null ? null : Data.GetObject(key);
            var segments = key == null ? null : key.Split('/');
            // The key must be a three-part hand path of the turn player, for example
            // "PlayerOne/Hand/12". segments[2] is then the hand key removed below.
            if (card == null || segments.Length != 3 || segments[0] != turn || segments[1] != "Hand")
            {
                return false;
            }
            var anima = Data.GetObject(turn + "/Anima");
            int n = 1;
            // An explicit slot must parse, be at least 1 and be empty, and n then becomes that
            // slot. Without a slot, n starts at 1.
            if (slot != null && (!int.TryParse(slot, out n) || n < 1 || anima.GetObject(slot) != null))
            {
                return false;
            }
            // The loop walks up from n to the first free slot. For example, with slots 1 and 2
            // taken and no slot given, n becomes 3. With an explicit free slot the loop does not
            // move.
            while (anima.GetObject(n.ToString()) != null)
            {
                n++;
            }
            // If slots 1 to 5 are all taken, n reaches 6 and the play fails. An explicit empty
            // slot above 5 fails here too.
            if (n > AnimaSlots)
            {
                return false;
            }
            Data.GetObject(turn + "/Hand").RemoveObject(segments[2]);
            anima.AddObject(n.ToString(), card);
            card.GetValue("State").Overwrite(new Core.Data.Value.String("Field"));
            // A card just played has no attacks left this turn. TurnStart restores them from
            // AtkCount.
            card.GetValue("CurAtkCount").Overwrite(new Core.Data.Value.Integer(0));
            played = turn + "/Anima/" + n;
            Send(param, "Play", "Prefab", "PlayCard", "Key", played);
            return true;
        }

        /// <summary>
        /// 手番の場のカードで、まだ攻撃でき、このターンの攻撃の数が上限に届いていなければ、
        /// 相手の場のカード（To が空なら相手へ直接）への攻撃の処理を引数つきで次にする
        /// </summary>
        private static bool Attack(ProcessingParam param, string turn, string from, string to)
        {
            var attacker = from == null ? null : Data.GetObject(from);
            var system = Data.GetObject(turn + "/System");
            // The attacker must exist on the turn player's field and have CurAtkCount above 0, and
            // TurnAttackCount must be below RestrictAttackAnima. For example, a limit of 2 with 2
            // attacks already made is rejected.
            if (attacker == null || !from.StartsWith(turn + "/Anima/") || attacker.GetValue("CurAtkCount").ValueToInteger() <= 0
                || system.GetValue("TurnAttackCount").ValueToInteger() >= system.GetValue("RestrictAttackAnima").ValueToInteger())
            {
                return false;
            }
            // A target, when given, must be an existing card on the opponent's field. A null or
            // empty To means a direct attack.
            if (!string.IsNullOrEmpty(to) && (!to.StartsWith(Opponent(turn) + "/Anima/") || Data.GetObject(to) == null))
            {
                return false;
            }
            var args = new Core.DependencyInjection.Arguments();
            args.SetValue("From", new Core.Data.Value.String(from));
            // A null To is stored as an empty string, so the Attack process always receives a
            // string.
            args.SetValue("To", new Core.Data.Value.String(to ?? string.Empty));
            param.arguments = args;
            param.nextProcess = "Attack";
            return true;
        }
    }

    /// <summary>
    /// 攻撃の決着。直接攻撃なら相手のライフを攻撃するカードのパワーだけ下げる。
    /// カード同士ならパワーの高い方が勝ち、負けたカードは持ち主の墓地へ（同じなら両方）。
    /// 決着を見せ（"Battle"）、ダメージ（"Damage"）か破壊（"Break"）を見せてから、攻撃の一時データを捨てる
    /// </summary>
    public class Clash : TurnBehavior
    {
        protected internal override ProcessResult Processing(ProcessingParam param)
        {
            // The queue is built once, and each of its actions waits for its own "Continue". The
            // cleanup below runs only when the whole queue is done.
            var result = SendEachAndWait(param, () => Build(param));
            if (result == ProcessResult.Running)
            {
                // 場に残ったカードの State を戻す
                foreach (var key in new[] { "BattleTemp/AttackAnima", "BattleTemp/DamageAnima" })
                {
                    var card = Data.GetObject(key);
                    // A card broken in this clash already has State "Grave", so only survivors
                    // still marked "BattleAnima" go back to "Field".
                    if (card != null && card.GetValue("State").ValueToString() == "BattleAnima")
                    {
                        card.GetValue("State").Overwrite(new Core.Data.Value.String("Field"));
                    }
                }
                // The temporary data is dropped after the state reset, because the reset reads the
                // cards through BattleTemp.
                AttackEndProc.End();
            }
            return result;
        }

        private static System.Collections.Generic.IEnumerable<System.Action> Build(ProcessingParam param)
        {
            string from = Data.GetValue("BattleTemp/AttackAnimaPos").ValueToString();
            var attacker = Data.GetObject(from);
            // Power is read when the queue is built, and the direct-damage action uses that value.
            int power = attacker.GetValue("Power").ValueToInteger();
            var sends = new System.Collections.Generic.List<System.Action>();
            sends.Add(() => Send(param, "Play", "Prefab", "Caption", "Text", "攻撃！", "Card", from));
            if (Data.GetValue("BattleTemp/AttackType").ValueToString() == "Direct")
            {
                string op = Opponent(from.Split('/')[0]);
                sends.Add(() => Send(param, "Play", "Prefab", "Battle", "AttackWin", "True", "DamageWin", "False", "AttackAnima", from, "DamageAnima", op));
                sends.Add(() =>
                {
                    var life = Data.GetValue(op + "/Life");
                    // Life is clamped at 0. For example, life 3 and power 5 gives 0, while the
                    // reported DamageValue is still 5.
                    life.Overwrite(new Core.Data.Value.Integer(System.Math.Max(0, life.ValueToInteger() - power)));
                    Send(param, "State", "Name", "Damage", "DamagePlayer", op, "DamageValue", power.ToString(), "Invincible", "False");
                });
                return sends;
            }
            string to = Data.GetValue("BattleTemp/DamageAnimaPos").ValueToString();
            var defender = Data.GetObject(to);
            int defence = defender.GetValue("Power").ValueToInteger();
            // On a tie, AttackWin and DamageWin are both "False".
            sends.Add(() => Send(param, "Play", "Prefab", "Battle", "AttackWin", (power > defence).ToString(), "DamageWin", (defence > power).ToString(), "AttackAnima", from, "DamageAnima", to));
            // How losers are chosen: power 5 against defence 3 breaks only the defender, 3 against
            // 5 breaks only the attacker, and 4 against 4 breaks both, attacker first.
            foreach (var loser in new[] { defence >= power ? from : null, power >= defence ? to : null })
            {
                if (loser != null)
                {
                    sends.Add(() => Break(param, loser));
                }
            }
            return sends;
        }

        /// <summary>
        /// 場のカードを持ち主の墓地へ移し、"Break" を送る
        /// </summary>
        private static void Break(ProcessingParam param, string path)
        {
            var card = Data.GetObject(path);
            // The first path segment is the owner, for example "PlayerTwo/Anima/2" gives
            // "PlayerTwo". In the grave the card is keyed by its DataId, not by the slot key.
            string owner = path.Split('/')[0];
            string id = card.GetValue("DataId").ValueToString();
            Data.RemoveObject(path);
            Data.GetObject(owner + "/Grave").AddObject(id, card);
            card.GetValue("State").Overwrite(new Core.Data.Value.String("Grave"));
            Send(param, "Play", "Prefab", "Break", "FromPos", "Game/Card/" + id, "ToPos", owner + "/Grave");
            // 墓地の枚数の表示を更新させる（続行は待たない）
            Send(param, "Play", "Prefab", "UpdateUI");
        }
    }

    /// <summary>
    /// 勝敗の文字を見せる。Loser（Mine / Op）の名前を添える
    /// </summary>
    public class GameEndCaption : TurnBehavior
    {
        private string loser;

        public override void ArgumentsInjection(Core.DependencyInjection.Arguments args)
        {
            var v = args.GetValue("Loser");
            // If Loser is missing, loser stays null and an empty name is shown.
            loser = v == null ? null : v.ValueToString();
        }

        protected internal override ProcessResult Processing(ProcessingParam param)
        {
            return SendAndWait(param, () =>
            {
                string name = loser == null ? string.Empty : Data.GetValue(Engine.GetControllerType(loser) + "/Name").ValueToString();
                Send(param, "Play", "Prefab", "GameEndCaption", "Text", name);
            });
        }
    }

    /// <summary>
    /// ターンの終わりの判定：ギブアップ・ライフ0・リミットターンで勝敗の処理へ、さもなくば手番を替える
    /// </summary>
    public class Judge : TurnBehavior
    {
        protected internal override ProcessResult Processing(ProcessingParam param)
        {
            if (CheckEnd(param))
            {
                return ProcessResult.Finish;
            }
            int limit = Engine.BattleData.LimitTurn;
            // A LimitTurn of 0 or less means no limit. With a limit of 20, the game ends in a draw
            // once TurnCount reaches 20. TurnStart increments that count.
            if (limit > 0 && Data.GetValue("Game/TurnCount").ValueToInteger() >= limit)
            {
                Engine.ButtleEndType = GameEngine.ButtleEndTypeEnum.TurnLimit;
                param.nextProcess = "DrawGame";
                return ProcessResult.Finish;
            }
            string next = Opponent(TurnPlayer);
            // Game/Turn is pointed at the next player's object and TurnPlayer is switched, so the
            // following steps act for that player.
            Data.RemoveObject("Game/Turn");
            Data.GetObject("Game").AddObject("Turn", Data.GetObject(next));
            Data.GetValue("Game/TurnPlayer").Overwrite(new Core.Data.Value.String(next));
            return ProcessResult.Running;
        }
    }
}
