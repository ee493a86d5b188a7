/*
 * Battle menu panel that opens and closes itself and turns menu choices into battle actions:
 * giving up, forcing a win, opening either deck sort view, or spawning the settings panel. Give up
 * and force win share one path. Both buttons are disabled first. Outside tutorials a giveup is
 * then sent over the network for a controller type. In tutorials that type is stored on the game
 * engine instead, and if the UI is waiting on a turn the flow is resumed with SendContinue.
 */
using System;
using Revolve.DataContainer;
using Revolve.Utility.MonoBehaviour;
using UniRx;
using UnityEngine;
using Assets.Revolve.Scripts.Battle.View;
using UnityEngine.UI;

public class MenuController : SingletonMonoBehaviour<MenuController>
{
    public Button winButton;
    public Button givupButton;
    public GameObject SortGameObjectMine;
    public GameObject SortGameObjectOp;
    public GameObject[] debugObjects;
    public GameObject battleConfigPrefab;

    private bool isTurnWait;

    /// <summary>
    /// Debug objects start hidden whenever the menu starts.
    /// </summary>
    protected override void OnStart()
    {
        foreach (GameObject debugObject in debugObjects)
        {
            debugObject.SetActive(false);
        }
    }

    public void ShowMenu()
    {
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Close runs right after the popup is requested, so the menu hides at once and the answer is
    /// handled later. Where drops a cancel, Take(1) keeps only the first answer, and the giveup is
    /// made for the local ("Mine") controller type.
    /// </summary>
    public void Givup()
    {
        UIController.Instance.BattlePopupAsObservable(
            R_M.Title("8_2_2", "ギブアップしますか？"),
            R_M.Msg("8_2_2", "敗北となりドロップアイテムを\n手に入れることはできません。"),
            "OK",
            "キャンセル"
            ).Take(1).Where(x => x).TakeUntilDestroy(gameObject).
                           Subscribe(
                           x =>
                           {
                               if (x)
                               {
                                   winButton.interactable = false;
                                   givupButton.interactable = false;

                                   if (GameEngine.Instance.BattleData.BattleMode != BattleDataContainer.BattleModeEnum.Tutorial)
                                   {
                                       NetworkEngine.Instance.SendGiveup(GameEngine.Instance.GetControllerType("Mine").ToString());
                                   }
                                   else
                                   {
                                       GameEngine.Instance.GiveupControllerType = GameEngine.Instance.GetControllerType("Mine").ToString();
                                       if (UIController.Instance.IsTurnWait)
                                       {
                                           UIController.Instance.SendContinue();
                                       }
                                   }
                               }
                           });

        Close();
    }

    /// <summary>
    /// This follows the same path as giving up, but for the "Op" controller type, so the opponent
    /// is the side that gives up.
    /// </summary>
    public void ForceWin()
    {
        winButton.interactable = false;
        givupButton.interactable = false;

        if (GameEngine.Instance.BattleData.BattleMode != BattleDataContainer.BattleModeEnum.Tutorial)
        {
            NetworkEngine.Instance.SendGiveup(GameEngine.Instance.GetControllerType("Op").ToString());
        }
        else
        {
            GameEngine.Instance.GiveupControllerType = GameEngine.Instance.GetControllerType("Op").ToString();
            if (UIController.Instance.IsTurnWait)
            {
                UIController.Instance.SendContinue();
            }
        }

        Close();
    }

    public void DeckSortMine()
    {
        SortGameObjectMine.SetActive(true);
        Close();
    }

    public void DeckSortOp()
    {
        SortGameObjectOp.SetActive(true);
        Close();
    }

    public void ShowSettings()
    {
        // The panel is parented to the menu's parent rather than to the menu, because Close
        // deactivates this object and that would hide its children. Scale and local position are
        // reset after parenting so the panel sits at the parent's origin at unit size.
        var go = Instantiate(battleConfigPrefab);
        go.transform.SetParent(transform.parent, true);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;

        Close();
    }
}
