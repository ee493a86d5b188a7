/*
 * A card tile in the leader edit list with a select frame. A tap is passed to the data controller,
 * which decides the selection and calls OnSelect or OnUnSelect. Those two keep isSelect and the
 * frame in step. SetDataController must be called before any tap.
 */
using UnityEngine;
using UnityEngine.UI;
using Revolve.Models;
using UniRx;
using Revolve.Views;

public class LeaderEditCard : CardIconSimple {

    [SerializeField]
    protected GameObject selectFrame;

    protected bool isSelect;
    public bool IsSelect {
        get { return isSelect; }
    }

    CardDeckLeaderEditDataController dataController;

    public virtual void OnSelect() {
        this.isSelect = true;
        this.selectFrame.SetActive(true);
    }

    public virtual void OnUnSelect() {
        this.isSelect = false;
        this.selectFrame.SetActive(false);
    }

    /// <summary>
    /// タップ
    /// </summary>
    public override void OnTap() {
        this.dataController.SetLeaderCard(this);
    }

    /// <summary>
    /// カード選択コントローラのセット
    /// </summary>
    public void SetDataController(CardDeckLeaderEditDataController ctr) {

        this.dataController = ctr;
    }
}
