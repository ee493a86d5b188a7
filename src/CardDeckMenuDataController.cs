/*
 * Drives the deck menu: a slide view of the player's decks, an info panel for the deck under the
 * slide, and header buttons that go back or open the leader edit window. SetDeckList hands the
 * list to the slide and picks which deck to show. A watcher in Start moves the slide to that deck
 * once the slide reports IsStartEnd, then marks the screen complete. A second watcher refreshes
 * the info panel whenever the slide index changes. Opening another window passes the deck under
 * the slide as the "deck_id" transition argument.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Revolve.Models;
using UnityEngine.UI;
using LANLEDOR.TransitionSystem;
using LANLEDOR.SlideView;
using Revolve.ApiModels;
using Revolve.ApiResponseData;
using Revolve.DataContainer;
using Revolve.Utility.MonoBehaviour;
using Assets.Revolve.Scripts.Utility.Prefab;
using UniRx;

public class CardDeckMenuDataController : MonoBehaviour {

    // デッキリスト
    List<DeckModel> deckList;

    public List<DeckModel> DeckList {
        get { return this.deckList; }
    }

    [SerializeField]
    CardDeckMenuSlide deckSlide;

    public CardDeckMenuSlide DeckSlide {
        get { return this.deckSlide; }
    }

    [SerializeField]
    DeckInfoController deckInfo;

    [SerializeField]
    PrefabLoader windowHeader;

    /// <summary>
    /// Becomes true after the slide has moved to the chosen deck; read through IsComplete.
    /// </summary>
    [SerializeField]
    bool isComplete;

    public bool IsComplete {
        get { return isComplete; }
    }

    /// <summary>
    /// デッキリストをセット
    /// </summary>
    public void SetDeckList(List<DeckModel> deckList) {
        this.deckList = deckList;
        this.deckSlide.SetDeckList(deckList);

        var currentDeckId = SingletonMonoBehaviour<OutGameDataContainer>.Instance.CurrentDeckId;
        int index = 0;

        // 初回
        if (isAleadyOpen) {
            // Later calls keep the slide's current position, so a refreshed list does not jump
            // back to the current deck.
            index = this.deckSlide.GetIndex();
        } else {
            // The loop does not stop at a match, so the last deck with the current id wins; with
            // no match, index stays 0 and the first deck is shown.
            for (var i = 0; i < deckList.Count; i++) {
                if (deckList[i].ModelData.DeckId == currentDeckId) {
                    index = i;
                }
            }

            isAleadyOpen = true;
        }

        // 入れ替え対象インデックス保持
        moveDeckIndex = index;

        if (this.deckList != null) {
            this.deckInfo.SetDeckInfo(this.deckList[index].ModelData.DeckId, this.deckList[index].ModelData.Name, this.deckList[index].ToCardList(CardModel.SortOption.eNone));
        }
    }

    /// <summary>
    /// The slide moves to this index when it reports IsStartEnd.
    /// </summary>
    int moveDeckIndex;
    /// <summary>
    /// Tells the first call of SetDeckList apart from later ones.
    /// </summary>
    bool isAleadyOpen = false;

    void Start() {

        // スライド切り替わり時にデッキ情報切替え
        this.ObserveEveryValueChanged(_ => this.deckSlide.GetIndex())
            .Where(_ => this.deckList != null)
            .Subscribe(index => {
                this.deckInfo.SetDeckInfo(this.deckList[index].ModelData.DeckId, this.deckList[index].ModelData.Name, this.deckList[index].ToCardList(CardModel.SortOption.eNone));
            });

        // スライドが終わったタイミング
        this.ObserveEveryValueChanged(_ => this.deckSlide.IsStartEnd())
            .Subscribe(isStartEnd => {
                // Each time IsStartEnd turns true, the slide is moved to moveDeckIndex again.
                if(isStartEnd) {
                    this.deckSlide.MoveSlide(this.moveDeckIndex, () => {
                        this.isComplete = true;
                    });
                }
            });

        {
            var headerMenu = windowHeader.GetScript<WindowHeaderManager>();
            headerMenu.SetHelp( this.gameObject.name );

            var window = GetComponent<Window>();
            headerMenu.SetHeaderText( "デッキ", "戻る", () => {
                // Back steps to the previous screen of the transition system named after the
                // parent object.
                var trans = TransitionSystem.getInstance(transform.parent.name);
                trans.back();
            }, "A設定", () => {
                // The leader edit window reads the chosen deck through this argument.
                int deckId = deckList[deckSlide.GetIndex()].ModelData.DeckId;
                TransitionSystem.SetArgument("deck_id", deckId);

                window.asyncOpenWindow("CardDeckLeaderEditWindow");
            });
        }
    }

    /// <summary>
    /// 編集ボタン押下
    /// </summary>
    public void OnEditButton() {
        // The deck under the slide is the one that gets edited.
        int deckId = deckList[deckSlide.GetIndex()].ModelData.DeckId;

        TransitionSystem.SetArgument("deck_id", deckId);

        this.gameObject.GetComponent<Window>().asyncOpenWindow("CardDeckEditWindow");
    }

    /// <summary>
    /// クエスト出発ボタン押下
    /// </summary>
    public void OnBattleSelect() {
        int deckId = deckList[deckSlide.GetIndex()].ModelData.DeckId;

        // Selecting a deck for battle makes it the current deck for the next first open of this
        // screen, and on the server for the next login; the window closes once the server answers.
        var outGameData = SingletonMonoBehaviour<OutGameDataContainer>.Instance;
        outGameData.SetCurrentDeckId(deckId);

        bool sent = false;
        Singleton<JsonApiModel>.Instance.GetRequest<SuccessResponse>("deck/current_change?deck_id=" + deckId, outGameData.SessionModel.GetHeaderData())
            .Subscribe(res => sent = true);
        FrontWindowEffecter.BlockingUi(this, () => {
            if (sent) {
                this.gameObject.GetComponent<Window>().asyncCloseWindow(string.Empty);
            }
            return sent;
        });
    }

    /// <summary>
    /// シャッフル
    /// </summary>
    public static T[] Shuffle<T>(IEnumerable<T> src) {

        // Copies the source into a new array, so the input collection is not reordered.
        var array = System.Linq.Enumerable.ToArray(src);

        // 配列長-1以上を繰り返す
        for (var i = array.Length - 1; i >= 1; --i) {
            // 使用する配列要素のインデックスを乱数で取得する
            var j = Random.Range(0, i + 1);
            // 入れ替え場所を決定する。
            var buff = array[i];
            array[i] = array[j];
            array[j] = buff;
        }

        return array;
    }

}
