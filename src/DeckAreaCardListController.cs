/*
 * Shows the cards of the deck being edited as a horizontal scrolling row with a scroll bar and
 * left and right arrows. The row is redrawn whenever the edit controller's DeckChangeStream emits,
 * and once in Start from the controller's current list. Each redraw moves the row's card objects
 * into a queue and hands them out again before instantiating any new one. The class also supplies
 * the row's sort order, hides the arrows near either end of the scroll range, and can scroll so a
 * given card comes into view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Revolve.Models;
using UniRx;
using Revolve.Utility.MonoBehaviour;
using System.Linq;
using Revolve.DataContainer;

public class DeckAreaCardListController : MonoBehaviour {

    /// <summary>
    /// Normalized scroll distance from either end within which that end's arrow is hidden.
    /// </summary>
    const float Buffer = 0.05f;

    [SerializeField]
    CardDeckEditDataController deckEditController;

    [SerializeField]
    FixedScrollRect deckScroll;

    [SerializeField]
    FlexibleContent deckContent;

    GameObject prefab;

    [SerializeField]
    GameObject deckScrollBar;

    [SerializeField]
    GameObject arrowLeft;

    [SerializeField]
    GameObject arrowRight;

    List<GameObject> deckCardObject = new List<GameObject>();
    Queue<GameObject> deckCardObjectPool = new Queue<GameObject>();

    // Use this for initialization
    void Start () {

        this.deckEditController.DeckChangeStream
            .Subscribe(deckCardList => {
                this.SetCardList(deckCardList);
                // Five or fewer cards need no scrolling here, so the bar and both arrows are
                // hidden.
                if(deckCardList.Count <= 5) {
                    deckScrollBar.SetActive(false);
                    arrowLeft.SetActive(false);
                    arrowRight.SetActive(false);
                } else {
                    deckScrollBar.SetActive(true);
                    arrowLeft.SetActive(true);
                    arrowRight.SetActive(true);
                }
            });

        this.SetCardList(deckEditController.DeckCardList);

        // FlexibleContentの並び順を編集
        this.deckContent.OnListSort = (objectList) => {
            // objectListから対象を絞ってソート
            List<CardModel> deckCardList = objectList.Select(x => x.GetComponent<DeckAreaCard>().CardModel).ToList();

            deckCardList = CardModel.Sort(deckCardList, CardModel.SortOption.eNone);

            // カードIDをリスト化
            // 重複削除
            List<string> CardIdList = deckCardList.Select(x => x.ModelData.CardId).Distinct().ToList();

            // CardIdList順にリストを戻す
            List<GameObject> sortedObjList = new List<GameObject>();
            // Objects are gathered per id in sorted order, so all copies of one card end up next
            // to each other. Example: objects for A, B, A, where the sort puts A first, come back
            // as A, A, B.
            foreach(var id in CardIdList) {
                GameObject[] objs = objectList.Where(x => x.GetComponent<DeckAreaCard>().CardModel.ModelData.CardId == id).ToArray();
                foreach(var o in objs) {
                    sortedObjList.Add(o);
                }
            }

            return sortedObjList;
        };

        this.ObserveEveryValueChanged( _ => this.deckScroll.normalizedPosition)
            .Subscribe(position => {
                // The arrows follow the scroll position only while the bar is shown, that is, with
                // more than five cards.
                if(deckScrollBar.active) {
                    // Example: at x = 0.03 the left arrow hides; at x = 0.96 the right arrow
                    // hides, since 0.95 <= 0.96.
                    if(position.x <= Buffer) {
                        arrowLeft.SetActive(false);
                    } else {
                        arrowLeft.SetActive(true);
                    }

                    if((1.0f - Buffer) <= position.x) {
                        arrowRight.SetActive(false);
                    } else {
                        arrowRight.SetActive(true);
                    }
                }
            });
    }

    public void SetCardList(List<CardModel> cardList) {
        this.DrawList(cardList);
    }

    void DrawList(List<CardModel> cardList) {

        // The pool is refilled from the objects on screen right now, so nothing is ever created
        // twice for one redraw; objects the last redraw left unused are destroyed, not dropped.
        foreach (var leftObj in this.deckCardObjectPool) {
            Destroy(leftObj);
        }
        this.deckCardObjectPool.Clear();

        if (0 < this.deckContent.ItemList.Count) {
            foreach (var deckObj in this.deckContent.ItemList) {
                deckObj.SetActive(false);
                this.deckCardObjectPool.Enqueue(deckObj);
            }
            this.deckContent.ItemList.Clear();
        } 


        foreach (var card in cardList) {

            GameObject deckCardObj = CreateOrReuse(card);

            this.deckContent.ItemList.Add(deckCardObj);
        }

        // サイズ調整
        this.deckContent.ReSize(0, 0);

        // MoveScroll divides by this count, so it always equals the length of the row drawn last.
        deckScroll.HorizontalElementCount = this.deckContent.ItemList.Count;
        deckScroll.TargetPosition = deckScroll.FindSnapPosition();
    }

    /// <summary>
    /// Takes a hidden object from the pool when one is left, or else instantiates the prefab, which
    /// is loaded on first use. Either way the card and controller are set again, so a reused object
    /// shows the new card.
    /// </summary>
    GameObject CreateOrReuse(CardModel card) {

        GameObject deckCardObj;

        // 表示に使われていないプレハブがあれば使用する
        if (0 < this.deckCardObjectPool.Count) {
            deckCardObj = this.deckCardObjectPool.Dequeue();
            deckCardObj.SetActive(true);
        } else {
            if (this.prefab == null) {
                this.prefab = LANLEDOR.TransitionSystem.TransitionSystemLoader.load<GameObject>("Card/Deck/DeckAreaCard");
            }

            deckCardObj = GameObject.Instantiate(prefab);
        }

        // カードモデル設定
        var deckAreaCard = deckCardObj.GetComponent<DeckAreaCard>();
        deckAreaCard.SetCard(card);

        deckAreaCard.SetDataController(this.deckEditController);

        return deckCardObj;
    }

    /// <summary>
    /// 任意のカードが見える位置までスクロールさせます
    /// </summary>
    /// <param name="card">スクロールさせるカードモデル</param>
    public void MoveScroll(CardModel card) {

        List<CardModel> cardList = this.deckEditController.DeckCardList;

        int index = 0;
        // スクロールバー上のインデックスを取得
        // 見えている数がカードの数とイコールだった場合もこれでスクロールできる
        foreach (var c in cardList) {
            // Positions count from 1 and gain one more at the match, so index ends at the match's
            // position plus one. With no match, the loop ends at the card count.
            index++;

            if (card.ModelData.CardId == c.ModelData.CardId) {
                index++;
                break;
            }
        }
        // サイズを超えたインデックスを修正
        if (cardList.Count <= index) {
            index = cardList.Count;
        }

        // 検索されたインデックスまでの見えるカードの数を実数に変更
        // 先頭同士を合わせる様にサイズを調整する
        // 見えているカード数が0ならそのまま入れる
        float IndexNum;
        // A card already inside the first visible page needs no scroll, and the position stays at
        // 0; so does an index equal to the visible count, which would divide zero by zero when the
        // whole deck fits.
        if (index <= this.deckScroll.HorizontalViewElementCount) {
            IndexNum = 0;
        } else {
            // Continuing the example with 5 cards visible out of 10: (8 - 5) / (10 - 5) = 0.6 of
            // the scroll range.
            IndexNum = (float)(index - deckScroll.HorizontalViewElementCount)
               / (float)(deckScroll.HorizontalElementCount - deckScroll.HorizontalViewElementCount);
        }

        // Only x changes; the current target y is kept.
        this.deckScroll.TargetPosition = new Vector2(IndexNum, deckScroll.TargetPosition.y);
    }

    /// <summary>
    /// Lays out the existing items again without rebuilding them or touching the pool.
    /// </summary>
    public void ReDraw() {

        deckContent.ReSize(0, 0);
    }
}
