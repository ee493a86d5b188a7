/*
 * Plays sound for the battle command stream. Once setup completes, the player voice is prepared.
 * Each play-process command keyed "Sound" then plays either the field's BGM or a player voice and
 * calls SendContinue so the stream moves on.
 */
using UnityEngine;
using Assets;
using Assets.Revolve.Scripts.Battle.View;
using UniRx;
using Revolve.Utility.MonoBehaviour;

public class PlaySoundController : MonoBehaviour {

	[SerializeField]
	private PlayerVoice _playerVoice;

	// Use this for initialization
	void Start ()
	{
		var uiController = UIController.Instance;
		uiController.SetupCompleteAsObservable.
					Subscribe(_ =>
					          {
								  _playerVoice.SetUp();
					            }).AddTo(this);

		uiController.PlayProcessAsObservable.
					Where(x => x.Key == "Sound").
					Subscribe(
						x =>
						{
							Play(x.Jco);
						}).AddTo(this);
	}

	private void Play(Core.Command.Communication.JSONCommunicateObject jco)
	{

		var type = jco.GetValue("Type");
		switch (type)
		{
			case "BGM":
				// The BGM cue comes from the battle field data, not from the command, and the old
				// track is stopped first.
				SingletonMonoBehaviour<CRISoundPlayer>.Instance.BGMStop();
				var cueName = GameEngine.Instance.BattleData.BattleFieldData.Bgm;
				SingletonMonoBehaviour<CRISoundPlayer>.Instance.PlayBgm(cueName, true);

				UIController.Instance.SendContinue();

				break;
			case "Voice":
				// Name and Player must match enum member names, because Enum.Parse throws
				// otherwise.
				var voiceType = (CRISoundPlayer.VoiceTypeEnum)System.Enum.Parse(typeof(CRISoundPlayer.VoiceTypeEnum), jco.GetValue("Name"));
				var player = (GameEngine.ControllerType)System.Enum.Parse(typeof(GameEngine.ControllerType), jco.GetValue("Player"));

				var wait = jco.GetValue("Wait");
				// Wait defaults to true when it is missing or empty. When waiting, SendContinue
				// fires only once the voice observable emits.
				var isWait = true;
				if (!string.IsNullOrEmpty(wait))
				{
					isWait = bool.Parse(wait);
				}

				if (isWait)
				{
					SingletonMonoBehaviour<CRISoundPlayer>.Instance.PlayVoiceAsObservable(voiceType, _playerVoice.GetCueSheet(player)).
													   Subscribe(_ => { UIController.Instance.SendContinue(); });
				}
				else
				{
					SingletonMonoBehaviour<CRISoundPlayer>.Instance.PlayVoice(voiceType, _playerVoice.GetCueSheet(player));
					UIController.Instance.SendContinue();
				}

				break;			
		}
	}
	


}
