/*
 * Card list tile that opens the card detail on both tap and long tap while canTap is true, and
 * shows or hides a grey frame on request. The frame starts hidden in Start, and subclasses reuse
 * both canTap and the frame.
 */
using UnityEngine;
using LANLEDOR.List;
using UnityEngine.UI;
using LANLEDOR.TransitionSystem;
using Revolve.Models;

public class CardBoxUserCard : CardIconSimple
{
    [SerializeField]
    protected GameObject grayOutFrame;

    protected CardBoxDataController cardBoxDataController;

    protected bool canTap = true;

    // Use this for initialization
    protected void Start () {
        base.Start();
        //グレーアウトの枠を非表示にする
        grayOutFrame.SetActive(false);
    }

    public override void OnTap()
    {
        if (canTap)
        {
            CardDetailAction.OpenCardDetail(CardModel, null, true);
        }
    }

    public override void OnLongTap()
    {
        if (canTap)
        {
            CardDetailAction.OpenCardDetail(CardModel, null, true);
        }
    }

    public void VisibleGayFrame()
    {
        grayOutFrame.SetActive(true);
    }

    public void InVisibleGayFrame()
    {
        grayOutFrame.SetActive(false);
    }

    public void SetDataController(CardBoxDataController controller)
    {
        cardBoxDataController = controller;
    }
}
