/*
 * Drives the rank match screen: each time it is enabled it reads the active rank match schedule
 * and shows the player's rank, the points left to the next rank, a progress bar, win counts and
 * the profile plate. OnMatchButton checks the schedule and the current deck, then asks
 * ConnectRankRoom to join a room for the player's rank group. Its final argument chains a second
 * attempt at another group and then a CreateRankRoom call. The room mode reported back goes
 * through MatchModeAction to MatchHost or MatchGuest. Those register command callbacks that
 * prepare the battle data and change scene. The schedule, the current rank and retryCount are
 * shared between these methods.
 */
using Assets.Revolve.Scripts.Utility.Prefab;
using static GameEngine;
using Newtonsoft.Json;
using Revolve.DataContainer;
using System;
using System.Collections.Generic;
using System.Linq;
using LANLEDOR.TransitionSystem;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Assets.Revolve.Scripts.Utility;

public class MatchRankingDataController : MatchRoom
{
    /// <summary>
    /// Passed as the timeout argument to every ConnectRankRoom and CreateRankRoom call made from
    /// OnMatchButton.
    /// </summary>
    private const int DefaultTimeOut = 15;

    [SerializeField] protected PrefabLoader windowHeader;

    // ポップアップダウン
    [SerializeField]
    private PopDownController RankMatchPopDown;

    [SerializeField] private Text Win;
    [SerializeField] private Text Consecutive;
    [SerializeField] private Text Best;

    [SerializeField] private Text RankName;

    [SerializeField]
    protected PrefabLoader userProfileLoader; // ユーザープロフィール情報のプレハブ

    private UserProfilePlate userProfile;

    // ユーザープロフィール取得（なければprefabから生成）
    private UserProfilePlate UserProfile
    {
        get
        {
            // The plate is created from the prefab only on first access and cached after that, so
            // later calls to SetUserData reuse the same instance.
            if (userProfile != null)
            {
                return userProfile;
            }
            userProfileLoader.PrefabLoad();
            userProfile = userProfileLoader.GetScript<UserProfilePlate>();
            return userProfile;
        }
    }

    // RPテキスト
    [SerializeField]
    private Text NextRpText;

    // RPバー
    [SerializeField] private Revolve.Utility.uGui.SimpleBar RpBar;

    void Start()
    {
        // Start only builds the header. The rank figures are refreshed in OnEnable, which Unity
        // calls again every time the object is re-enabled.
        var header = windowHeader.GetScript<WindowHeaderManager>();

        var window = this.gameObject.GetComponent<Window>();

        Revolve.Models.MasterRankMatchScheduleModel defaultModel =
            Revolve.Models.MasterRankMatchScheduleModel.GetDefaultMasterRankMatchScheduleModel();

        Assets.Revolve.Scripts.Utility.Lazy<List<Revolve.Models.MasterBattlePointRewardModel>> masterBattlePointRewardModel =
            new Assets.Revolve.Scripts.Utility.Lazy<List<Revolve.Models.MasterBattlePointRewardModel>>(() =>
                Revolve.Models.MasterBattlePointRewardModel.GetAll(defaultModel.ModelData.RewardGroupId));

        // RP報酬があるとき
        if (defaultModel != null && masterBattlePointRewardModel.value != null)
        {
            // ヘッダー
            header.SetHeaderText("ランクマッチ", "戻る",
                delegate { window.asyncCloseWindow(string.Empty); }, "RP報酬",
                delegate { window.asyncOpenWindow("MatchRankingRewardWindow"); });
        }
        else
        {
            header.SetHeaderText("ランクマッチ", delegate { window.asyncCloseWindow(string.Empty); });
        }
    }

