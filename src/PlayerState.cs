/*
 * Status badge for one player, chosen by the serialized player string, showing a label, the hand
 * size and an active or dimmed look depending on whose turn it is. The hand count refreshes on
 * every state event and the turn look on "StartTurn". Once setup completes, the label, the hand
 * count and the turn look are all set.
 */
using UnityEngine;
using Assets.Revolve.Scripts.Battle.View;
using Revolve.Utility.MonoBehaviour;
using UniRx;
using Core.Data;
using Core.Data.Value;
using Core.Utility;
using UnityEngine.UI;

public class PlayerState : MonoBehaviour {

	[SerializeField]
	private UnityEngine.UI.Image baseImage;

	[SerializeField]
	private Text playerText;
	
	[SerializeField]
	private Text handCardText;
	
	[SerializeField]
	private Image HandCardIcon;
	
	[SerializeField]
	private string player;
	
	[SerializeField]
	private Sprite ActiveSprite;

	[SerializeField]
	private Sprite NonActiveSprite;
	
	/// <summary>
	/// Num marks the controller type as not yet resolved; the Player getter resolves the string on
	/// first use and caches the result.
	/// </summary>
	private GameEngine.ControllerType _player = GameEngine.ControllerType.Num;

	private GameEngine.ControllerType Player
	{
		get
		{
			if (_player == GameEngine.ControllerType.Num)
			{
				_player = GameEngine.Instance.GetControllerType(player);
			}

			return _player;
		}
	}


	void Start ()
	{

		var uiController = UIController.Instance;
		uiController.StateProcessAsObservable.TakeUntilDestroy(gameObject).
					Subscribe(_ => UpdateHandCard()).AddTo(this);

		uiController.SetupCompleteAsObservable.TakeUntilDestroy(gameObject).
					Subscribe(_ =>
						{
							// The local player reads "you", and others show their enum value plus
							// one, so a type with value 1 shows "2P".
							playerText.text = Player == GameEngine.Instance.GetControllerType("Mine") ? "you" : string.Format("{0}P", (int)Player + 1);
							UpdateHandCard();

							UpdatePlayerTurn();
						}).AddTo(this);

		uiController.StateProcessAsObservable.
					Where(x => x.Key == "StartTurn").
					TakeUntilDestroy(gameObject).
					Subscribe(_ =>
				              {
					              UpdatePlayerTurn();
						}).AddTo(this);
	}

	private void UpdateHandCard()
	{
		var om = Core.Utility.Singleton<Core.Data.Manager>.Instance;

		// The hand object is looked up by a path built from the enum name followed by "/Hand".
		var hand = om.GetObject(string.Format("{0}/Hand", Player));

		handCardText.text = hand.ObjectCount.ToString();
	}

	private void UpdatePlayerTurn()
	{
		var om = Core.Utility.Singleton<Core.Data.Manager>.Instance;

		var turnPlayer = om.GetValue("Game/TurnPlayer");

		var type = GameEngine.Instance.GetControllerType(turnPlayer.ValueToString());

		// The turn player's badge gets the active sprite, a black name and a full-opacity count
		// and icon. Every other badge gets a blue name and a half-alpha count and icon.
		if (type == Player)
		{
			baseImage.sprite = ActiveSprite;
			playerText.color = new Color(0.0f, 0.0f, 0.0f, 1.0f);
			handCardText.color = new Color(1f, 1f, 1f, 1f);
			HandCardIcon.color = new Color(1f, 1f, 1f, 1f);
		}
		else
		{
			baseImage.sprite = NonActiveSprite;
			playerText.color = new Color(0.0f, 0.0f, 1.0f, 1.0f);
			handCardText.color = new Color(1f, 1f, 1f, 0.5f);
			HandCardIcon.color = new Color(1f, 1f, 1f, 0.5f);
		}
	}
}
