/*
 * The CPU opponent, listening on the same "UI-Engine" connection as the battle screen. Each "Turn"
 * state for a player that is not this device's side makes it build one command from that player's
 * data in Core.Data.Manager, and send it after a random delay. Think takes the first allowed move
 * in a fixed order: set gimmick, charge, play card, attack, end turn. playedTurn is the only state
 * kept between calls, and it limits card plays to one per turn count.
 */
using System;
using System.Linq;
using Core.Command.Communication;
using Game.Battle;
using UniRx;
using UnityEngine;

namespace Assets.Revolve.Scripts.Battle.AI
{
	/// <summary>
	/// 相手（CPU）の操作。相手のターンで操作を待たれるたびに、SROptions の思考時間だけ考えてから一つ動く：
	/// ほかに手札があればギミックのスキルを持つ手札をセットする・一番弱い手札をチャージする（それぞれするかは SROptions）、
	/// 手札の先頭を空いた枠へ出す（ターンに一枚。アニマ錬成をするかは SROptions）、攻撃できる一番強いカードで攻撃する（攻撃するかは SROptions）、
	/// どちらもできなければターンを終える。伏せたギミックを発動するかも SROptions（ギミック錬成）に従う
	/// </summary>
	public class SampleAI : MonoBehaviour
	{
		/// <summary>
		/// When false, Update still drains commands but never answers, and UseGimmick allows every
		/// gimmick.
		/// </summary>
		public bool UseAi { get; set; } = true;

		private Communicator communicator;
		/// <summary>
		/// Turn count of the last PlayCard. It starts at -1 so the first turn can always play.
		/// </summary>
		private int playedTurn = -1;

		void Awake()
		{
			communicator = Communicator.CreateLocalCommunicator();
			communicator.Connect("UI-Engine");
		}

		void Update()
		{
			// All queued commands are drained each frame. Any command other than the opponent's
			// Turn state is dropped.
			while (communicator.HasCommand)
			{
				var jco = new JSONCommunicateObject();
				jco.ConvertFromJson(communicator.GetCommand());
				if (UseAi && jco.name == "State" && jco.GetValue("Name") == "Turn" && !GameEngine.Instance.CheckMyObject(jco.GetValue("Player")))
				{
					// The move is chosen now, from the state at the moment the command arrives,
					// not when the command is sent.
					var command = Think(jco.GetValue("Player"));
					var options = SROptions.Current;
					// Max keeps the range valid when the maximum is set below the minimum. With
					// min 2 and max 1 the call is Range(2, 2), so the wait is exactly 2 seconds.
					float wait = UnityEngine.Random.Range(options.AI最低思考時間, Mathf.Max(options.AI最低思考時間, options.AI最大思考時間));
					// If this object is destroyed before the timer fires, the pending command is
					// never sent.
					Observable.Timer(TimeSpan.FromSeconds(wait)).TakeUntilDestroy(gameObject).Subscribe(_ => communicator.Send(command.ConvertToJson()));
				}
			}
		}

		/// <summary>
		/// player の側のギミックを発動してよいか。CPU の側なら SROptions のギミック錬成に従う
		/// </summary>
		public static bool UseGimmick(string player)
		{
			var ai = FindObjectOfType<SampleAI>();
			// With no SampleAI in the scene, or with the AI off, every gimmick is allowed.
			return ai == null || !ai.UseAi || GameEngine.Instance.CheckMyObject(player) || SROptions.Current.AIがギミック錬成を使用するか;
		}

		private JSONCommunicateObject Think(string player)
		{
			var manager = Core.Utility.Singleton<Core.Data.Manager>.Instance;
			int turn = manager.GetValue("Game/TurnCount").ValueToInteger();
			var command = new JSONCommunicateObject();
			var hand = manager.GetObject(player + "/Hand");
			var anima = manager.GetObject(player + "/Anima");
			var system = manager.GetObject(player + "/System");
			// The attacker is the anima with attacks left and the highest Power, or null when none
			// can attack.
			var attacker = anima.GetObjectKeys().Where(x => anima.GetObject(x).GetValue("CurAtkCount").ValueToInteger() > 0)
				.OrderByDescending(x => anima.GetObject(x).GetValue("Power").ValueToInteger()).FirstOrDefault();
			var self = manager.GetObject(player);
			// The first hand card, in key order, that has a gimmick skill row.
			var gimmick = hand.GetObjectKeys().FirstOrDefault(x => GimmickSkill.Row(hand.GetObject(x)) != null);
			// hand > 1 keeps at least one other card in hand. A gimmick is set only while
			// CurGmkSetCnt is below GmkSetCnt.
			if (SROptions.Current.AIがギミックセットを行うか && gimmick != null && hand.ObjectCount > 1
				&& self.GetValue("CurGmkSetCnt").ValueToInteger() < self.GetValue("GmkSetCnt").ValueToInteger())
			{
				command.SetName("SetGimmick");
				command.SetValue("Key", player + "/Hand/" + gimmick);
			}
			else if (SROptions.Current.AIが手札を捨てるか && hand.ObjectCount > 2 && self.GetValue("CurDiscardSetCnt").ValueToInteger() > 0)
			{
				// 一番弱い手札を素材にする
				command.SetName("Charge");
				// OrderBy is stable, so among equal powers the first key wins.
				command.SetValue("Key", player + "/Hand/" + hand.GetObjectKeys().OrderBy(x => hand.GetObject(x).GetValue("Power").ValueToInteger()).First());
			}
			else if (SROptions.Current.AIがアニマ錬成を行うか && playedTurn != turn && hand.ObjectCount > 0 && anima.ObjectCount < TurnMain.AnimaSlots)
			{
				// This is recorded as soon as the move is chosen. Later Turn states with the same
				// turn count fall through to attacking or ending the turn.
				playedTurn = turn;
				command.SetName("PlayCard");
				// The first hand card in key order is played, with no slot given.
				command.SetValue("Key", player + "/Hand/" + hand.GetObjectKeys().First());
			}
			else if (SROptions.Current.AIが攻撃を行うか && attacker != null
				&& system.GetValue("TurnAttackCount").ValueToInteger() < system.GetValue("RestrictAttackAnima").ValueToInteger())
			{
				// 相手の場にこのカードより弱いカードがあれば一番弱いものを、無ければ相手を直接狙う
				int power = anima.GetObject(attacker).GetValue("Power").ValueToInteger();
				string op = GameEngine.Instance.GetControllerType(player) == GameEngine.ControllerType.PlayerOne ? "PlayerTwo" : "PlayerOne";
				var opAnima = manager.GetObject(op + "/Anima");
				// Only strictly weaker cards qualify. Attacker Power 5 against 3, 7 and 5 picks 3.
				// Against 7 alone the target is null and To is sent empty.
				var target = opAnima.GetObjectKeys().Where(x => opAnima.GetObject(x).GetValue("Power").ValueToInteger() < power)
					.OrderBy(x => opAnima.GetObject(x).GetValue("Power").ValueToInteger()).FirstOrDefault();
				command.SetName("Attack");
				command.SetValue("From", player + "/Anima/" + attacker);
				command.SetValue("To", target == null ? string.Empty : op + "/Anima/" + target);
			}
			else
			{
				// This branch is reached when no other move is allowed, so every Turn state gets
				// some answer.
				command.SetName("TurnEnd");
				command.SetValue("Player", player);
			}
			return command;
		}
	}
}
