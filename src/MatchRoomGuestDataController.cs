/*
 * Handles the guest side of a room match: the user types a room ID, joins the host's room and,
 * when the battle command arrives, moves to the battle scene. Update enables the match button only
 * for an ID exactly RoomIdLength characters long, and OnMuchButton checks this again before
 * connecting. OnMuchButton registers room command callbacks on the MatchRoom base, then opens a
 * search dialog whose cancel button leaves the room. PreBattle stores where to return after the
 * battle, plus the room data for a rematch, before the scene changes.
 */
using Revolve;
using Revolve.Models;
using Revolve.Models.MasterConst;
using Revolve.Utility;
using Revolve.DataContainer;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using LANLEDOR.TransitionSystem;
using Assets;
using Assets.Revolve.Scripts.Utility;
using Revolve.Utility.Resource;
using Revolve.Utility.MonoBehaviour;
using Assets.Revolve.Scripts.Utility.Prefab;
using UniRx;

public class MatchRoomGuestDataController : MatchRoom
{
    public const int RoomIdLength = 5;

    #region inspector

    [SerializeField]
    private Button matchButton;

    [SerializeField]
    private Text roomMessageText;

    [SerializeField]
    protected PrefabLoader userProfileLoader;

    #endregion

    #region member

    private SearchDialog dialog;

    private UserProfilePlate userProfile;

    [SerializeField]
    PrefabLoader windowHeader;

    /// <summary>
    /// Loads the profile prefab on first access and caches the plate for later calls.
    /// </summary>
    private UserProfilePlate UserProfile
    {
        get
        {
            if (userProfile != null) { return userProfile; }
            userProfileLoader.PrefabLoad();

            userProfile = userProfileLoader.GetScript<UserProfilePlate>();
            return userProfile;
        }
    }

    [SerializeField]
    private InputField roomIdInput;
    private string roomId = string.Empty;
    private MatchRoomMode matchMode = MatchRoomMode.eGuest;

    #endregion

    #region MonoBehaviour

    void Start()
    {
        var header = windowHeader.GetScript<WindowHeaderManager>();
        Window window = gameObject.GetComponent<Window>();
        header.SetHeaderText("ルームマッチ", () =>
        {
            window.asyncCloseWindow(string.Empty);
        });

        roomMessageText.text = R_M.Msg("1_5_4", string.Empty);
    }

    void OnEnable()
    {
        // Starts disabled; Update re-evaluates it every frame from the length of the input.
        matchButton.interactable = false;
        UserModel userModel = OutGameDataContainer.Instance.UserModel;
        UserProfile.SetUserData(userModel);
    }

    void Update()
    {
        if (roomIdInput.text.Length == RoomIdLength)
        {
            matchButton.interactable = true;
        }
        else
        {
            matchButton.interactable = false;
        }
    }

    #endregion

    #region submit

