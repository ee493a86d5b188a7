/*
 * Debug screen that sets a start and an end rank point and opens the rank-up window to preview its
 * animation. On enable it stores the defaults as the transition arguments "prev" = 0 and "now" =
 * 100. Each button opens an input dialog and overwrites its argument when confirmed. The rank-up
 * window reads both arguments in its Start.
 */
using UnityEngine;

public class DebugRankInputDataController : MonoBehaviour
{
    public void OnEnable()
    {
        // Both arguments are reset every time the object is enabled, so values entered on an
        // earlier visit are dropped.
        LANLEDOR.TransitionSystem.TransitionSystem.SetArgument("prev", 0);
        LANLEDOR.TransitionSystem.TransitionSystem.SetArgument("now", 100);
    }

    public void OnPrev()
    {
        LANLEDOR.TransitionSystem.TransitionSystem.openDialog("Dialog/InputFieldDialog", "開始POINT");
        var inputFieldDialog = LANLEDOR.TransitionSystem.TransitionSystem.GetDialogObject(false).GetComponent<InputFieldDialog>();
        // The dialog is pre-filled with the same default that OnEnable stored.
        inputFieldDialog.SetInputValue("0");
        LANLEDOR.TransitionSystem.TransitionSystem.bindDialogPositiveButton(() =>
        {
            var inputValue = inputFieldDialog.GetInputValue();
            // int.Parse accepts only an integer string; the argument is written only if parsing
            // succeeds.
            var intVal = int.Parse(inputValue);
            LANLEDOR.TransitionSystem.TransitionSystem.SetArgument("prev", intVal);
        });
    }

    public void OnNow()
    {
        LANLEDOR.TransitionSystem.TransitionSystem.openDialog("Dialog/InputFieldDialog", "終了POINT");
        var inputFieldDialog = LANLEDOR.TransitionSystem.TransitionSystem.GetDialogObject(false).GetComponent<InputFieldDialog>();
        inputFieldDialog.SetInputValue("100");
        LANLEDOR.TransitionSystem.TransitionSystem.bindDialogPositiveButton(() =>
        {
            var inputValue = inputFieldDialog.GetInputValue();
            var intVal = int.Parse(inputValue);
            LANLEDOR.TransitionSystem.TransitionSystem.SetArgument("now", intVal);
        });
    }

    public void OnOpen()
    {
        // The rank-up window reads "prev" and "now" when it starts, so any values entered before
        // this call are the ones it shows.
        gameObject.GetComponent<LANLEDOR.TransitionSystem.Window>().asyncOpenWindow("DebugRankUpWindow");
    }
}
