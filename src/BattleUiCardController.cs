/*
 * Fills a UI card from a data-model card. Setup first hands the card and key to the sibling
 * CardController. It then copies the model's values into a CardData and passes that to the
 * CardData overload of Setup. Card and Key are read back from that CardController.
 */
using Assets.Revolve.Scripts.Card;
using UnityEngine;

[RequireComponent(typeof(CardController))]
public class BattleUiCardController : UICardController
{
	private bool _isSetup;
	private CardController _cardController;
	public Core.Data.Object Card { get { return Controller.Card; } }
	public string Key { get { return Controller.Key; } }

	public bool IsSetup{
		get { return _isSetup; }
	}

	public CardController Controller
	{
		// The component is cached on first access; RequireComponent keeps it present on the same
		// object.
		get { return _cardController ?? (_cardController = GetComponent<CardController>()); }
	}

	public virtual void Setup(Core.Data.Object card, string key = null)
	{
		Controller.Setup(card, key);
		var cd = new Revolve.Card.CardData ();
		cd.Id = card.GetValue ("Id").ValueToString ();
		cd.ImageId = card.GetValue ("Image").ValueToString ();
		cd.Name = card.GetValue ("Name").ValueToString ();
		cd.Element = card.GetValue ("Element").ValueToInteger ();
		cd.Race = card.GetValue ("Race").ValueToInteger ();
		cd.Level = card.GetValue ("Level").ValueToInteger ();
		cd.ChgCost = card.GetValue ("ChgCost").ValueToInteger ();
		cd.AtkCost = card.GetValue ("AtkCost").ValueToInteger ();
		cd.Power = card.GetValue ("Power").ValueToInteger ();
		cd.AtkCount = card.GetValue ("AtkCount").ValueToInteger ();
		cd.Reach = card.GetValue ("Reach").ValueToInteger ();
		cd.AttackPriority = card.GetValue ("AttackPriority").ValueToInteger ();
		cd.AntiBattleDestruction = card.GetValue ("AntiBattleDestruction").ValueToInteger ();
		// Model keys and CardData fields differ in name here: "Anima" and "DescA" feed the anima
		// fields, and "Gimmick" and "DescG" feed the gimmick fields.
		cd.AnimaSkill = card.GetValue ("Anima").ValueToString ();
		cd.AnimaDesc = card.GetValue ("DescA").ValueToString ();
		cd.GimmicSkill = card.GetValue ("Gimmick").ValueToString ();
		cd.GimmickDesc = card.GetValue ("DescG").ValueToString ();
		// This call resolves to the Setup overload that takes a CardData.
		Setup (cd);
	}

	public override void Reset()
	{
		// Reset clears both the inherited UI state and the card controller.
		base.Reset();
		Controller.Reset();
	}
}
