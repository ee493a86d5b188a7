/*
 * Shows the player's own ID and looks up another player by ID. The input is checked locally first:
 * it must be exactly nine characters long and must not be the player's own ID. It is then sent to
 * "friend/follow_search", and the UI stays blocked until a response arrives. The response state
 * decides the dialog: 1 shows the no-result message, 2 shows the profile of an already-followed
 * player, and 0 opens the follow dialog.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class FriendIdSearchDataController : MonoBehaviour
{
    [SerializeField]
    private Assets.Revolve.Scripts.Utility.Prefab.PrefabLoader windowHeader;

    [SerializeField]
    private Text playerIdText;                                                           //自分のIDを表示

    [SerializeField]
    private InputField playerIdInput;                                                    //入力されたIDを表示

    // Use this for initialization
    void Start()
    {
        var windowHeaderManager = windowHeader.GetScript<WindowHeaderManager>();
        var window = gameObject.GetComponent<LANLEDOR.TransitionSystem.Window>();
        windowHeaderManager.SetHeaderText("ID検索", () =>
        {
            window.asyncCloseWindow();
        });

        var outGameDataContainer = Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<Revolve.DataContainer.OutGameDataContainer>.Instance;
        // The player's own ID is shown so it can be shared, and OnSearchButton compares the input
        // against the same field.
        playerIdText.text = outGameDataContainer.UserModel.ModelData.PlayerId;
    }

    /// <summary>
    /// ユーザープロフィール画面を開く
    /// </summary>
    public void OnSearchButton()
    {
        // IDの桁数が不一致;
        if (playerIdInput.text.Length != 9)
        {
            // Only the length is checked here; any other content is left to the server.
            LANLEDOR.TransitionSystem.TransitionSystem.openDialog("Dialog/SingleButtonDialog", R_M.Msg("5_1_1"));
            return;
        }

        // 自身のＩＤ;
        var playerId = Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<Revolve.DataContainer.OutGameDataContainer>.Instance.UserModel.ModelData.PlayerId;
        if (playerIdInput.text == playerId)
        {
            // Searching for the player's own ID shows the same message as a search with no result.
            LANLEDOR.TransitionSystem.TransitionSystem.openDialog("Dialog/SingleButtonDialog", R_M.Msg("5_1_2"), true);
            return;
        }

        /*ID検索する時のためのAPI問い合わせ*/
        var sessionModel = Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<Revolve.DataContainer.OutGameDataContainer>.Instance.SessionModel;
        var header = sessionModel.GetHeaderData();
        var api = new Revolve.ApiModels.JsonApiModel();

        var isCallApiSuccess = false;
        Revolve.ApiResponseData.SearchByPlayerIdResponse response = null;

        //contentの作成
        var content = "?player_id=" + playerIdInput.text;
        // The input text goes into the query string unchanged.
        api.GetRequest<Revolve.ApiResponseData.SearchByPlayerIdResponse>("friend/follow_search" + content, header).Subscribe
            (
                (res) =>
                {
                    response = res;
                    isCallApiSuccess = true;
                }
            );

        // The callback returns false to keep the UI blocked until the success handler has stored a
        // response.
        FrontWindowEffecter.BlockingUi(this, () =>
        {
            //レスポンスが返ってきて終わり
            if (isCallApiSuccess)
            {

                // A null response releases the UI without showing any dialog.
                if (response == null)
                {
                    return true;
                }

                if (response.State == 1)
                {
                    // 検索結果が存在しません
                    LANLEDOR.TransitionSystem.TransitionSystem.openDialog("Dialog/SingleButtonDialog", R_M.Msg("5_1_2"), true);
                    return true;
                }
                //APIのコンテンツがフォロー中だったらデータを解析してプレイヤーを表示
                else if (response.State == 2)
                {
                    var profileData = response.profileData.ToModel<Revolve.Models.ProfileModel, Revolve.ModelData.ProfileModelData>();

                    LANLEDOR.TransitionSystem.TransitionSystem.openDialog("Dialog/UserProfileSingleButtonDialog", R_M.Msg("5_4_1_3"), true);
                    var userProfileDialog = LANLEDOR.TransitionSystem.TransitionSystem.GetDialogObject(true).GetComponent<UserProfileDialog>();
                    userProfileDialog.SetUserProfile(profileData);


                }
                //ターゲットユーザのプロフィールだったら表示
                else if (response.State == 0)
                {
                    var profileData = response.profileData.ToModel<Revolve.Models.ProfileModel, Revolve.ModelData.ProfileModelData>();

                    //フォローしますか？と出すダイアログ
                    FriendActionUtility.OpenFollowWindow(this, profileData, null,
                       () =>
                       {
                           gameObject.GetComponent<LANLEDOR.TransitionSystem.Window>().asyncCloseWindow();
                       } 
                    );
                }

                // Every state value releases the UI, and values other than 0, 1 and 2 show
                // nothing.
                return true;

            }
            return false;
        });

    }
}
