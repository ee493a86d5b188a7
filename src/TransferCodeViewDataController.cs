/*
 * Shows the issued transfer code and the player's ID in a window whose header button closes it. If
 * no code has been issued yet, it shows a notice and closes instead.
 */
using Assets.Revolve.Scripts.Utility.Prefab;
using Revolve.Utility.MonoBehaviour;
using LANLEDOR.TransitionSystem;
using UnityEngine;
using UnityEngine.UI;
using Revolve.DataContainer;

public class TransferCodeViewDataController : MonoBehaviour {
    [SerializeField]
    private PrefabLoader windowHeader;

    [SerializeField]
    private Text title;
    [SerializeField]
    private Text message;
    [SerializeField]
    private Text playerIdText;
    [SerializeField]
    private Text transferCodeText;

    private void Start() {
        var windowHeaderManager = windowHeader.GetScript<WindowHeaderManager>();
        var window = this.gameObject.GetComponent<Window>();

        windowHeaderManager.SetHeaderText("引継ぎコード発行", () => {
            window.asyncCloseWindow(string.Empty);
        });

        var transferCode = TransferAction.GetPassCode();

        // Returning here leaves the ID and code texts unfilled, since the window is already
        // closing.
        if (string.IsNullOrEmpty(transferCode)) {
            TransitionSystem.openDialog("Dialog/SingleButtonDialog", "引継ぎコードが発行されていません。\n引継ぎコードを発行してください。");
            window.asyncCloseWindow(string.Empty);
            return;
        }

        var outgameData = SingletonMonoBehaviour<OutGameDataContainer>.Instance;
        // The player ID is read from the out-game data container, which must already hold a loaded
        // user model.
        playerIdText.text = outgameData.UserModel.ModelData.PlayerId;
        transferCodeText.text = transferCode;

        title.text = R_M.Title("6_8_1_2");
        message.text = R_M.Msg("6_8_1_2");
    }
}
