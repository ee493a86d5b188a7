/*
 * Shows the left and right arrows of the deck slide view only where another deck lies in that
 * direction. Both arrows start hidden. Once the controller has its deck list, a watcher on the
 * slide index shows both arrows, then hides the left one at the first deck and the right one at
 * the last deck.
 */
using UnityEngine;
using UniRx;
using LANLEDOR.SlideView;

public class CardDeckMenuArrow : MonoBehaviour {

    [SerializeField]
    GameObject leftArrow;

    [SerializeField]
    GameObject rightArrow;

    [SerializeField]
    CardDeckMenuDataController cardDeckMenuController;

    void Start() {
        this.leftArrow.SetActive(false);
        this.rightArrow.SetActive(false);

        // ボタン有効とスライドがキャンセルされたときのデータ切替
        this.ObserveEveryValueChanged(_ => this.cardDeckMenuController.DeckSlide.GetIndex())
            .Where(_ => this.cardDeckMenuController.DeckList != null)
            .Subscribe(index => {
                this.leftArrow.SetActive(true);
                this.rightArrow.SetActive(true);

                if (index <= 0) {
                    this.leftArrow.SetActive(false);
                }

                // Example: with 3 decks, index 2 hides the right arrow; with a single deck both
                // arrows stay hidden.
                if (this.cardDeckMenuController.DeckList.Count - 1 <= index) {
                    this.rightArrow.SetActive(false);
                }
            });

    }
}
