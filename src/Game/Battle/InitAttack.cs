/*
 * Battle steps that stage an attack through a shared data object stored in Manager under
 * BattleTemp. InitAttack records which anima keys each player holds. SetAttackAnima marks the
 * attacker and an optional defender, stores them in BattleTemp, tells the view to enter the Battle
 * state and waits for a Continue reply. MoveAttackAnima counts the attack and lowers the
 * attacker's remaining attack count. Both of these later steps call AttackEndProc.CheckField
 * first, and when it fails they end the attack and return Finish.
 */
using Core.Command.Communication;
using Core.Data.Value;
using Core.DependencyInjection;
using Core.Process;

namespace Game.Battle
{
    public class InitAttack : Behavior
    {
        protected internal override ProcessResult Processing(ProcessingParam param)
        {
            ProcessResult ret = ProcessResult.Running;

            // BattleTemp is created and registered when missing, so the steps that follow can read
            // it.
            Core.Data.Object battle = Core.Utility.Singleton<Core.Data.Manager>.Instance.GetObject("BattleTemp");
            if (battle == null)
            {
                battle = new Core.Data.Object();
                Core.Utility.Singleton<Core.Data.Manager>.Instance.Set("BattleTemp", battle);
            }
            {
                SetAnimaList(GameEngine.ControllerType.PlayerOne.ToString());
                SetAnimaList(GameEngine.ControllerType.PlayerTwo.ToString());
            }
            // Always Running; this step never breaks or finishes on its own.
            return ret;
        }

        /// <summary>
        /// Writes the child keys of the object at path/Anima into BattleTemp as one comma-separated
        /// string. The value is named path followed directly by Animas, with no separator.
        /// </summary>
        private void SetAnimaList(string path)
        {
            Core.Data.Object battle = Core.Utility.Singleton<Core.Data.Manager>.Instance.GetObject("BattleTemp");
            if (battle == null)
            {
                battle = new Core.Data.Object();
                Core.Utility.Singleton<Core.Data.Manager>.Instance.Set("BattleTemp", battle);
            }
            Core.Data.Object anima = Core.Utility.Singleton<Core.Data.Manager>.Instance.GetObject(path+"/Anima") ;
            //Set Anima
            Core.Data.Value.Object animas = battle.GetValue(path + "Animas");
            if (animas == null)
            {
                animas = new Core.Data.Value.String(string.Empty);
                battle.AddValue(path + "Animas", animas);
            }
            // For example, keys A1 and A2 under PlayerOne/Anima give PlayerOneAnimas = "A1,A2",
            // and no keys give an empty string. The value is created empty first so Overwrite
            // always has a target.
            animas.Overwrite(new Core.Data.Value.String(string.Join(",", anima.GetObjectKeys())));
        }
    }

    public class SetAttackAnima : Behavior
    {
        /// <summary>
        /// Both hold Manager paths taken from the From and To arguments. A missing or empty To
        /// means a direct attack with no defender.
        /// </summary>
        private string from;
        private string to;

        private bool wait;

        protected internal override void Setup()
        {
            base.Setup();
            wait = false;
        }

