/*
 * Player state loaded at login and shared by the outgame screens. SetUserData replaces every
 * collection from the login response; later methods edit cards, items, decks and flags in place,
 * and UserModelChangeStream fires only when ChangeUserModel is called, not on those edits. It also
 * keeps a queue of upcoming scenes, each paired with a window to open, plus one pending window
 * name shared by the queue methods, and a one-shot lose handler consumed by EndBattle. Shop age
 * settings live in PlayerPrefs rather than in fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Revolve.ApiResponseData;
using Revolve.ModelData;
using Revolve.Models;
using Revolve.Utility;
using Revolve.Utility.MonoBehaviour;
using UniRx;
using UnityEngine;

namespace Revolve.DataContainer
{
    /// <summary>
    /// ログイン時に読み込んだプレイヤーのデータ。シーンを跨いで持ち、各画面が読み書きする
    /// </summary>
    public class OutGameDataContainer : SingletonMonoBehaviour<OutGameDataContainer>
    {
        /// <summary>
        /// ショップの年齢区分 (Allageは未選択)
        /// </summary>
        public enum ShopAgeCategoryType
        {
            Allage,
            Under16,
            Under20,
            Over20,
        }

        public SessionModel SessionModel { get; private set; }
        public UserModel UserModel { get; private set; }
        /// <summary>
        /// Collections start empty so screens reading before login see no data instead of null.
        /// </summary>
        public List<UserCardModel> UserCardList { get; private set; } = new List<UserCardModel>();
        /// <summary>
        /// UserCardMap is keyed by card ID and holds the same objects as UserCardList; AddCard and
        /// SubCard keep the two in step, so edit both together.
        /// </summary>
        public Dictionary<string, UserCardModel> UserCardMap { get; private set; } = new Dictionary<string, UserCardModel>();
        public List<DeckModel> DeckList { get; private set; } = new List<DeckModel>();
        public int CurrentDeckId { get; private set; }
        public Dictionary<string, UserPartnerModel> UserPartners { get; private set; } = new Dictionary<string, UserPartnerModel>();
        public Dictionary<string, int> UserItems { get; private set; } = new Dictionary<string, int>();
        public Dictionary<string, int> UserCostumeItems { get; private set; } = new Dictionary<string, int>();
        public List<string> UserTitleIdList { get; private set; } = new List<string>();
        public Dictionary<string, UserPresentModel> UserPresentMap { get; private set; } = new Dictionary<string, UserPresentModel>();
        public Dictionary<string, MasterInformationModel> InformationMap { get; private set; } = new Dictionary<string, MasterInformationModel>();
        /// <summary>
        /// Multi and Mission also start from empty data and are rebuilt by SetUserData.
        /// </summary>
        public UserMultiData Multi { get; private set; } = new UserMultiData(new List<UserRankMatchModelData>());
        public UserMissionData Mission { get; private set; } = new UserMissionData(new List<UserMissionModelData>(), new UserActionDataModelData());
        List<UserExchangeModel> userExchanges = new List<UserExchangeModel>();

        /// <summary>
        /// 未受取のプレゼントが届いているか
        /// </summary>
        public bool IsUpdatePresent { get; set; }

        /// <summary>
        /// 最後に読んだ後に更新されたお知らせがあるか
        /// </summary>
        public bool IsUpdateInformation
        {
            // True when any announcement was updated after the last-read time in
            // PlayerPrefsManager; an empty map gives false.
            get { return InformationMap.Values.Any(x => PlayerPrefsManager.InfoLastReadDate < x.UpdatedAtDateTime); }
        }

        /// <summary>
        /// 端末に保存した年齢区分
        /// </summary>
        public ShopAgeCategoryType ShopAgeCategory
        {
            // Read from PlayerPrefs on each access; with no saved value it is Allage.
            get { return (ShopAgeCategoryType)PlayerPrefs.GetInt("ShopAgeCategory", (int)ShopAgeCategoryType.Allage); }
        }

        /// <summary>
        /// 年齢区分を最後に選んだ日時 (選んでいなければ2000年1月1日)
        /// </summary>
        public DateTime ShopAgeLastCheckTime
        {
            // Stored as a tick count string; long.Parse throws if the saved text is not a number.
            get { return new DateTime(long.Parse(PlayerPrefs.GetString("ShopAgeLastCheckTime", new DateTime(2000, 1, 1).Ticks.ToString()))); }
        }
        /// <summary>
        /// Lives only in memory, starts at 0 and is not touched by SetUserData.
        /// </summary>
        int totalPurchase;

        public string LastBattleRankMatchId { get; set; }
        string lastBattleKey;
        Action loseAction;
        /// <summary>
        /// Each call builds a new observable from whatever SetCreateOnRoomActionAsObservable
        /// stored; null until then.
        /// </summary>
        public Func<IObservable<Unit>> CreateOnRoomActionAsObservable { get; private set; }

        /// <summary>
        /// 最後に対戦したルームマッチ
        /// </summary>
        public RoomMatchData LastRoomData { get; private set; }

        /// <summary>
        /// 次のマイページでグローバルナビを出すか
        /// </summary>
        public bool IsCreateGlobalNavi { get; set; } = true;

        /// <summary>
        /// この後に進むシーンと、そのシーンで開くウィンドウの列
        /// </summary>
        readonly List<KeyValuePair<SceneNameEnum, string>> nextScenes = new List<KeyValuePair<SceneNameEnum, string>>();
        /// <summary>
        /// Pending window name: set by SetOpenWindowName or GetNextSceneNameEnum, consumed by
        /// PushNextSceneNameEnum or TakeOpenWindowName.
        /// </summary>
        string openWindowName;

        /// <summary>
        /// A Subject, so only subscribers present when ChangeUserModel runs get the value.
        /// </summary>
        readonly Subject<UserModel> userModelChange = new Subject<UserModel>();

        /// <summary>
        /// ChangeUserModelのたびにユーザーを流す (購読前の値は流さない)
        /// </summary>
        public IObservable<UserModel> UserModelChangeStream
        {
            get { return userModelChange; }
        }

        /// <summary>
        /// ログインで得たセッションとユーザーデータを入れる
        /// </summary>
        public void SetUserData(SessionModel session, UserDataResponse data)
        {
            SessionModel = session;
            UserModel = data.User.ToModel<UserModel, UserModelData>();
            UserCardList = data.Cards.Select(x => x.ToModel<UserCardModel, UserCardModelData>()).ToList();
            // ToDictionary throws if two cards share a CardId; the map's values are the same
            // objects as the list's.
            UserCardMap = UserCardList.ToDictionary(x => x.ModelData.CardId);
            DeckList = data.Decks.Select(x => x.ToModel<DeckModel, DeckModelData>()).ToList();
            CurrentDeckId = data.CurrentDeckId;
            UserPartners = data.Partners.ToDictionary(x => x.PartnerId, x => x.ToModel<UserPartnerModel, UserPartnerModelData>());
            // Items, costume items and title IDs are kept by reference, so SubItem edits the
            // response's dictionary.
            UserItems = data.Items;
            UserCostumeItems = data.CostumeItems;
            UserTitleIdList = data.TitleIds;
            UserPresentMap = data.Presents.ToDictionary(x => x.PresentId, x => x.ToModel<UserPresentModel, UserPresentModelData>());
            // Computed once from the loaded presents; afterwards it changes only when a caller
            // sets it.
            IsUpdatePresent = UserPresentMap.Values.Any(x => x.IsNotYetReceived());
            InformationMap = data.Information.ToDictionary(x => x.InformationId, x => x.ToModel<MasterInformationModel, MasterInformationModelData>());
            userExchanges = data.Exchanges.Select(x => x.ToModel<UserExchangeModel, UserExchangeModelData>()).ToList();
            // Mission and Multi are rebuilt from the response, replacing the earlier ones.
            Mission = new UserMissionData(data.Missions, data.ActionData);
            Multi = new UserMultiData(data.RankMatches);
        }

        /// <summary>
        /// ユーザーが変わったことを知らせる (ヘッダーの表示などが更新される)
        /// </summary>
        public void ChangeUserModel()
        {
            // Sends the current UserModel; callers must call this after changing the user for
            // listeners to update.
            userModelChange.OnNext(UserModel);
        }

        public void SetDeckList(List<DeckModel> deckList)
        {
            DeckList = deckList;
        }

        public void SetCurrentDeckId(int deckId)
        {
            CurrentDeckId = deckId;
        }

        /// <summary>
        /// 使用中のデッキ. 無ければnull
        /// </summary>
        public DeckModel GetCurrentDeck()
        {
            // Returns null when CurrentDeckId matches no deck, for example before login when the
            // list is empty.
            return DeckList.FirstOrDefault(x => x.ModelData.DeckId == CurrentDeckId);
        }

        public bool CheckCardPossession(string cardId)
        {
            return UserCardMap.ContainsKey(cardId);
        }

        public void AddCard(string cardId, int num)
        {
            UserCardModel card;
            // A card not yet owned gets new data with just its CardId and is added to both list
            // and map before its count is raised.
            if (!UserCardMap.TryGetValue(cardId, out card))
            {
                card = new UserCardModelData { CardId = cardId }.ToModel<UserCardModel, UserCardModelData>();
                UserCardList.Add(card);
                UserCardMap.Add(cardId, card);
            }
            // Num is changed on the shared object, so UserCardList sees the same count.
            card.ModelData.Num += num;
        }

        /// <summary>
        /// 所持数を減らす. 0枚になったカードは所持から外す
        /// </summary>
        public void SubCard(string cardId, int num)
        {
            // The indexer throws KeyNotFoundException when the card is not owned.
            var card = UserCardMap[cardId];
            card.ModelData.Num -= num;
            // Example: 2 owned, subtract 3 gives -1, which is at most 0, so the card leaves both
            // the list and the map.
            if (card.ModelData.Num <= 0)
            {
                UserCardList.Remove(card);
                UserCardMap.Remove(cardId);
            }
        }

        public void SubItem(string itemId, int num)
        {
            // Throws if the item ID is missing; counts may go to 0 or below and the entry stays.
            UserItems[itemId] -= num;
        }

        /// <summary>
        /// 持っている相方. 無ければnull
        /// </summary>
        public UserPartnerModel GetUserPartner(string partnerId)
        {
            UserPartnerModel partner;
            // TryGetValue gives null for a partner not owned instead of the throw a plain lookup
            // would give.
            return UserPartners.TryGetValue(partnerId, out partner) ? partner : null;
        }

        /// <summary>
        /// ユーザーが設定している相方
        /// </summary>
        public UserPartnerModel GetCurrentUserPartnerModel()
        {
            // Needs UserModel set by SetUserData; returns null when the chosen partner is not in
            // UserPartners.
            return GetUserPartner(UserModel.ModelData.PartnerId);
        }

        /// <summary>
        /// その種類の交換履歴 (例 "partner")
        /// </summary>
        public List<UserExchangeModel> GetUserExchanges(string type)
        {
            // Filters by exact Type and returns a new list on each call.
            return userExchanges.Where(x => x.ModelData.Type == type).ToList();
        }

        public void SetInformationMap(Dictionary<string, MasterInformationModel> informationMap)
        {
            InformationMap = informationMap;
        }

        /// <summary>
        /// 年齢区分を選んだ日時も記録する
        /// </summary>
        public void SetShopAgeCategory(ShopAgeCategoryType category)
        {
            PlayerPrefs.SetInt("ShopAgeCategory", (int)category);
            // The check time is saved as local DateTime.Now ticks, the format ShopAgeLastCheckTime
            // parses.
            PlayerPrefs.SetString("ShopAgeLastCheckTime", DateTime.Now.Ticks.ToString());
        }

        /// <summary>
        /// 購入金額を累計に足す
        /// </summary>
        public void SetTotalPurchase(int price)
        {
            // Adds to the running total; for example 120 then 480 gives 600.
            totalPurchase += price;
        }

        public int GetTotalPurchase()
        {
            return totalPurchase;
        }

        /// <summary>
        /// 最後の対戦のキー (対戦の部屋の名前)
        /// </summary>
        public string LastBattleKey
        {
            get { return lastBattleKey; }
        }

        public void SetLastBattleKey(string battleKey)
        {
            lastBattleKey = battleKey;
        }

        /// <summary>
        /// 負けたときに次のシーンの列を組み直す処理
        /// </summary>
        public void SetLoseAction(Action action)
        {
            // Replaces any handler that EndBattle has not yet used.
            loseAction = action;
        }

        /// <summary>
        /// バトルが終わった: 負けなら負けたときの処理で列を組み直す。処理はそのバトル限り
        /// </summary>
        public void EndBattle(bool lose)
        {
            // The handler is cleared before it runs, so it fires at most once and a win also
            // discards it.
            var action = loseAction;
            loseAction = null;
            if (lose && action != null)
            {
                action();
            }
        }

        public void SetLastRoomData(RoomMatchData roomData)
        {
            LastRoomData = roomData;
        }

        public void SetCreateOnRoomActionAsObservable(Func<IObservable<Unit>> create)
        {
            CreateOnRoomActionAsObservable = create;
        }

        /// <summary>
        /// 次に積むシーンで開くウィンドウ。積まずにシーンを移るときはそのシーンで開く
        /// </summary>
        public void SetOpenWindowName(string windowName)
        {
            openWindowName = windowName;
        }

        /// <summary>
        /// シーンを列の最後に積む。直前にSetOpenWindowNameしたウィンドウがそのシーンで開く
        /// </summary>
        public void PushNextSceneNameEnum(SceneNameEnum sceneName)
        {
            // The pending window name goes with this scene and is cleared, so it never carries to
            // the next push. Example: SetOpenWindowName("Shop"), push A, push B gives A with
            // "Shop" and B with null.
            nextScenes.Add(new KeyValuePair<SceneNameEnum, string>(sceneName, openWindowName));
            openWindowName = null;
        }

        /// <summary>
        /// 列の先頭のシーンを取り出す (そのウィンドウが次に開くウィンドウになる)。列が空ならマイページ
        /// </summary>
        public SceneNameEnum GetNextSceneNameEnum()
        {
            // An empty queue returns Mypage and leaves the pending window name as it was.
            if (nextScenes.Count == 0)
            {
                return SceneNameEnum.Mypage;
            }
            var next = nextScenes[0];
            nextScenes.RemoveAt(0);
            // The popped window name overwrites any pending one; TakeOpenWindowName in the new
            // scene reads it.
            openWindowName = next.Value;
            return next.Key;
        }

        /// <summary>
        /// 今のシーンで開くウィンドウを取り出す。無ければnull
        /// </summary>
        public string TakeOpenWindowName()
        {
            // Read and clear, so the window opens only once.
            var windowName = openWindowName;
            openWindowName = null;
            return windowName;
        }

        public void ClearNextSceneAndWindow()
        {
            // Drops the queue and the pending window name; the lose handler and other state stay.
            nextScenes.Clear();
            openWindowName = null;
        }
    }
}