    void OnEnable()
    {
        // The schedule is fetched again on each enable because OnMatchButton and
        // PreBattleHost/PreBattleGuest read this field later.
        rankMatchScheduleModel =
            Revolve.Models.MasterRankMatchScheduleModel.GetDefaultMasterRankMatchScheduleModel();

        // With no active schedule the screen shows a single-button dialog whose button
        // force-replaces this window with MultiTopWindow. The early return leaves the labels and
        // nowRank as they were.
        if (rankMatchScheduleModel == null)
        {
            TransitionSystem.openDialog("Dialog/SingleButtonDialog", R_M.Msg("1_5_5"));
            TransitionSystem
                .bindDialogPositiveButton(
                    delegate
                    {
                        var window = this.gameObject.GetComponent<Window>();
                        window.asyncForceReplaceWindow("MultiTopWindow");
                    });
            return;
        }

        var rankMatchId = rankMatchScheduleModel.ModelData.RankMatchId;
        var currentPoint =
            Revolve
                .Utility
                .MonoBehaviour
                .SingletonMonoBehaviour<OutGameDataContainer>
                .Instance
                .Multi
                .GetRankMatchPoint(rankMatchId);
        nowRank =
            Revolve
                .Utility
                .MonoBehaviour
                .SingletonMonoBehaviour<OutGameDataContainer>
                .Instance
                .Multi
                .GetMasterBattleRankModel(rankMatchId);

        // This is the rank one step above the current one, used for the threshold.
        var nextRank = nowRank.GetNextRankModel(1, 0);

        RankName.text = nowRank.ModelData.RankName;

        // Once the current rank reaches the value from GetMaxRank(0), the label reads MAX and the
        // bar is full. The nextRank values are then not used.
        if (Revolve.Models.MasterBattleRankModel.GetMaxRank(0) <= nowRank.ModelData.Rank)
        {
            NextRpText.text = "MAX";
            RpBar.Value = 100;
        }
        else
        {
            // Points still needed: the next rank's threshold minus the current points.
            NextRpText.text = (nextRank.ModelData.NeedPoint - currentPoint).ToString();
            // Progress within the current rank band, as a percentage. Example: the current rank
            // needs 100, the next needs 200 and the player has 150, so (150−100)/(200−100)×100 =
            // 50. The float casts keep the division from truncating to 0.
            RpBar.Value = ((float)(currentPoint - nowRank.ModelData.NeedPoint) / (float)(nextRank.ModelData.NeedPoint - nowRank.ModelData.NeedPoint)) * 100;
        }

        // The three counters come from the mission action data and are shown with the 勝 suffix.
        // They are total rank wins, the current streak and the best streak.
        Win.text = Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<OutGameDataContainer>.Instance.Mission.UserActionData.RankWinCount + "勝";
        Consecutive.text = Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<OutGameDataContainer>.Instance.Mission.UserActionData.RankSuccession + "勝";
        Best.text = Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<OutGameDataContainer>.Instance.Mission.UserActionData.HighestRankSuccession + "勝";
        UserProfile.SetUserData(Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<OutGameDataContainer>.Instance.UserModel);
    }

    void Update()
    {
    }

    /// <summary>
    /// Only the host join-timeout callback increments this. OnMatchButton adds 1 to it to choose
    /// the group for its second room search, so each host timeout moves that search further.
    /// FindNextRank compares it against its tryCount.
    /// </summary>
    private int retryCount = 0;

    private Revolve.Models.MasterRankMatchScheduleModel rankMatchScheduleModel;

    private Revolve.Models.MasterBattleRankModel nowRank;

    private SearchDialog dialog;


    // ホスト時の初期化
    private void MatchHost()
    {
        var user = Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<OutGameDataContainer>.Instance.UserModel;

        ClearCallback();

        // On a join timeout the room is ended and the search dialog closed. The error dialog opens
        // only once the disconnect observable emits. The UI stays blocked until the matching
        // controller reports IsReady again.
        AddCmdCallback(CmdGuestJoinTimeOut,
            delegate
            {
                EndRoom();
                TransitionSystem.closeDialog();

                PhotonMatchingController
                    .Instance
                    .DisConnectAsObservable()
                    .Subscribe(
                    delegate (Unit _)
                    {
                        TransitionSystem.openDialog("Dialog/SingleButtonDialog", R_M.Msg("1_5_2"), false);
                    });

                FrontWindowEffecter
                    .BlockingUi(this, () => PhotonMatchingController.Instance.IsReady);

                retryCount++;
            });
                
        // A guest leaving is only logged here; no state changes.
        AddCmdCallback(CmdGuestLeave,
            delegate
            {
                Debug.Log(CmdGuestLeave);
            });

        // Order matters: EndRoom first, then PreBattleHost rebuilds the scene and window queue and
        // the battle data. Only after that is the next scene read from OutGameDataContainer and
        // loaded with black fades, a tips wait and asynchronous loading.
        AddCmdCallback(CmdChangeButtle,
            delegate
            {
                EndRoom();
                PreBattleHost();
                Debug.Log(CmdGuestReady);
                TransitionSystem.closeDialog();
                PreChangeScene();

                var outGameData = Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<OutGameDataContainer>.Instance;
                var nextScene = outGameData.GetNextSceneNameEnum();
                var config = new Revolve.Utility.SceneTransitionConfig
                {
                    SceneName = nextScene.ToString(),
                    inTransitionType = Revolve.Utility.TransitionType.BlackFade,
                    outTransitionType = Revolve.Utility.TransitionType.BlackFade,
                    waitTransitionType = Revolve.Utility.TransitionWaitType.Tips,
                    PreLoadSceneFunc = null,
                    EndLoadSceneFunc = null,
                    LoadingWait = true,
                    Interval = 0.3f,
                    AsyncLoad = true
                };
                Revolve.Utility.FadeSceneTransition.Instance.ChangeScene(config);
            });
    }

