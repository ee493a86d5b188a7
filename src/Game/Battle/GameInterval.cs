/*
 * Ends a battle by turning the injected "result" argument into the GameEngine game result and
 * sending a "GameSet" state command that carries the raw result text. Processing returns Finish on
 * every call.
 */
using Core.Command.Communication;
using Revolve.Utility.MonoBehaviour;
using UniRx;
namespace Game.Battle {
    public class GameInterval : Core.Process.Behavior {
        private string battle_result = string.Empty;
        private bool wait;
        protected internal override ProcessResult Processing(Core.Process.ProcessingParam param) {
            // When a game result is already set, it finishes without setting or sending anything.
            if (SingletonMonoBehaviour<GameEngine>.Instance.GameResult != GameEngine.GameResultEnum.None) {
                return ProcessResult.Finish;
            }
            // Only "Win" and "Lose" map directly. Any other text, including the empty default,
            // becomes Draw, though the sent Result is still the raw text.
            switch (battle_result) {
                case "Win":
                    SingletonMonoBehaviour<GameEngine>.Instance.SetGameResult(GameEngine.GameResultEnum.Win);
                    break;
                case "Lose":
                    SingletonMonoBehaviour<GameEngine>.Instance.SetGameResult(GameEngine.GameResultEnum.Lose);
                    break;
                default:
                    SingletonMonoBehaviour<GameEngine>.Instance.SetGameResult(GameEngine.GameResultEnum.Draw);
                    break;
            }
            var command = new Core.Command.Communication.JSONCommunicateObject();
            command.SetName("State");
            command.SetValue("Name", "GameSet");
            command.SetValue("Result", battle_result);
            param.communicator.Send(command.ConvertToJson());
            return ProcessResult.Finish;
        }

        /// <summary>
        /// Null args or a missing "result" leave battle_result as it was, which is empty by
        /// default.
        /// </summary>
        public override void ArgumentsInjection(Core.DependencyInjection.Arguments args) {
            if (args != null) {
                Core.Data.Value.Object value = args.GetValue("result");
                if (value != null) {
                    battle_result = value.ValueToString();
                }
            }
        }
    }
}
