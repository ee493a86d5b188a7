/*
 * Fills BattleDataContainer before the battle scene loads. PreBattle creates the container if it
 * is missing and writes shared defaults: mode, side, user deck and leader, equal life for both
 * sides, a turn limit and the current partner. The tutorial and quest setups call PreBattle first
 * and then overwrite the parts taken from their own data, so PreBattle must run before those
 * assignments.
 */
using System.Collections.Generic;
using Revolve.DataContainer;
using Revolve.Models;
using Revolve.Utility;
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
		// Reads the battle object from the DIBattleTutorial text resource. UserDeck, EnemyDeck,
		// Life and Enemy are keys inside it.
		var battle = Newtonsoft.Json.Linq.JObject.Parse(Resources.Load<TextAsset>("DIBattleTutorial").text)["battle"];
		var user = QuestDeckModel.GetDeck((string)battle["UserDeck"]);
		PreBattle(BattleDataContainer.BattleModeEnum.Tutorial, GameEngine.ControllerType.PlayerOne, user.ToCardList());
		var container = BattleDataContainer.Instance;
		var enemy = QuestDeckModel.GetDeck((string)battle["EnemyDeck"]);
		container.SetEnemyDeckCardList(enemy.ToCardList());
		// Replaces the leader PreBattle took from the current deck with the tutorial deck's
		// leader.
		container.UserLeaderCardId = user.ModelData.LeaderCardId;
		container.EnemyLeaderCardId = enemy.ModelData.LeaderCardId;
		// Both sides get the same life, replacing the default from PreBattle.
		container.PlayerLifePoint = container.EnemyLifePoint = (int)battle["Life"];
		container.EnemyPartnerData = PartnerDataModel.GetPartner((string)battle["Enemy"]);
		// The enemy's display name and costume come from that partner's model data.
		container.EnemyData = new BattleUserDataModel { UserName = container.EnemyPartnerData.ModelData.Name, PartnerCostumeId = container.EnemyPartnerData.ModelData.DefaultCostumeId };
	}

	/// <summary>
	/// クエスト。デッキ・CPU・難易度・背景はクエストの行から、自分のデッキはクエストが指定しなければ今のデッキ。
	/// バトルのあとはクエストの引数でリザルト、それからマイページ
	/// </summary>
	public static void PreBattleQuest(QuestCommonData quest)
	{
		var data = quest.Data;
		var outGame = OutGameDataContainer.Instance;
		// The current deck is passed first. It is replaced below only when the quest names its own
		// user deck.
		var deck = outGame.GetCurrentDeck();
		PreBattle(BattleDataContainer.BattleModeEnum.Quest, GameEngine.ControllerType.PlayerOne, deck.ToCardList());
		var container = BattleDataContainer.Instance;
		var userDeck = string.IsNullOrEmpty(data.QuestUserDeckId) ? null : QuestDeckModel.GetDeck(data.QuestUserDeckId);
		if (userDeck != null)
		{
			container.SetUserDeckCardList(userDeck.ToCardList());
			container.UserLeaderCardId = userDeck.ModelData.LeaderCardId;
		}
		var enemyDeck = QuestDeckModel.GetDeck(data.QuestEnemyDeckId);
		container.SetEnemyDeckCardList(enemyDeck.ToCardList());
		container.EnemyLeaderCardId = enemyDeck.ModelData.LeaderCardId;
		var cpu = QuestCpuModel.GetCpu(data.CpuId).ModelData;
		// The enemy partner is built from the CPU row, using the CPU image as PartnerId and the
		// CPU voice as the battle voice.
		container.EnemyPartnerData = new Revolve.ModelData.PartnerDataModelData { PartnerId = cpu.Image, Name = cpu.Name, BattleVoiceName = cpu.Voice, Convenient = "005", Disfavour = "003" }
			.ToModel<PartnerDataModel, Revolve.ModelData.PartnerDataModelData>();
		container.EnemyData = new BattleUserDataModel { UserName = cpu.Name, PartnerCostumeId = data.CpuCostumeId };
		var difficult = QuestDifficultModel.GetDifficult(data.DifficultId).ModelData;
		// The difficulty row replaces the default lives and turn limit set by PreBattle.
		container.PlayerLifePoint = difficult.Hp;
		container.EnemyLifePoint = difficult.EnemyHp;
		container.LimitTurn = difficult.LimitTurn;
		container.SpeedClearTurn = difficult.SpeedClearLimitTurn;
		container.ConvenientLifePoint = difficult.ConvenientHp;
		container.DisfavourLifePoint = difficult.DisfavourHp;
		container.IsContinue = difficult.ContinueFlag == 1;
		// Reset so a new quest starts with no continues carried over.
		container.ContinueCount = 0;
		container.IsUserShuffle = data.UserShuffle == 1;
		container.IsEnemyShuffle = data.EnemyShuffle == 1;
		container.SetBattleFieldData(new BattleFieldDataModel { Bg = data.BattleBg, Bgm = data.BattleBgm, ConvenientBgm = difficult.ConvenientBgm, DisfavourBgm = difficult.DisfavourBgm });
		// The scene queue is cleared and rebuilt as Battle then Mypage, with ResultWindow named as
		// the window to open. The fade takes its target from that queue.
		outGame.ClearNextSceneAndWindow();
		outGame.PushNextSceneNameEnum(Revolve.Utility.SceneNameEnum.Battle);
		outGame.SetOpenWindowName("ResultWindow");
		outGame.PushNextSceneNameEnum(Revolve.Utility.SceneNameEnum.Mypage);
		FadeSceneTransition.Instance.FadeChangeScene(outGame.GetNextSceneNameEnum());
	}

	static void PreBattle(BattleDataContainer.BattleModeEnum mode, GameEngine.ControllerType controller, List<CardModel> deck)
	{
		var outGame = OutGameDataContainer.Instance;
		var container = BattleDataContainer.Instance;
		if (container == null)
		{
			container = new GameObject("BattleDataContainer").AddComponent<BattleDataContainer>();
		}
		// Called whether the container was found or just created.
		container.KeepDestory();
		container.BattleMode = mode;
		container.Controller = controller;
		container.SetUserDeckCardList(deck);
		container.UserLeaderCardId = outGame.GetCurrentDeck().ModelData.LeaderCardId;
		container.PlayerLifePoint = LifePoint;
		container.EnemyLifePoint = LifePoint;
		container.LimitTurn = LimitTurn;
		var partner = outGame.GetCurrentUserPartnerModel();
		// The partner model is looked up by the user's partner id, while the costume comes from
		// the user's own partner record.
		container.PartnerData = PartnerDataModel.GetPartner(partner.ModelData.PartnerId);
		container.UserData = new BattleUserDataModel { UserName = outGame.UserModel.ModelData.Name, PartnerCostumeId = partner.ModelData.CostumeId };
	}
}
