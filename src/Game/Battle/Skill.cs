/*
 * Battle steps for hand moves, skills and gimmicks, all reading and writing the shared data tree
 * through the Data manager singleton. HandMove and GimmickCheck move cards between zones and
 * report to the view with JSON commands. SkillRunner builds a skill's steps from a map entry,
 * publishes the card, host, param and description under the "Skill" node, and runs the steps until
 * one waits. SkillStep subclasses read their arguments by filling {0}-style slots from injected
 * accessors such as DataAccessor. A set gimmick carries a Condition value wrapping Timing, which
 * GimmickCheck reads as a boolean.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Command.Communication;
using Core.Data.Value.Accessor;
using Core.DependencyInjection;
using Core.Process;
using Newtonsoft.Json.Linq;

namespace Game.Battle
{
    /// <summary>
    /// 手札の操作：チャージ（手札を素材として墓地へ。ターンに CurDiscardSetCnt 枚まで）と
    /// ギミックセット（ギミックのスキルを持つ手札をギミックの場へ伏せる。ターンに GmkSetCnt 枚まで）
    /// </summary>
    public static class HandMove
    {
        private static Core.Data.Manager Data
        {
            get { return Core.Utility.Singleton<Core.Data.Manager>.Instance; }
        }

        public static bool Move(ProcessingParam param, string turn, string move, string key)
        {
            // The key must be an existing card's three-part path "turn/Hand/slot"; anything else,
            // including a card in another player's hand, is refused with no change.
            var card = key == null ? null : Data.GetObject(key);
            var segments = key == null ? null : key.Split('/');
            if (card == null || segments.Length != 3 || segments[0] != turn || segments[1] != "Hand")
            {
                return false;
            }
            var player = Data.GetObject(turn);
            string id = card.GetValue("DataId").ValueToString();
            var jco = new JSONCommunicateObject();
            jco.SetName("Play");
            if (move == "Charge")
            {
                var count = player.GetValue("CurDiscardSetCnt");
                // Charge needs at least one remaining discard, and the counter is lowered by one
                // before the card moves.
                if (count.ValueToInteger() <= 0)
                {
                    return false;
                }
                count.Overwrite(new Core.Data.Value.Integer(count.ValueToInteger() - 1));
                MoveCard(card, turn + "/Hand/" + segments[2], turn + "/Grave", "Grave");
                jco.SetValue("Prefab", "Charge");
                jco.SetValue("Host", turn);
                // The view receives the card's path under Game/Card, built from its DataId.
                jco.SetValue("Card", "Game/Card/" + id);
            }
            else
            {
                var row = GimmickSkill.Row(card);
                var count = player.GetValue("CurGmkSetCnt");
                // Any move other than Charge must be SetGimmick, on a card that has a gimmick
                // skill row, while CurGmkSetCnt is below GmkSetCnt; for example, a second set with
                // a limit of 1 is refused.
                if (move != "SetGimmick" || row == null || count.ValueToInteger() >= player.GetValue("GmkSetCnt").ValueToInteger())
                {
                    return false;
                }
                // Increment goes through Overwrite, so the counter keeps its own value type.
                count.Increment();
                MoveCard(card, turn + "/Hand/" + segments[2], turn + "/Gimmick", "Gimmick");
                // The row's AutoType and Seal are written onto the card, where GimmickCheck reads
                // the lock.
                card.GetValue("IsAutoGimmick").Overwrite(new Core.Data.Value.Integer(row.AutoType));
                card.GetValue("IsLockGimmick").Overwrite(new Core.Data.Value.Integer(row.Seal));
                // The condition is bound to this card, so it holds only while the card is in the
                // Gimmick state and the current timing matches.
                var timing = new Effect.Condition.Timing();
                timing.InstanceInjection("Card", card);
                card.AddValue("GimmickCondition", new Effect.Condition.Condition(timing));
                jco.SetValue("Prefab", "Caption");
                jco.SetValue("Text", "ギミックをセット");
                jco.SetValue("Card", turn + "/Gimmick/" + id);
            }
            param.communicator.Send(jco.ConvertToJson());
            return true;
        }

        /// <summary>
        /// カードを from から zone（DataId の名前で）へ移し、State を変える
        /// </summary>
        public static void MoveCard(Core.Data.Object card, string from, string zone, string state)
        {
            // The card is removed from its old path before it is added under zone, keyed by
            // DataId; the caller still holds the card object in between.
            Data.RemoveObject(from);
            Data.GetObject(zone).AddObject(card.GetValue("DataId").ValueToString(), card);
            card.GetValue("State").Overwrite(new Core.Data.Value.String(state));
        }
    }

    /// <summary>
    /// カードのギミックのスキルの行（マスターの gimmick_skill）。無ければnull
    /// </summary>
    public static class GimmickSkill
    {
        public static GimmickSkillData Row(Core.Data.Object card)
        {
            // Looks up the rows whose skill_id equals the card's Gimmick value and takes the
            // first; a null or empty result gives null.
            var list = Revolve.DbModels.DbModel.SimpleSelect<GimmickSkillData>("gimmick_skill", "skill_id", card.GetValue("Gimmick").ValueToString());
            return list == null ? null : list.FirstOrDefault();
        }
    }

    /// <summary>
    /// データツリーの道筋（Path）の値を返す。スキルの段の {0}.. を埋める
    /// </summary>
    public class DataAccessor : IAccessor, IObject
    {
        private string path;

        public object Value()
        {
            // Reads the path on every call, so the value reflects the data at that moment.
            return Core.Utility.Singleton<Core.Data.Manager>.Instance.GetValue(path);
        }

        public override string ToString()
        {
            var v = Value();
            // A missing value is written as an empty string instead of failing.
            return v == null ? string.Empty : v.ToString();
        }

        public void ArgumentsInjection(Arguments args)
        {
            path = args.GetValue("Path").ValueToString();
        }

        public void InstanceInjection(string name, object instance) { }
    }

    /// <summary>
    /// スキルの段の共通部分：引数の値の {0}.. を、注入された IAccessor の値で埋めて読む
    /// </summary>
    public abstract class SkillStep : TurnBehavior
    {
        protected Arguments args;
        private readonly List<IAccessor> values = new List<IAccessor>();

        public override void ArgumentsInjection(Arguments args)
        {
            this.args = args;
        }

        public override void InstanceInjection(string name, object instance)
        {
            // Accessors are kept in injection order, which Engine numbers 0, 1 and so on, so they
            // line up with {0}, {1}.
            values.Add((IAccessor)instance);
        }

        protected string Arg(string key)
        {
            // string.Format calls ToString on each accessor, so "{0}" with an accessor for
            // Skill/Target becomes the target's path. Literal braces must be doubled, and a
            // missing key throws.
            return string.Format(args.GetValue(key).ValueToString(), values.ToArray());
        }
    }

    /// <summary>
    /// スキルの見せる段：引数を埋めて "Play" 命令にして送り、続行を待つ（Caption、CardCheck など）
    /// </summary>
    public class SkillPlay : SkillStep
    {
        protected internal override ProcessResult Processing(ProcessingParam param)
        {
            // Sends one Play command whose fields are every argument name followed by its
            // filled-in value.
            return SendAndWait(param, () => Send(param, "Play", args.Keys.SelectMany(k => new[] { k, Arg(k) }).ToArray()));
        }
    }

    /// <summary>
    /// 相手（Host の相手）の場で一番パワーの高いカードを Skill/Target にする。無ければスキルを終える
    /// </summary>
    public class SelectTarget : SkillStep
    {
        protected internal override ProcessResult Processing(ProcessingParam param)
        {
            var anima = Data.GetObject(Opponent(Arg("Host")) + "/Anima");
            // The highest Power wins; on a tie the first card in the zone's order is kept, because
            // the sort is stable.
            var target = anima.GetObjects().OrderByDescending(x => x.GetValue("Power").ValueToInteger()).FirstOrDefault();
            if (target == null)
            {
                // Finish here makes SkillRunner skip the rest of the skill's steps.
                return ProcessResult.Finish;
            }
            // The target is stored under the Skill node as a Game/Card path built from its DataId.
            Data.GetObject("Skill").AddValue("Target", new Core.Data.Value.String("Game/Card/" + target.GetValue("DataId")));
            return ProcessResult.Running;
        }
    }

    /// <summary>
    /// カード（Target）のパワーを Value だけ下げる。0以下なら持ち主の墓地へ送り、"Break" を見せる
    /// </summary>
    public class DamageCard : SkillStep
    {
        protected internal override ProcessResult Processing(ProcessingParam param)
        {
            // When called again while waiting, only the wait continues, so the damage below is not
            // applied twice.
            if (wait)
            {
                return SendAndWait(param, null);
            }
            var card = Data.GetObject(Arg("Target"));
            var power = card.GetValue("Power");
            // Example: a card with Power 3 hit for 5 drops to -2, so it is sent to the grave
            // below.
            power.Overwrite(new Core.Data.Value.Integer(power.ValueToInteger() - int.Parse(Arg("Value"))));
            string owner = card.GetValue("HostName").ValueToString();
            string id = card.GetValue("DataId").ValueToString();
            var anima = Data.GetObject(owner + "/Anima");
            // The slot is found by reference in the owner's Anima zone; a card that is not found
            // there is damaged but not moved.
            string slot = anima.GetObjectKeys().FirstOrDefault(k => anima.GetObject(k) == card);
            if (power.ValueToInteger() > 0 || slot == null)
            {
                return ProcessResult.Running;
            }
            return SendAndWait(param, () =>
            {
                HandMove.MoveCard(card, owner + "/Anima/" + slot, owner + "/Grave", "Grave");
                Send(param, "Play", "Prefab", "Break", "FromPos", "Game/Card/" + id, "ToPos", owner + "/Grave");
                Send(param, "Play", "Prefab", "UpdateUI");
            });
        }
    }

    /// <summary>
    /// Player のライフを Value だけ（MaxLife まで）戻し、"Heal" を見せる
    /// </summary>
    public class HealLife : SkillStep
    {
        protected internal override ProcessResult Processing(ProcessingParam param)
        {
            return SendAndWait(param, () =>
            {
                string player = Arg("Player");
                var life = Data.GetValue(player + "/Life");
                int before = life.ValueToInteger();
                // Example: Life 8, MaxLife 10 and Value 5 give min(10, 13) = 10, and HealValue
                // reports the 2 points actually restored.
                life.Overwrite(new Core.Data.Value.Integer(System.Math.Min(Data.GetValue(player + "/MaxLife").ValueToInteger(), before + int.Parse(Arg("Value")))));
                Send(param, "State", "Name", "Heal", "HealPlayer", player, "HealValue", (life.ValueToInteger() - before).ToString());
            });
        }
    }

    /// <summary>
    /// スキルの処理（スキルのマップの xml_id の段）を、このデータで順に進める。
    /// 使うカード・持ち主・マスターの param・説明を Skill の節に置き、段は IAccessor でそれを読む
    /// </summary>
    public abstract class SkillRunner : TurnBehavior
    {
        private List<Behavior> steps;
        private int index;

        /// <summary>
        /// A skill is in progress while its step list exists; Run clears the list when all steps
        /// are done.
        /// </summary>
        protected bool Running
        {
            get { return steps != null; }
        }

        protected void Begin(SkillMap map, string xmlId, Core.Data.Object card, string param, string desc)
        {
            JToken def;
            // A missing or unknown xml_id leaves Running false and builds nothing.
            if (xmlId == null || !map.Skills.TryGetValue(xmlId, out def))
            {
                return;
            }
            var skill = new Core.Data.Object();
            skill.AddValue("Card", new Core.Data.Value.String("Game/Card/" + card.GetValue("DataId")));
            skill.AddValue("Host", new Core.Data.Value.String(card.GetValue("HostName").ValueToString()));
            skill.AddValue("Param", new Core.Data.Value.String(param));
            skill.AddValue("Desc", new Core.Data.Value.String(desc));
            // Published before the steps run, so accessors can read Card, Host, Param and Desc
            // from it.
            Data.Set("Skill", skill);
            // The steps are created fresh for each run from the map entry, with their JSON args
            // injected at creation, and then Setup is called on each.
            steps = def["steps"].Select(s => (Behavior)Core.Process.Engine.Create((JObject)s)).ToList();
            foreach (var step in steps)
            {
                step.Setup();
            }
            index = 0;
        }

        /// <summary>
        /// 段を進める。止まった段があれば Break、済んだら（段が Finish でも）Running
        /// </summary>
        protected ProcessResult Run(ProcessingParam param)
        {
            while (index < steps.Count)
            {
                var result = steps[index].Processing(param);
                if (result == ProcessResult.Break)
                {
                    return result;
                }
                // A Break returns with the index unchanged, so the same step is retried on the
                // next call; Finish jumps past the last step.
                index = result == ProcessResult.Finish ? steps.Count : index + 1;
            }
            // Clearing the steps ends Running, and removing the Skill node lets the next skill
            // start without the old values.
            steps = null;
            Data.RemoveObject("Skill");
            return ProcessResult.Running;
        }
    }

    /// <summary>
    /// アニマのスキル（場に出たカードの Card の Anima）を、アニマのマップで進める
    /// </summary>
    public class AnimaSkill : SkillRunner
    {
        private string path;

        /// <summary>
        /// 場に出たカードのアニマのスキルが登場時なら、その処理を次にしてtrue
        /// </summary>
        public static bool OnPlay(ProcessingParam param, string path)
        {
            var card = path == null ? null : Data.GetObject(path);
            // Only cards whose TimingA is "登場時" and that have an anima skill row qualify.
            if (card == null || card.GetValue("TimingA").ValueToString() != "登場時" || Row(card) == null)
            {
                return false;
            }
            param.arguments = new Arguments();
            param.arguments.SetValue("Card", new Core.Data.Value.String(path));
            // When the current step returns Finish, Engine starts the Anima process and injects
            // these arguments into its steps, so Card reaches ArgumentsInjection below.
            param.nextProcess = "Anima";
            return true;
        }

        private static AnimaSkillData Row(Core.Data.Object card)
        {
            var list = Revolve.DbModels.DbModel.SimpleSelect<AnimaSkillData>("anima_skill", "skill_id", card.GetValue("Anima").ValueToString());
            return list == null ? null : list.FirstOrDefault();
        }

        public override void ArgumentsInjection(Arguments args)
        {
            // Engine also calls this at creation with the map's args; Card may be absent there,
            // and path then becomes null.
            var v = args.GetValue("Card");
            path = v == null ? null : v.ValueToString();
        }

        protected internal override ProcessResult Processing(ProcessingParam param)
        {
            if (!Running)
            {
                var card = Data.GetObject(path);
                var row = card == null ? null : Row(card);
                // A card without a row, or a skill that cannot begin, ends this step without doing
                // anything.
                if (row == null)
                {
                    return ProcessResult.Running;
                }
                Begin(SkillProcess.Map, row.XmlId, card, row.Params, card.GetValue("DescA").ValueToString());
                if (!Running)
                {
                    return ProcessResult.Running;
                }
            }
            return Run(param);
        }
    }

    /// <summary>
    /// ギミックの発動の確認（Timing の時）。手番のギミックの場にカードがあれば "GimmickCheck" を送り、
    /// 画面の "UseGimmick"（Path）でそのギミックを発動（"PlayGimmick"、スキル、墓地へ、"GimmickEnd"）、
    /// "Continue" で次へ
    /// </summary>
    public class GimmickCheck : SkillRunner
    {
        private string timing;
        private bool ending;

        public override void ArgumentsInjection(Arguments args)
        {
            var v = args.GetValue("Timing");
            // The old value is kept when Timing is absent, because Engine also injects handed-over
            // arguments at process start, and these need not carry Timing.
            if (v != null)
            {
                timing = v.ValueToString();
            }
        }

        protected internal override void Setup()
        {
            base.Setup();
            // ending is reset at each process start so that UseGimmick commands are accepted
            // again.
            ending = false;
        }

        protected internal override ProcessResult Processing(ProcessingParam param)
        {
            string turn = TurnPlayer;
            if (Running)
            {
                // A gimmick skill that is already running is continued first; when it completes,
                // the GimmickEnd state is sent.
                if (Run(param) == ProcessResult.Break)
                {
                    return ProcessResult.Break;
                }
                return End(param);
            }
            if (!wait)
            {
                // Game/Timing is the value that each set gimmick's Timing condition compares
                // against.
                Data.GetObject("Game").SafeGetValue("Timing", "String", "").Overwrite(new Core.Data.Value.String(timing));
                // With no set gimmicks, or when SampleAI.UseGimmick returns false, the check is
                // skipped.
                if (Data.GetObject(turn + "/Gimmick").ObjectCount == 0 || !Assets.Revolve.Scripts.Battle.AI.SampleAI.UseGimmick(turn))
                {
                    return ProcessResult.Running;
                }
                Send(param, "State", "Name", "GimmickCheck", "Time", SROptions.Current.ギミック操作待機時間.ToString(), "Host", turn);
                wait = true;
                return ProcessResult.Break;
            }
            // Commands are taken in order; unusable ones are dropped and the loop reads the next.
            while (param.communicator.HasCommand)
            {
                var jco = new JSONCommunicateObject();
                jco.ConvertFromJson(param.communicator.GetCommand());
                if (jco.name == "Continue")
                {
                    // Continue ends the check whether or not a gimmick was used.
                    wait = ending = false;
                    return ProcessResult.Running;
                }
                string path = jco.GetValue("Path");
                // UseGimmick is accepted only before the end state, and only for a path inside the
                // turn player's own Gimmick zone.
                var card = jco.name != "UseGimmick" || ending || path == null || !path.StartsWith(turn + "/Gimmick/") ? null : Data.GetObject(path);
                var row = card == null ? null : GimmickSkill.Row(card);
                // The condition's text is "True" or "False", which ValueToBoolean parses; a locked
                // gimmick is ignored.
                if (row == null || !card.GetValue("GimmickCondition").ValueToBoolean() || card.GetValue("IsLockGimmick").ValueToBoolean())
                {
                    continue;
                }
                Send(param, "Play", "Prefab", "PlayGimmick");
                // Begin reads the card's DataId and HostName, which the move to the grave leaves
                // unchanged.
                Begin(GimmickProcess.Map, row.XmlId, card, row.Params, card.GetValue("DescG").ValueToString());
                HandMove.MoveCard(card, path, turn + "/Grave", "Grave");
                Send(param, "Play", "Prefab", "UpdateUI");
                // Calling Processing again starts the skill at once through the Running branch; a
                // skill that could not begin goes straight to the end state.
                return Running ? Processing(param) : End(param);
            }
            // No usable command has arrived yet, so the step keeps waiting.
            return ProcessResult.Break;
        }

        /// <summary>
        /// 発動を終え、"GimmickEnd" の続行を待つ
        /// </summary>
        private ProcessResult End(ProcessingParam param)
        {
            // ending makes further UseGimmick commands be ignored until Continue; wait stays set,
            // so the command loop keeps running.
            ending = true;
            Send(param, "State", "Name", "GimmickEnd");
            return ProcessResult.Break;
        }
    }
}

namespace Game.Battle.Effect.Condition
{
    /// <summary>
    /// 条件を値として持つ。真偽で読むと条件を確かめる
    /// </summary>
    public class Condition : Core.Data.Value.Object
    {
        private readonly IModule module;

        public Condition(IModule module)
        {
            this.module = module;
        }

        public override string ValueToString()
        {
            // The condition is evaluated on every read, so its value follows the current data.
            return module.Check().ToString();
        }

        /// <summary>
        /// Writes are ignored, so the stored condition cannot be replaced by a plain value.
        /// </summary>
        public override void Overwrite(Core.Data.Value.Object src) { }

        public override Core.Data.Value.Object Clone()
        {
            // Clones share this instance and its module.
            return this;
        }
    }

    /// <summary>
    /// 伏せたギミック（Card）の発動の時（TimingG）が、今の時（Game/Timing）と同じなら満たす
    /// </summary>
    public class Timing : IModule
    {
        private Core.Data.Object card;

        public bool Check()
        {
            var now = Core.Utility.Singleton<Core.Data.Manager>.Instance.GetValue("Game/Timing");
            // Example: after GimmickCheck writes Game/Timing, a card still in the Gimmick state
            // whose TimingG equals that value passes; once the card is moved to the grave, it no
            // longer passes.
            return card.GetValue("State").ValueToString() == "Gimmick" && now != null && card.GetValue("TimingG").ValueToString() == now.ValueToString();
        }

        public void InstanceInjection(string name, object instance)
        {
            // HandMove binds the card here when the card is set as a gimmick.
            card = (Core.Data.Object)instance;
        }

        public void ArgumentsInjection(Arguments args) { }
    }
}
