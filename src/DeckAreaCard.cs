/// <summary>
/// 編集中のデッキに入っているカード。タップでデッキから外す
/// </summary>
public class DeckAreaCard : CardIconSimple
{
	private CardDeckEditDataController deckEditDataController;

	public void SetDataController(CardDeckEditDataController controller)
	{
		deckEditDataController = controller;
	}

	/// <summary>
	/// Passes this card to the controller given by SetDataController; a tap before that throws a
	/// null reference exception.
	/// </summary>
	public override void OnTap()
	{
		deckEditDataController.OnDeckCardTap(this);
	}
}
