/*
 * A presentation step that forwards its injected arguments as one "Play" command and then waits
 * for "Continue". Sound only adds the fixed Prefab name "Sound".
 */
using Core.DependencyInjection;
using Core.Process;

namespace Game.Battle
{
    /// <summary>
    /// 見せる段：引数（Prefab と、その命令の値）をそのまま "Play" 命令にして送り、続行を待つ
    /// </summary>
    public class Play : TurnBehavior
    {
        private Arguments args;

        public override void ArgumentsInjection(Arguments args)
        {
            this.args = args;
        }

        /// <summary>
        /// Subclasses override this to put a Prefab pair first. Null means no Prefab key is sent at
        /// all.
        /// </summary>
        protected virtual string Prefab
        {
            get { return null; }
        }

        protected internal override ProcessResult Processing(ProcessingParam param)
        {
            return SendAndWait(param, () =>
            {
                var keyValues = new System.Collections.Generic.List<string>();
                if (Prefab != null)
                {
                    keyValues.Add("Prefab");
                    keyValues.Add(Prefab);
                }
                // Each argument becomes a key/value pair, in order. For example, Prefab "Sound"
                // with Type=BGM and Name=x sends "Prefab","Sound","Type","BGM","Name","x".
                foreach (var key in args.Keys)
                {
                    keyValues.Add(key);
                    keyValues.Add(args.GetValue(key).ValueToString());
                }
                Send(param, "Play", keyValues.ToArray());
            });
        }
    }

    /// <summary>
    /// 音の段：引数（Type=BGM|Voice, Name, Player, Wait）をそのまま "Sound" の再生命令にして送り、続行を待つ
    /// </summary>
    public class Sound : Play
    {
        protected override string Prefab
        {
            get { return "Sound"; }
        }
    }
}
