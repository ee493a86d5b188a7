/*
 * Drives the card evolution screen. It lists the owned cards that can serve as a recipe's base
 * material, shows the recipe for the selected card, and runs the evolution request.
 * InitAlchemyList must run first: it reads owned cards, items and deck usage from
 * OutGameDataContainer, fills usedDeckCard, then filters and sorts the base list, selects its
 * first entry and draws that recipe through DrawAlchemyData. The tile list pulls its rows through
 * the delegates set in Awake, and tiles report taps back through TapUserCard. OnAlchemy checks
 * materials and gold with CanAlchemy before asking the server, and on success it mirrors the
 * change locally and reopens the window.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;
using LANLEDOR.TransitionSystem;
using LANLEDOR.List;
using Revolve.DataContainer;
using Revolve.Utility.MonoBehaviour;
using Revolve.Models;
using Revolve.ApiModels;
using Revolve.ApiResponseData;
using LANLEDOR.TransitionSystem.Utility;
using Assets;
using Assets.Revolve.Scripts.Utility.Prefab;

public class CardAlchemyDataController : MonoBehaviour
{

    //ウィンドウヘッダー
    [SerializeField]
    private PrefabLoader windowHeader;
    /// <summary>
    /// Owned cards taken from OutGameDataContainer in InitAlchemyList; CheckMaterial reads card
    /// counts from this list.
    /// </summary>
    private List<UserCardModel> userCardList;
    //ユーザーの所持アイテム
    private Dictionary<string, int> userItemMap;
    //作成出来る武器のリスト
    private List<MasterCardAlchemyModel> alchemyList;
    //選択されている、作成する武器
    private MasterCardAlchemyModel selectAlchemy;
    //アルケミーの素材となるユーザーカードのリスト
    private List<UserCardModel> alchemyBaseUserCardList;
    //作れる武器のリストを表示するリスト
    [SerializeField]
    private TileListLight alchemyUserCardTileList;

    //Alchemyの素材、武器の出力、確認ボタン類
    [SerializeField]
    private AlchemyAreaController alchemyAreaController;

    //武器リストの全般で使用。選択され表示されている武器のデータ
    private AlchemyUserCard selectUserCard;
    /// <summary>
    /// Model behind the selected tile. It survives tile reuse, so the injection delegate in Awake
    /// compares its CardId to restore the selection highlight.
    /// </summary>
    private UserCardModel selectUserCardModel;

    //デッキで使われているカードの枚数、現在使われているカードやアイテムを確認する時に使用
    private Dictionary<string, int> usedDeckCard = new Dictionary<string, int>();
    /// <summary>
    /// Maps a card or item id to the most copies any single deck uses. SetDeckList fills it, and it
    /// is passed to the alchemy area and subtracted in CheckMaterial, so those copies do not count
    /// as free material.
    /// </summary>
    public Dictionary<string, int> UsedDeckCard { get { return usedDeckCard; } }

    //武器リストの選択されているアイテムを取得する時に使用
    public AlchemyUserCard SelectUserCard { get { return selectUserCard; } }

    /// <summary>
    /// Sort order local to this screen; the initial list and the sort dialog here both use this
    /// field.
    /// </summary>
    private CardModel.SortOption NowSort = CardModel.SortOption.eHavingNum;

    //武器のリストをセットする
    void SetAlchemyList(List<MasterCardAlchemyModel> alchemyList)
    {
        this.alchemyList = alchemyList;
    }

    public UserCardModel SelectUserCardModel
    {
        get
        {
            return selectUserCardModel;
        }
    }

    //デッキで使われているカードを取得する
    public void SetDeckList()
    {
        //使われているデッキとそのパーティの取得
        List<DeckModel> deckList = SingletonMonoBehaviour<OutGameDataContainer>.Instance.DeckList;

        //保持用リストのクリア
        usedDeckCard.Clear();

        //デッキをループ
        foreach (DeckModel deck in deckList)
        {
            // Holds the last id handled so that consecutive copies of one card are counted once; a
            // card repeated later in the deck is simply recounted with the same result.
            string cardId = string.Empty;
            //デッキの中のカードをループ
            List<CardModel> cardList = deck.ToCardList();
            foreach (CardModel card in cardList)
            {
                if (cardId != card.ModelData.CardId)
                {
                    //一枚のカードで一回
                    int useCount = cardList.Count(x => (x.ModelData.CardId == card.ModelData.CardId));
                    // Keeps the largest per-deck count, not the sum: card X three times in one
                    // deck and twice in another stores 3 for X.
                    if (usedDeckCard.ContainsKey(card.ModelData.CardId))
                    {
                        int maxUseCount = usedDeckCard[card.ModelData.CardId];
                        if (maxUseCount <= useCount)
                        {
                            usedDeckCard[card.ModelData.CardId] = useCount;
                        }
                    }
                    else
                    {
                        usedDeckCard[card.ModelData.CardId] = useCount;
                    }

                    cardId = card.ModelData.CardId;
                }
            }
        }

    }

    //アルケミーのリストを初期化する
    public void InitAlchemyList(List<MasterCardAlchemyModel> alchemyList)
    {
        //Alchemyを作成できるリストのセット
        SetAlchemyList(alchemyList);

        //Gameに保存してあるユーザーの持つカードリスト
        userCardList = SingletonMonoBehaviour<OutGameDataContainer>.Instance.UserCardList;

        //各アイテムをセットする
        userItemMap = SingletonMonoBehaviour<OutGameDataContainer>.Instance.UserItems;

        //そして現在使われているデッキのカードとアイテムをセットする
        SetDeckList();

        //アルケミーのベースとなるカードのリストを作っていく
        //すべてのアルケミーの素材のリスト。重複の可能性があるリスト
        IEnumerable<string> alchemyBaseIdList = alchemyList.Select(alchemyCard => alchemyCard.ModelData.MaterialId1);

        //ユーザーの持っているカードのリストからアルケミーの素材のリストのものだけ残す
        alchemyBaseUserCardList = userCardList.Where(userCard => alchemyBaseIdList.Contains(userCard.ModelData.CardId)).ToList();

        // Sorted with NowSort, as later re-sorts on this screen are.
        alchemyBaseUserCardList = UserCardModel.Sort(alchemyBaseUserCardList, NowSort);

        // The base list holds only owned cards whose CardId is MaterialId1 of some recipe. If none
        // qualifies, a message is shown and the window closes on confirm, and the early return
        // leaves selectUserCardModel unset.
        if(alchemyBaseUserCardList.Count <= 0)
        {
            TransitionSystem.openDialog("Dialog/SingleButtonDialog", R_M.Msg("2_3_5"));
            TransitionSystem.bindDialogPositiveButton(() =>
            {
                gameObject.GetComponent<Window>().asyncCloseWindow();
            });
            return;
        }

        //スクロールする武器のリストでに表示するUserCardをセット
        selectUserCardModel = alchemyBaseUserCardList[0];

        //アルケミーの素材データを表示する
        DrawAlchemyData(selectUserCardModel.ModelData.CardId);
    }

    /// <summary>
    /// Sets the TileListLight delegates in Awake, before Start. Each delegate returns null or does
    /// nothing while alchemyBaseUserCardList is unbuilt or the index is out of range; otherwise
    /// every row uses the same AlchemyUserCard prefab.
    /// </summary>
    void Awake()
    {
        //カードのリストを表示するデリゲートの設定
        alchemyUserCardTileList.GetListItemName = (int index) =>
        {
            if (alchemyBaseUserCardList == null)
            {
                return null;
            }
            if (0 <= index && index < alchemyBaseUserCardList.Count)
            {
                return "Card/Alchemy/AlchemyUserCard";
            }
            return null;
        };

        alchemyUserCardTileList.ListItemInitialize = (int index, GameObject gameObject) =>
        {
            if (alchemyBaseUserCardList == null)
            {
                return;
            }
            if (0 <= index && index < alchemyBaseUserCardList.Count)
            {
                //武器の初期化
                AlchemyUserCard userCard = gameObject.GetComponent<AlchemyUserCard>();
                userCard.ResetCard();
            }
        };

        alchemyUserCardTileList.ListItemInjection = (int index, GameObject gameObject) =>
        {
            if (alchemyBaseUserCardList == null)
            {
                return;
            }
            if (0 <= index && index < alchemyBaseUserCardList.Count)
            {
                // Tiles are reused for different rows, so each injection reapplies the data and
                // the selection state. A tile whose row matches the selected CardId is highlighted
                // and becomes selectUserCard, so TapUserCard later unselects the right object.
                AlchemyUserCard userCard = gameObject.GetComponent<AlchemyUserCard>();
                //武器にデータコントローラーをセットする
                userCard.SetDataController(this);
                //武器にユーザーカードのデータをセットする
                userCard.SetUserCardModel(alchemyBaseUserCardList[index], CardIconSimple.SortToModeType(NowSort));
                //表示しているModelと表示している再利用しているのが同一かどうかの判断
                if (SelectUserCardModel != null && selectUserCardModel.ModelData.CardId == alchemyBaseUserCardList[index].ModelData.CardId)
                {
                    //該当であれば選択している状態にしておく
                    userCard.OnSelect();
                    selectUserCard = userCard;
                }
                else
                {
                    //外れであれば解除する
                    userCard.OnUnSelect();
                }
            }
        };
    }

    // Use this for initialization
    void Start()
    {
        // Header setup: the back button closes this window, and the sort button opens
        // CardSortDialog preset to NowSort.
        WindowHeaderManager header = windowHeader.GetScript<WindowHeaderManager>();
        header.SetHelp(gameObject.name);

        // ウィンドウの取得
        Window window = gameObject.GetComponent<Window>();
        header.SetHeaderText_Sort("カード進化", "戻る", () =>
        {
            window.asyncCloseWindow();
        }, () =>
        {
            // ソートボタンイベント
            CardSortDialog sortDialog = TransitionSystem.openDialog<CardSortDialog>("Dialog/CardSortDialog");
            sortDialog.SetSortOption(NowSort);
            TransitionSystem.bindDialogPositiveButton(() =>
            {
                // 決定ボタン
                CardModel.SortOption op = sortDialog.SortOption;
                // Only a changed option re-sorts the base list and redraws the tiles; the
                // selection survives because injection matches it by CardId.
                if (NowSort != op)
                {
                    NowSort = op;
                    alchemyBaseUserCardList = UserCardModel.Sort(alchemyBaseUserCardList, NowSort);
                    alchemyUserCardTileList.ReDraw();
                }
            });
        });
    }

    // Update is called once per frame
    void Update()
    {

    }

    //アルケミーのカード一覧から武器を一つ選択する時
    public void TapUserCard(AlchemyUserCard userCard)
    {
        //すでに選択されていた時
        if (selectUserCard != null)
        {
            //同じ武器を選択していた時
            if (selectUserCard.UserCard.ModelData.CardId == userCard.UserCard.ModelData.CardId)
            {
                // Tapping the card already selected does nothing, so the recipe view is not drawn
                // again.
                return;
            }

            //選択されていたものを選択解除する
            selectUserCard.OnUnSelect();
            //新しく選択したものを選択状態にする
            userCard.OnSelect();
            // Both the tile and its model are stored: the tile so the next tap can unselect it,
            // the model so selection can be restored after tile reuse.
            selectUserCard = userCard;
            selectUserCardModel = userCard.UserCard;
            DrawAlchemyData(selectUserCardModel.ModelData.CardId);
        }
        else
        {
            //選択していなかったとき
            userCard.OnSelect();
            selectUserCard = userCard;
            selectUserCardModel = userCard.UserCard;

            //アルケミーの素材データを表示する
            DrawAlchemyData(selectUserCardModel.ModelData.CardId);
        }
    }

    //アルケミーの素材と強化後のアイテムの画面を表示する
    public void DrawAlchemyData(string cardId)
    {
        //対象のアルケミーが何であるか探し出す
        MasterCardAlchemyModel alchemy = alchemyList.FirstOrDefault(x => x.ModelData.MaterialId1 == cardId);
        // The first recipe whose MaterialId1 equals the card wins, so when several recipes share a
        // base card only that one is shown and later confirmed. A missing recipe is logged, and
        // null is still stored and passed on.
        if (alchemy == null)
        {
            Debug.LogError("進化先が不明");
        }
        selectAlchemy = alchemy;

        //アルケミーのエリアに対象のアルケミーをセットし強化後の武器ビューを生成してくれる
        alchemyAreaController.SetAlchemyData(alchemy, usedDeckCard);
    }

    //アルケミー確定がタップされた


    public void OnAlchemy()
    {
        // CanAlchemy opens its own message dialog when it fails, so nothing more happens here;
        // otherwise the user confirms in a two-button dialog before the request is sent.
        if (CanAlchemy())
        {
            TransitionSystem.openDialog("Dialog/TwoButtonDialog", R_M.Msg("2_3_2"));
            TransitionSystem.bindDialogPositiveButton(() =>
            {
                SessionModel sessionModel = SingletonMonoBehaviour<OutGameDataContainer>.Instance.SessionModel;

                HTTP.Headers header = sessionModel.GetHeaderData();

                JsonApiModel jsonAPI = new JsonApiModel();

                // Set only by the request callbacks; the blocking UI keeps polling until the server
                // answers or the request fails, and only an accepted evolution counts as success.
                bool success = false;
                bool answered = false;

                // The Id of the recipe chosen in DrawAlchemyData is sent as a query parameter on a
                // GET to card/evolution.
                string query = "?recipe_id=" + selectAlchemy.ModelData.Id;
                jsonAPI.GetRequest<SuccessResponse>("card/evolution" + query, header).Subscribe(
                    res =>
                    {
                        success = res.Success;
                        answered = true;
                    },
                    e => answered = true
                    );
                FrontWindowEffecter.BlockingUi(this, () =>
                {
                    if (success)
                    {
                        // Gold and materials change locally only once the server has made the
                        // change; then the user model is refreshed and the window replaces itself,
                        // rebuilding lists from the new data.
                        Evolution();
                        SingletonMonoBehaviour<OutGameDataContainer>.Instance.ChangeUserModel();
                        SingletonMonoBehaviour<CRISoundPlayer>.Instance.PlaySe(CRISoundPlayer.SeTypeEnum.SE_05);
                        TransitionSystem.openDialog("Dialog/SingleButtonDialog", R_M.Msg("2_3_3"), true);
                        TransitionSystem.bindDialogPositiveButton(() =>
                        {
                            gameObject.GetComponent<Window>().asyncReplaceWindow("CardAlchemyWindow", true);
                        }, true);

                        return true;
                    }
                    // A Success of false or an error both end the wait here and leave the local
                    // data untouched.
                    return answered;
                }
                );

            });
        }
    }

    /// <summary>
    /// Checks the four material slots of selectAlchemy, counting an empty id as met, then checks
    /// the gold cost. Each kind of shortage opens its own message dialog and returns false. Gold
    /// equal to the cost passes, e.g. 500 owned against a cost of 500.
    /// </summary>
    private bool CanAlchemy()
    {
        bool hasMaterial1;
        if (string.IsNullOrEmpty(selectAlchemy.ModelData.MaterialId1))
        {
            hasMaterial1 = true;
        }
        else
        {
            hasMaterial1 = CheckMaterial(selectAlchemy.ModelData.MaterialId1, selectAlchemy.ModelData.MaterialAmount1);
        }

        bool hasMaterial2;
        if (string.IsNullOrEmpty(selectAlchemy.ModelData.MaterialId2))
        {
            hasMaterial2 = true;
        }
        else
        {
            hasMaterial2 = CheckMaterial(selectAlchemy.ModelData.MaterialId2, selectAlchemy.ModelData.MaterialAmount2);
        }

        bool hasMaterial3;
        if (string.IsNullOrEmpty(selectAlchemy.ModelData.MaterialId3))
        {
            hasMaterial3 = true;
        }
        else
        {
            hasMaterial3 = CheckMaterial(selectAlchemy.ModelData.MaterialId3, selectAlchemy.ModelData.MaterialAmount3);
        }

        bool hasMaterial4;
        if (string.IsNullOrEmpty(selectAlchemy.ModelData.MaterialId4))
        {
            hasMaterial4 = true;
        }
        else
        {
            hasMaterial4 = CheckMaterial(selectAlchemy.ModelData.MaterialId4, selectAlchemy.ModelData.MaterialAmount4);
        }

        if (!hasMaterial1 || !hasMaterial2 || !hasMaterial3 || !hasMaterial4)
        {
            TransitionSystem.openDialog("Dialog/SingleButtonDialog", R_M.Msg("2_3_1"));
            return false;
        }

        UserModel user = SingletonMonoBehaviour<OutGameDataContainer>.Instance.UserModel;

        if (user.ModelData.Gold < selectAlchemy.ModelData.Gold)
        {
            TransitionSystem.openDialog("Dialog/SingleButtonDialog", R_M.Msg("2_3_4"));
            return false;
        }

        return true;
    }

    /// <summary>
    /// Ids containing card are counted as cards from userCardList, all others as items from
    /// userItemMap, and in both cases copies used by decks are subtracted. For example, 5 owned, 3
    /// in a deck and 2 needed gives 2 &lt;= 2, which is true, while 3 needed fails. An unowned card
    /// counts as 0 copies, and an item id missing from userItemMap returns false.
    /// </summary>
    private bool CheckMaterial(string materialId, int amount)
    {
        if (materialId.Contains("card"))
        {
            UserCardModel card = userCardList.FirstOrDefault(userCard => userCard.ModelData.CardId == materialId);
            int cardCount = 0;
            if (card != null)
            {
                cardCount = card.ModelData.Num;
            }

            int useCount = usedDeckCard.ContainsKey(materialId) ? usedDeckCard[materialId] : 0;

            return amount <= (cardCount - useCount);
        }
        else
        {
            if (userItemMap.ContainsKey(materialId))
            {
                int itemCount = userItemMap[materialId];
                int usedCount = 0;

                if (usedDeckCard.ContainsKey(materialId))
                {
                    usedCount = usedDeckCard[materialId];
                }

                return amount <= (itemCount - usedCount);
            }
        }

        return false;
    }

    /// <summary>
    /// Mirrors the evolution in the local container: gold drops by the recipe cost, each non-empty
    /// material slot is subtracted, and one copy of EvolveCardId is added. Its slot handling
    /// matches CanAlchemy, so the materials taken are the ones that were checked.
    /// </summary>
    private void Evolution()
    {
        SingletonMonoBehaviour<OutGameDataContainer>.Instance.UserModel.ModelData.Gold -= selectAlchemy.ModelData.Gold;

        if (!string.IsNullOrEmpty(selectAlchemy.ModelData.MaterialId1))
        {
            SubMaterial(selectAlchemy.ModelData.MaterialId1, selectAlchemy.ModelData.MaterialAmount1);
        }

        if (!string.IsNullOrEmpty(selectAlchemy.ModelData.MaterialId2))
        {
            SubMaterial(selectAlchemy.ModelData.MaterialId2, selectAlchemy.ModelData.MaterialAmount2);
        }

        if (!string.IsNullOrEmpty(selectAlchemy.ModelData.MaterialId3))
        {
            SubMaterial(selectAlchemy.ModelData.MaterialId3, selectAlchemy.ModelData.MaterialAmount3);
        }

        if (!string.IsNullOrEmpty(selectAlchemy.ModelData.MaterialId4))
        {
            SubMaterial(selectAlchemy.ModelData.MaterialId4, selectAlchemy.ModelData.MaterialAmount4);
        }

        SingletonMonoBehaviour<OutGameDataContainer>.Instance.AddCard(selectAlchemy.ModelData.EvolveCardId, 1);
    }

    /// <summary>
    /// Uses the same card substring test as CheckMaterial to choose between SubCard and SubItem.
    /// </summary>
    private void SubMaterial(string materialId, int amount)
    {
        if (materialId.Contains("card"))
        {
            SingletonMonoBehaviour<OutGameDataContainer>.Instance.SubCard(materialId, amount);
        }
        else
        {
            SingletonMonoBehaviour<OutGameDataContainer>.Instance.SubItem(materialId, amount);
        }
    }
}