    /// <summary>
    /// Mirrors MatchHost for the guest side. The guest timeout handler does not touch retryCount,
    /// and a host closing or filling the room is only logged.
    /// </summary>
    private void MatchGuest()
    {
        var user = Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<OutGameDataContainer>.Instance.UserModel;

        ClearCallback();
        AddCmdCallback(CmdGuestJoinTimeOut,
            delegate
            {
                EndRoom();
                TransitionSystem.closeDialog();

                PhotonMatchingController
                    .Instance
                    .DisConnectAsObservable()
                    .Subscribe(
                    delegate (Unit _)
                    {
                        TransitionSystem.openDialog("Dialog/SingleButtonDialog", R_M.Msg("1_5_2"), false);
                    });

                FrontWindowEffecter
                    .BlockingUi(this, () => PhotonMatchingController.Instance.IsReady);
            });

        AddCmdCallback(CmdHostClose,
            delegate
            {
                Debug.Log(CmdHostClose);
            });
        AddCmdCallback(CmdHostFullMember,
            delegate
            {
                Debug.Log(CmdHostFullMember);
            });
        // Same sequence as the host's battle start, but uses PreBattleGuest to prepare the battle
        // data.
        AddCmdCallback(CmdChangeButtle,
            delegate
            {
                EndRoom();
                PreBattleGuest();
                TransitionSystem.closeDialog();
                PreChangeScene();

                var outGameData = Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<OutGameDataContainer>.Instance;
                var nextScene = outGameData.GetNextSceneNameEnum();
                var config = new Revolve.Utility.SceneTransitionConfig
                {
                    SceneName = nextScene.ToString(),
                    inTransitionType = Revolve.Utility.TransitionType.BlackFade,
                    outTransitionType = Revolve.Utility.TransitionType.BlackFade,
                    waitTransitionType = Revolve.Utility.TransitionWaitType.Tips,
                    PreLoadSceneFunc = null,
                    EndLoadSceneFunc = null,
                    LoadingWait = true,
                    Interval = 0.3f,
                    AsyncLoad = true
                };
                Revolve.Utility.FadeSceneTransition.Instance.ChangeScene(config);
            });
    }

    public void OnMatchButton()
    {
        // The schedule is checked again on the button press, and a missing one gets the same
        // dialog and redirect as in OnEnable.
        rankMatchScheduleModel =
            Revolve.Models.MasterRankMatchScheduleModel.GetDefaultMasterRankMatchScheduleModel();

        if (rankMatchScheduleModel == null)
        {
            TransitionSystem.openDialog("Dialog/SingleButtonDialog", R_M.Msg("1_5_5"));
            TransitionSystem
                .bindDialogPositiveButton(
                    () =>
                    {
                        var window = this.gameObject.GetComponent<Window>();
                        window.asyncForceReplaceWindow("MultiTopWindow");
                    });
            return;
        }

        var deck = Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<OutGameDataContainer>
            .Instance
            .GetCurrentDeck();
        // A deck containing a card under maintenance blocks matching with a dialog, before any
        // room callback is registered or connection attempted.
        if (deck.IsInMaintenanceCard())
        {
            TransitionSystem.openDialog("Dialog/SingleButtonDialog", R_M.Msg("2_1_3_2"), true);
            return;
        }


        var outGame = Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<OutGameDataContainer>.Instance;
        // The player's Uid and rank group, as strings, are the room parameters sent to
        // ConnectRankRoom.
        string name = outGame.UserModel.ModelData.Uid.ToString();
        string rank = nowRank.ModelData.RankGroup.ToString();

        // Registers the timeout handling before connecting, with the same close, disconnect and
        // block sequence used by the host and guest handlers.
        AddCmdCallback(CmdGuestJoinTimeOut,
            delegate
            {
                EndRoom();
                TransitionSystem.closeDialog();

                PhotonMatchingController
                    .Instance
                    .DisConnectAsObservable()
                    .Subscribe(
                    delegate (Unit _)
                    {
                        TransitionSystem.openDialog("Dialog/SingleButtonDialog", R_M.Msg("1_5_2"), false);
                    });
                FrontWindowEffecter
                    .BlockingUi(this, () => PhotonMatchingController.Instance.IsReady);
            });

        string rankMatchId = rankMatchScheduleModel.ModelData.RankMatchId;
        // First attempt uses the player's own rank group. The final argument calls ConnectRankRoom
        // again with the group from GetNextGroupRankModel(retryCount + 1, 0). That call's own
        // final argument calls CreateRankRoom back at the player's own group. With retryCount 0
        // the second attempt passes 1.
        ConnectRankRoom(
            name,
            rank,
            rankMatchId,
            DefaultTimeOut,
            MatchModeAction,
            () =>
            {
                var nextRank = nowRank.GetNextGroupRankModel(retryCount + 1, 0);
                string nextGroup = nextRank.ModelData.RankGroup.ToString();
                ConnectRankRoom(
                    name,
                    nextGroup,
                    rankMatchId,
                    DefaultTimeOut,
                    MatchModeAction,
                    () => CreateRankRoom(
                        name,
                        rank,
                        rankMatchId,
                        DefaultTimeOut,
                        MatchModeAction)
                    );
            });

        // Cleared before the search dialog opens, so StartConnection cannot act on an old dialog
        // until the new SearchDialog component is stored.
        dialog = null;
        TransitionSystem.openDialog("Dialog/SearchDialog", R_M.Msg("1_5_1"));

        // 閉じるボタンのテキスト
        var positiveButtonText = TransitionSystem.GetDialogPositiveButtonText();

        if (positiveButtonText != null)
        {
            positiveButtonText.text = "キャンセル";
        }

        // Cancel ends the room, disconnects and blocks the UI until the matching controller is
        // ready again.
        TransitionSystem
            .bindDialogPositiveButton(
                delegate
                {
                    EndRoom();
                    Disconnect();
                    FrontWindowEffecter
                        .BlockingUi(this, () => PhotonMatchingController.Instance.IsReady);
                });

        dialog = TransitionSystem.GetDialogObject().GetComponent<SearchDialog>();
    }

