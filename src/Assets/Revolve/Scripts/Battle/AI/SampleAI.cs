using Core.Command.Communication;
using UnityEngine;

namespace Assets.Revolve.Scripts.Battle.AI
{
	/// <summary>
	/// 相手（CPU）の操作。相手のターンになると手札の先頭を一枚出し、ターンを終える
	/// </summary>
	public class SampleAI : MonoBehaviour
	{
		public bool UseAi { get; set; } = true;

		private Communicator communicator;
		private int playedTurn = -1;

		void Awake()
		{
			communicator = Communicator.CreateLocalCommunicator();
			communicator.Connect("UI-Engine");
		}

		void Update()
		{
			while (communicator.HasCommand)
			{
				var jco = new JSONCommunicateObject();
				jco.ConvertFromJson(communicator.GetCommand());
				if (UseAi && jco.name == "State" && jco.GetValue("Name") == "Turn" && !GameEngine.Instance.CheckMyObject(jco.GetValue("Player")))
				{
					Think(jco.GetValue("Player"));
				}
			}
		}

		private void Think(string player)
		{
			var manager = Core.Utility.Singleton<Core.Data.Manager>.Instance;
			int turn = manager.GetValue("Game/TurnCount").ValueToInteger();
			var command = new JSONCommunicateObject();
			var hand = manager.GetObject(player + "/Hand");
			if (playedTurn != turn && hand != null && hand.ObjectCount > 0)
			{
				playedTurn = turn;
				command.SetName("PlayCard");
				foreach (var key in hand.GetObjectKeys())
				{
					command.SetValue("Key", player + "/Hand/" + key);
					break;
				}
			}
			else
			{
				command.SetName("TurnEnd");
				command.SetValue("Player", player);
			}
			communicator.Send(command.ConvertToJson());
		}
	}
}