        protected internal override ProcessResult Processing(ProcessingParam param)
        {
            ProcessResult ret = ProcessResult.Running;

            if (wait)
            {
                if (param.communicator.HasCommand)
                {
                    string buff = param.communicator.GetCommand();
                    JSONCommunicateObject cmd = new JSONCommunicateObject();
                    cmd.ConvertFromJson(buff);

                    // Only Continue clears wait; other replies are consumed and ignored, so the
                    // step keeps waiting. Once wait is cleared, a further call runs the staging
                    // branch again.
                    if(cmd.name == "Continue")
                    {
                        ret = ProcessResult.Running;
                        wait = false;
                    }
                }
            }
            else
            {
                Core.Data.Object battle = Core.Utility.Singleton<Core.Data.Manager>.Instance.GetObject("BattleTemp");
                if (battle == null)
                {
                    battle = new Core.Data.Object();
                    Core.Utility.Singleton<Core.Data.Manager>.Instance.Set("BattleTemp", battle);
                }
                {
                    // When the field check fails, the attack is ended here before any state or
                    // BattleTemp entry is written.
                    if (!AttackEndProc.CheckField())
                    {
                        AttackEndProc.End();
                        return ProcessResult.Finish;
                    }
                    Core.Data.Object attacker = Core.Utility.Singleton<Core.Data.Manager>.Instance.GetObject(from);
                    attacker.GetValue("State").Overwrite(new Core.Data.Value.String("BattleAnima"));
                    // Both the attacker object and its path are kept; MoveAttackAnima reads the
                    // path back through AttackAnimaPos.
                    battle.AddObject("AttackAnima", attacker);
                    battle.AddValue("AttackAnimaPos", new Core.Data.Value.String(from));
                    if (!string.IsNullOrEmpty(to))
                    {
                        Core.Data.Object defender = Core.Utility.Singleton<Core.Data.Manager>.Instance.GetObject(to);
                        defender.GetValue("State").Overwrite(new Core.Data.Value.String("BattleAnima"));
                        battle.AddObject("DamageAnima", defender);
                        battle.AddValue("DamageAnimaPos", new Core.Data.Value.String(to));
                        // AttackType is Normal with a defender and Direct without one. The State
                        // command below carries To only in the Normal case.
                        battle.AddValue("AttackType", new Core.Data.Value.String("Normal"));
                    }
                    else
                    {
                        battle.AddValue("AttackType", new Core.Data.Value.String("Direct"));
                    }

                    ret = ProcessResult.Break;

                    JSONCommunicateObject cmd = new JSONCommunicateObject();
                    cmd.SetName("State");
                    cmd.SetValue("Name", "Battle");
                    cmd.SetValue("From",from);
                    if (!string.IsNullOrEmpty(to))
                    {
                        cmd.SetValue("To", to);
                    }
                    param.communicator.Send(cmd.ConvertToJson());

                    wait = true;
                }
            }
            return ret;
        }

        public override void ArgumentsInjection(Arguments args)
        {
            if (args != null)
            {
                Core.Data.Value.Object val = args.GetValue("From");
                if (val != null)
                {
                    from = val.ValueToString();
                }

                val = args.GetValue("To");
                if (val != null)
                {
                    to = val.ValueToString();
                }
            }
        }
    }

    public class MoveAttackAnima : Behavior
    {
        protected internal override ProcessResult Processing(ProcessingParam param)
        {
            ProcessResult ret = ProcessResult.Running;

            Core.Data.Object battle = Core.Utility.Singleton<Core.Data.Manager>.Instance.GetObject("BattleTemp");
            if (battle == null)
            {
                return ProcessResult.Finish;
            }


            // The turn player's TurnAttackCount is requested with type Integer and default 0. It
            // is incremented before the field check, so it rises even when the attack then ends.
            string turnPlayer = Core.Utility.Singleton<Core.Data.Manager>.Instance.GetValue("Game/TurnPlayer").ValueToString();
            Core.Data.Value.Object count = Core.Utility.Singleton<Core.Data.Manager>.Instance.GetObject(turnPlayer).GetObject("System").SafeGetValue("TurnAttackCount", "Integer", "0");
            count.Increment();

            if (!AttackEndProc.CheckField())
            {
                AttackEndProc.End();
                return ProcessResult.Finish;
            }

            {
                Core.Data.Value.Object posValue = battle.GetValue("AttackAnimaPos");

                // The attacker is found again by the path stored in AttackAnimaPos, and its
                // CurAtkCount is lowered by one, for example from 2 to 1.
                Core.Data.Object target = Core.Utility.Singleton<Core.Data.Manager>.Instance.GetObject(posValue.ValueToString());
                target.GetValue("CurAtkCount").Overwrite(target.GetValue("CurAtkCount") -
                    new Core.Data.Value.Integer(1));
            }
            return ret;
        }
    }
}