    public override void StartConnection()
    {
        // After the base connection starts, the search dialog is made non-interactive, but only if
        // OnMatchButton has stored one.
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

    public void OnPartnerButton()
    {
        // After the partner change window finishes, the profile plate is refreshed from the
        // current user model.
        PartnerActionUtility.OpenPartnerChangeWindow(this, () =>
        {
            var user = Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<OutGameDataContainer>.Instance.UserModel;
            UserProfile.SetUserData(user);
        });
    }

    private void PreBattleHost()
    {
        var session = Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<OutGameDataContainer>.Instance.SessionModel;
        var outGameData = Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<OutGameDataContainer>.Instance;
        // Records the rank match id, then rebuilds the scene queue: Battle, then Mypage with
        // ResultWindow, then Mypage with MultiTopWindow. The global navigation is turned off.
        outGameData.LastBattleRankMatchId = rankMatchScheduleModel.ModelData.RankMatchId;
        outGameData.ClearNextSceneAndWindow();
        outGameData.IsCreateGlobalNavi = false;
        outGameData.PushNextSceneNameEnum(Revolve.Utility.SceneNameEnum.Battle);
        outGameData.SetOpenWindowName("ResultWindow");
        outGameData.PushNextSceneNameEnum(Revolve.Utility.SceneNameEnum.Mypage);
        outGameData.SetOpenWindowName("MultiTopWindow");
        outGameData.PushNextSceneNameEnum(Revolve.Utility.SceneNameEnum.Mypage);
        outGameData.SetLastBattleKey(this.battleKey);
        // On a loss the queue is rebuilt the same way but without the Battle entry.
        outGameData.SetLoseAction(() =>
        {
            outGameData.ClearNextSceneAndWindow();
            outGameData.IsCreateGlobalNavi = false;
            outGameData.SetOpenWindowName("ResultWindow");
            outGameData.PushNextSceneNameEnum(Revolve.Utility.SceneNameEnum.Mypage);
            outGameData.SetOpenWindowName("MultiTopWindow");
            outGameData.PushNextSceneNameEnum(Revolve.Utility.SceneNameEnum.Mypage);
        });

        // The deck sent to the battle is the one in DeckList whose DeckId matches CurrentDeckId.
        var currentDeck = Revolve
            .Utility
            .MonoBehaviour
            .SingletonMonoBehaviour<OutGameDataContainer>
            .Instance
            .DeckList
            .FirstOrDefault(x => x.ModelData.DeckId == Revolve
                .Utility
                .MonoBehaviour
                .SingletonMonoBehaviour<OutGameDataContainer>
                .Instance
                .CurrentDeckId);
        // The inherited preceding value picks the controller side: 2 gives PlayerTwo, and any
        // other value gives PlayerOne.
        var controllerType = GameEngine.ControllerType.PlayerOne;
        if (preceding == 2)
        {
            controllerType = ControllerType.PlayerTwo;
        }

        PreBattleAction
            .PreBattleRank(
                Revolve
                    .Utility
                    .MonoBehaviour
                    .SingletonMonoBehaviour<OutGameDataContainer>
                    .Instance
                    .UserModel
                    .ModelData
                    .Uid,
                controllerType,
                currentDeck.ToCardList());
    }

    /// <summary>
    /// Only eGuest leads to the guest setup. Every other mode is handled as host.
    /// </summary>
    private void MatchModeAction(MatchRoomMode matchMode)
    {
        if (matchMode == MatchRoomMode.eGuest)
        {
            MatchGuest();
        }
        else
        {
            MatchHost();
        }
    }

    /// <summary>
    /// Looks up the rank for rankMatchId and steps tryCount groups with GetNextGroupRankModel. It
    /// connects only while retryCount is below tryCount. With retryCount 1, a tryCount of 2
    /// connects and a tryCount of 1 does nothing.
    /// </summary>
    private void FindNextRank(
        string name,
        string rankMatchId,
        int timeOutSecond,
        Action<MatchRoomMode> connectCallBack = null,
        int tryCount = 1)
    {
        int currentTry = tryCount;
        // This local shadows the nowRank field, so the field set in OnEnable is left unchanged.
        var nowRank = Revolve
            .Utility
            .MonoBehaviour
            .SingletonMonoBehaviour<OutGameDataContainer>
            .Instance
            .Multi
            .GetMasterBattleRankModel(rankMatchId);
        nowRank = nowRank.GetNextGroupRankModel(currentTry, 0);

        string rankGroup = nowRank.ModelData.RankGroup.ToString();

        if (retryCount < tryCount)
        {
            ConnectRankRoom(
                name,
                rankGroup,
                rankMatchId,
                timeOutSecond,
                MatchModeAction
                );
        }
    }


    /// <summary>
    /// Same scene queue, lose action, deck and controller setup as PreBattleHost, prepared for the
    /// guest side.
    /// </summary>
    private void PreBattleGuest()
    {
        var session = Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<OutGameDataContainer>.Instance.SessionModel;
        var outGameData = Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<OutGameDataContainer>.Instance;
        outGameData.LastBattleRankMatchId = rankMatchScheduleModel.ModelData.RankMatchId;
        outGameData.ClearNextSceneAndWindow();
        outGameData.IsCreateGlobalNavi = false;
        outGameData.PushNextSceneNameEnum(Revolve.Utility.SceneNameEnum.Battle);
        outGameData.SetOpenWindowName("ResultWindow");
        outGameData.PushNextSceneNameEnum(Revolve.Utility.SceneNameEnum.Mypage);
        outGameData.SetOpenWindowName("MultiTopWindow");
        outGameData.PushNextSceneNameEnum(Revolve.Utility.SceneNameEnum.Mypage);
        outGameData.SetLastBattleKey(battleKey);
        outGameData.SetLoseAction(() =>
        {
            outGameData.ClearNextSceneAndWindow();
            outGameData.IsCreateGlobalNavi = false;
            outGameData.SetOpenWindowName("ResultWindow");
            outGameData.PushNextSceneNameEnum(Revolve.Utility.SceneNameEnum.Mypage);
            outGameData.SetOpenWindowName("MultiTopWindow");
            outGameData.PushNextSceneNameEnum(Revolve.Utility.SceneNameEnum.Mypage);
        });

        var currentDeck = Revolve
            .Utility
            .MonoBehaviour
            .SingletonMonoBehaviour<OutGameDataContainer>
            .Instance
            .DeckList
            .FirstOrDefault(x => x.ModelData.DeckId == Revolve
                .Utility
                .MonoBehaviour
                .SingletonMonoBehaviour<OutGameDataContainer>
                .Instance
                .CurrentDeckId);

        var controllerType = GameEngine.ControllerType.PlayerOne;
        // As on the host side, preceding 2 selects PlayerTwo.
        if (preceding == 2)
        {
            controllerType = ControllerType.PlayerTwo;
        }

        PreBattleAction
            .PreBattleRank(
                Revolve
                    .Utility
                    .MonoBehaviour
                    .SingletonMonoBehaviour<OutGameDataContainer>
                    .Instance
                    .UserModel
                    .ModelData
                    .Uid,
                controllerType,
                currentDeck.ToCardList());
    }
    
}
