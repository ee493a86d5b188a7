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
		}

		protected static void Send(ProcessingParam param, string name, params string[] keyValues)
		{
			var jco = new JSONCommunicateObject();
			jco.SetName(name);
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
			return Engine.CheckMyObject(loser) ? "Lose" : "Win";
		}

		/// <summary>
		/// 続行を待つ段：最初に命令を送り、"Continue" が届いたら次へ
		/// </summary>
		protected ProcessResult SendAndWait(ProcessingParam param, System.Action send)
		{
			if (!wait)
			{
				send();
				wait = true;
				return ProcessResult.Break;
			}
			if (ReadContinue(param))
			{
				wait = false;
				return ProcessResult.Running;
			}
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
				player.GetObject("System").SafeGetValue("TurnAttackCount", "Integer", "0").Overwrite(new Core.Data.Value.Integer(0));
				var anima = player.GetObject("Anima");
				foreach (var key in anima.GetObjectKeys())
				{
					var card = anima.GetObject(key);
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
			if (!wait && library.ObjectCount == 0)
			{
				Engine.ButtleEndType = GameEngine.ButtleEndTypeEnum.LibraryEmpty;
				param.nextProcess = ResultProcess(turn);
				return ProcessResult.Finish;
			}
			return SendAndWait(param, () =>
			{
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
	/// 手番の操作を待つ。"PlayCard" で手札を場の空いた枠へ出し、"TurnEnd" で次へ。
	/// 待っている間に続行が届き、ギブアップが記録されていればその者の負けで終える
	/// </summary>
	public class TurnMain : TurnBehavior
	{
		private bool playing;

		protected internal override void Setup()
		{
			base.Setup();
			playing = false;
		}

		protected internal override ProcessResult Processing(ProcessingParam param)
		{
			string turn = TurnPlayer;
			if (!wait)
			{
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
						if (!playing && jco.GetValue("Player") == turn)
						{
							wait = false;
							return ProcessResult.Running;
						}
						break;
					case "PlayCard":
						if (!playing && PlayCard(param, turn, jco.GetValue("Key")))
						{
							playing = true;
							return ProcessResult.Break;
						}
						break;
					case "Continue":
						if (!string.IsNullOrEmpty(Engine.GiveupControllerType))
						{
							Engine.ButtleEndType = GameEngine.ButtleEndTypeEnum.Giveup;
							param.nextProcess = ResultProcess(Engine.GiveupControllerType);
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
		/// 手番の手札のカードを、場の空いた最小の番号の枠へ出す
		/// </summary>
		private bool PlayCard(ProcessingParam param, string turn, string key)
		{
			var card = key == null ? null : Data.GetObject(key);
			var segments = key == null ? null : key.Split('/');
			if (card == null || segments.Length != 3 || segments[0] != turn || segments[1] != "Hand")
			{
				return false;
			}
			var anima = Data.GetObject(turn + "/Anima");
			int slot = 1;
			while (anima.GetObject(slot.ToString()) != null)
			{
				slot++;
			}
			Data.GetObject(turn + "/Hand").RemoveObject(segments[2]);
			anima.AddObject(slot.ToString(), card);
			card.GetValue("State").Overwrite(new Core.Data.Value.String("Field"));
			card.GetValue("CurAtkCount").Overwrite(new Core.Data.Value.Integer(0));
			Send(param, "Play", "Prefab", "PlayCard", "Key", turn + "/Anima/" + slot);
			return true;
		}
	}

	/// <summary>
	/// ターンの終わりの判定：ギブアップ・ライフ0・リミットターンで勝敗の処理へ、さもなくば手番を替える
	/// </summary>
	public class Judge : TurnBehavior
	{
		protected internal override ProcessResult Processing(ProcessingParam param)
		{
			if (!string.IsNullOrEmpty(Engine.GiveupControllerType))
			{
				Engine.ButtleEndType = GameEngine.ButtleEndTypeEnum.Giveup;
				param.nextProcess = ResultProcess(Engine.GiveupControllerType);
				return ProcessResult.Finish;
			}
			foreach (GameEngine.ControllerType c in new[] { Engine.ControllerName, Engine.GetControllerType("Op") })
			{
				if (Data.GetValue(c + "/Life").ValueToInteger() <= 0)
				{
					Engine.ButtleEndType = GameEngine.ButtleEndTypeEnum.LifeBeat;
					param.nextProcess = ResultProcess(c.ToString());
					return ProcessResult.Finish;
				}
			}
			int limit = Engine.BattleData.LimitTurn;
			if (limit > 0 && Data.GetValue("Game/TurnCount").ValueToInteger() >= limit)
			{
				Engine.ButtleEndType = GameEngine.ButtleEndTypeEnum.TurnLimit;
				param.nextProcess = "DrawGame";
				return ProcessResult.Finish;
			}
			string next = Engine.GetControllerType(TurnPlayer) == GameEngine.ControllerType.PlayerOne ? GameEngine.ControllerType.PlayerTwo.ToString() : GameEngine.ControllerType.PlayerOne.ToString();
			Data.RemoveObject("Game/Turn");
			Data.GetObject("Game").AddObject("Turn", Data.GetObject(next));
			Data.GetValue("Game/TurnPlayer").Overwrite(new Core.Data.Value.String(next));
			return ProcessResult.Running;
		}
	}
}
