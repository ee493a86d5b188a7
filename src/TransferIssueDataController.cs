/*
 * Shows the transfer code issue screen with a closable header. Pressing issue requests a code and,
 * once that finishes, swaps this window for the code view window, which reads the new code when it
 * starts.
 */
using Assets.Revolve.Scripts.Utility.Prefab;
using UnityEngine;
using UnityEngine.UI;
using LANLEDOR.TransitionSystem;

public class TransferIssueDataController : MonoBehaviour {
    [SerializeField]
    private Text title;
    [SerializeField]
    private Text message;
    [SerializeField]
    private PrefabLoader windowHeader;
    
    private void Start() {
        var windowHeaderManager = windowHeader.GetScript<WindowHeaderManager>();
        var window = this.gameObject.GetComponent<Window>();

        windowHeaderManager.SetHeaderText("引継ぎコード発行", () => {
            window.asyncCloseWindow(string.Empty);
        });

        title.text = R_M.Title("6_8_1_1");
        message.text = R_M.Msg("6_8_1_1");
    }

    public void OnIssueButton() {
        // The window is replaced only from this callback, after issuing has finished.
        TransferAction.IssueTransferCode(this, () => {
            this.gameObject.GetComponent<Window>().asyncReplaceWindow("TransferCodeViewWindow", false);
        });
    }
}
