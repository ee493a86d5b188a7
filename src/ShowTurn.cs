/*
 * Keeps the turn display current. The turn count and the acting player's number refresh when a
 * StartTurn state arrives or setup completes. The text and button colors follow whether the turn
 * button is interactable.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using Core.Utility;
using Assets.Revolve.Scripts.Battle.View;

public class ShowTurn : MonoBehaviour {

    [SerializeField]
    private Text TurnText;

    [SerializeField]
    private Text TurnEndText;

    [SerializeField]
    private Text playerText;

    [SerializeField]
    private Button turnButton;

    [SerializeField]
    private Color playerTurnColor;

    [SerializeField]
    private Color opTurnColor;

    [SerializeField]
    private Color playerTurnEndColor;

    [SerializeField]
    private Color opTurnEndColor;

    [SerializeField]
    private Image buttonImage;

    void Start ()
    {
        var uiController = UIController.Instance;

        uiController.StateProcessAsObservable
            .Where(x => x.Key == "StartTurn")
            .TakeUntilDestroy(gameObject)
            .Subscribe(_ => UpdateTurn())
            .AddTo(this);

        uiController.SetupCompleteAsObservable
            .TakeUntilDestroy(gameObject)
            .Subscribe(_ => UpdateTurn())
            .AddTo(this);

        // Reads the button's interactable flag each frame, but DistinctUntilChanged lets only
        // changes through, so the colors are set once per switch, and the first frame always
        // applies one scheme.
        this.UpdateAsObservable()
            .Select(_ => turnButton.interactable)
            .DistinctUntilChanged()
            .TakeUntilDestroy(gameObject)
            .Subscribe(x =>
            {
                if (x)
                {
                    TurnText.color = playerTurnColor;
                    TurnEndText.color = playerTurnEndColor;
                    buttonImage.color = Color.white;
                }
                else
                {
                    TurnText.color = opTurnColor;
                    TurnEndText.color = opTurnEndColor;
                    // Color.clear hides the button image while the button is not interactable.
                    buttonImage.color = Color.clear;
                }
            });
    }

    public void UpdateTurn()
    {
        var game = Singleton<Core.Data.Manager>.Instance;
        var turn = game.GetValue("Game/TurnCount");
        TurnText.text = turn.ValueToString();

        // Maps the TurnPlayer value to a controller type and shows it one-based; for example, a
        // type whose int value is 0 displays as 1P.
        int player = (int)GameEngine.Instance.GetControllerType(game.GetValue("Game/TurnPlayer").ValueToString());
        playerText.text = string.Format("{0}P", player + 1);
    }
}
