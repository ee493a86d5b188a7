using System.Collections.Generic;
using Revolve.DataContainer;
using Revolve.Models;
using UnityEngine;

/// <summary>
/// 対人戦の前に、バトルシーンが読むデータ (BattleDataContainer) を用意する
/// </summary>
public static class PreBattleAction
{
	const int LifePoint = 8000;
	const int LimitTurn = 15;

	/// <summary>
	/// ランクマッチ。uid は自分のユーザーID
	/// </summary>
	public static void PreBattleRank(int uid, GameEngine.ControllerType controller, List<CardModel> deck)
	{
		PreBattle(BattleDataContainer.BattleModeEnum.RankMatch, controller, deck);
	}

	/// <summary>
	/// ルームマッチ。uid は自分のユーザーID
	/// </summary>
	public static void PreBattleRoom(int uid, GameEngine.ControllerType controller, List<CardModel> deck)
	{
		PreBattle(BattleDataContainer.BattleModeEnum.Room, controller, deck);
	}

	/// <summary>
	/// チュートリアル。デッキ（quest_deck）と相手の相方（partner）とライフはチュートリアルの処理マップ（DIBattleTutorial）の battle が名指す
	/// </summary>
	public static void PreBattleTutorial()
	{
		var battle = Newtonsoft.Json.Linq.JObject.Parse(Resources.Load<TextAsset>("DIBattleTutorial").text)["battle"];
		var user = QuestDeck((string)battle["UserDeck"]);
		PreBattle(BattleDataContainer.BattleModeEnum.Tutorial, GameEngine.ControllerType.PlayerOne, QuestDeckCards(user));
		var container = BattleDataContainer.Instance;
		var enemy = QuestDeck((string)battle["EnemyDeck"]);
		container.SetEnemyDeckCardList(QuestDeckCards(enemy));
		container.UserLeaderCardId = user.LeaderCardId;
		container.EnemyLeaderCardId = enemy.LeaderCardId;
		container.PlayerLifePoint = container.EnemyLifePoint = (int)battle["Life"];
		container.EnemyPartnerData = PartnerDataModel.GetPartner((string)battle["Enemy"]);
		container.EnemyData = new BattleUserDataModel { UserName = container.EnemyPartnerData.ModelData.Name, PartnerCostumeId = container.EnemyPartnerData.ModelData.DefaultCostumeId };
	}

	static Revolve.ModelData.QuestDeckModelData QuestDeck(string deckId)
	{
		return Revolve.DbModels.DbModel.SimpleSelect<Revolve.ModelData.QuestDeckModelData>("quest_deck", "deck_id", deckId)[0];
	}

	/// <summary>
	/// クエストデッキのカード（card1〜card20 の空でないもの）を順に
	/// </summary>
	static List<CardModel> QuestDeckCards(Revolve.ModelData.QuestDeckModelData deck)
	{
		var cards = new List<CardModel>();
		for (int i = 1; i <= 20; i++)
		{
			var id = (string)typeof(Revolve.ModelData.QuestDeckModelData).GetField("Card" + i).GetValue(deck);
			if (!string.IsNullOrEmpty(id))
			{
				cards.Add(CardModel.GetCardModel(id));
			}
		}
		return cards;
	}

	static void PreBattle(BattleDataContainer.BattleModeEnum mode, GameEngine.ControllerType controller, List<CardModel> deck)
	{
		var outGame = OutGameDataContainer.Instance;
		var container = BattleDataContainer.Instance;
		if (container == null)
		{
			container = new GameObject("BattleDataContainer").AddComponent<BattleDataContainer>();
		}
		container.KeepDestory();
		container.BattleMode = mode;
		container.Controller = controller;
		container.SetUserDeckCardList(deck);
		container.UserLeaderCardId = outGame.GetCurrentDeck().ModelData.LeaderCardId;
		container.PlayerLifePoint = LifePoint;
		container.EnemyLifePoint = LifePoint;
		container.LimitTurn = LimitTurn;
		var partner = outGame.GetCurrentUserPartnerModel();
		container.PartnerData = PartnerDataModel.GetPartner(partner.ModelData.PartnerId);
		container.UserData = new BattleUserDataModel { UserName = outGame.UserModel.ModelData.Name, PartnerCostumeId = partner.ModelData.CostumeId };
	}
}