    public void OnMuchButton()
    {
        // Both checks must pass. A deck containing a maintenance card is then rejected with a
        // dialog before any connection is made.
        if (!matchButton.IsInteractable()) { return; }

        if (roomIdInput.text.Length != RoomIdLength)
        {
            return;
        }
        DeckModel deckModel = OutGameDataContainer.Instance.GetCurrentDeck();
        if (deckModel.IsInMaintenanceCard())
        {
            TransitionSystem.openDialog("Dialog/SingleButtonDialog", R_M.Msg("2_1_3_2", string.Empty), true);
            return;
        }

        UserModel userModel = OutGameDataContainer.Instance.UserModel;

        roomId = roomIdInput.text;
        // Joins as a guest, using the user's uid as its identifier.
        ConnectRoom(userModel.ModelData.Uid.ToString(), roomId, matchMode, 15);
        // On join timeout, the room is ended and the search dialog is replaced by a message
        // dialog.
        AddCmdCallback(CmdGuestJoinTimeOut, () =>
        {
            EndRoom();

            TransitionSystem.closeDialog(false);
            TransitionSystem.openDialog("Dialog/SingleButtonDialog", R_M.Msg("1_5_2", string.Empty), false);
        });
        // The host-close and full-room commands are only logged here.
        AddCmdCallback(CmdHostClose, () =>
        {
            Debug.Log(CmdHostClose);
        });
        AddCmdCallback(CmdHostFullMember, () =>
        {
            Debug.Log(CmdHostFullMember);
        });
        // Battle start. PreBattle must run before the scene change so that the return path and
        // rematch data are already stored.
        AddCmdCallback(CmdChangeButtle, () =>
        {
            PreBattle();

            TransitionSystem.closeDialog(false);

            PreChangeScene();

            SceneNameEnum scene = SceneNameEnum.Battle;
            var input = new SceneTransitionConfig();
            input.SceneName = scene.ToString();
            input.inTransitionType = TransitionType.BlackFade;
            input.outTransitionType = TransitionType.BlackFade;
            input.waitTransitionType = TransitionWaitType.Tips;
            input.PreLoadSceneFunc = null;
            input.EndLoadSceneFunc = null;
            input.LoadingWait = true;
            input.Interval = .3f;
            input.AsyncLoad = true;

            FadeSceneTransition.Instance.ChangeScene(input);

        });

        // Cleared so that StartConnection cannot act on a dialog from an earlier attempt before
        // the new one is stored.
        dialog = null;
        TransitionSystem.openDialog("Dialog/SearchDialog", R_M.Msg("1_5_1", string.Empty), false);
        var buttonText = TransitionSystem.GetDialogPositiveButtonText(false);
        if (buttonText != null)
        {
            buttonText.text = "キャンセル";
        }
        // Cancel ends the room, disconnects, and blocks the UI until the matching controller
        // reports that it is ready.
        TransitionSystem.bindDialogPositiveButton(() =>
        {
            EndRoom();
            Disconnect();
            FrontWindowEffecter.BlockingUi(this, () => { return SingletonMonoBehaviour<PhotonMatchingController>.Instance.IsReady; });
        }, false);

        dialog = TransitionSystem.GetDialogObject(false).GetComponent<SearchDialog>();
    }

    /// <summary>
    /// Once the connection starts, the search dialog is made non-interactive.
    /// </summary>
    public override void StartConnection()
    {
        base.StartConnection();
        if (dialog != null)
        {
            dialog.SetInteractable(false);
        }
    }

    public void OnValueChange()
    {
    }

    public void OnClose()
    {
        Disconnect();
    }

    /// <summary>
    /// Refreshes the profile plate when the partner change window runs its callback.
    /// </summary>
    public void OnPartnerButton()
    {
        PartnerActionUtility.OpenPartnerChangeWindow(this, () =>
        {
            UserModel userModel = OutGameDataContainer.Instance.UserModel;
            UserProfile.SetUserData(userModel);
        }, false);
    }

    /// <summary>
    /// After the battle, the next scene is My Page with the rematch window; the lose action
    /// replaces this with the multiplayer top window.
    /// </summary>
    private void PreBattle()
    {
        OutGameDataContainer outGameData = OutGameDataContainer.Instance;
        outGameData.ClearNextSceneAndWindow();
        outGameData.SetOpenWindowName("MatchRoomRematchWindow");
        outGameData.PushNextSceneNameEnum(SceneNameEnum.Mypage);
        DeckModel deckModel = outGameData.DeckList.FirstOrDefault(x => x.ModelData.DeckId == outGameData.CurrentDeckId);
        outGameData.SetLastRoomData(new RoomMatchData(roomId, matchMode));
        outGameData.SetLastBattleKey(battleKey);

        // Stores a factory so that a room observable can be recreated later with the same battle
        // key.
        outGameData.SetCreateOnRoomActionAsObservable(() => RoomObservableCreate(battleKey));
        outGameData.SetLoseAction(() =>
        {
            outGameData.ClearNextSceneAndWindow();
            outGameData.SetOpenWindowName("MultiTopWindow");
            outGameData.PushNextSceneNameEnum(SceneNameEnum.Mypage);
        });

        // A preceding value of 2 selects player two; any other value keeps player one.
        var playType = GameEngine.ControllerType.PlayerOne;
        if (preceding == 2) {
            playType = GameEngine.ControllerType.PlayerTwo;
        }

        PreBattleAction.PreBattleRoom(outGameData.UserModel.ModelData.Uid,
                                      playType,
                                      deckModel.ToCardList(CardModel.SortOption.eNone));
    }

    #endregion
}
