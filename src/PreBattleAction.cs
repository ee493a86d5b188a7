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
