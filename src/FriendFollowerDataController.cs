/*
 * Shows the player's followers with a follower counter and a "following／max" counter. Awake
 * connects the list callbacks to userProfileList, which SetFollwerProfileData supplies together
 * with a separate follower count. Tapping a plate opens the follow flow, and its callbacks remove
 * the profile, refresh the counters and redraw the list. When isReload is set, the next Update
 * removes removeModel from the list instead.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FriendFollowerDataController : MonoBehaviour
{
    [SerializeField]
    private Assets.Revolve.Scripts.Utility.Prefab.PrefabLoader windowHeader;

    //リスト
    [SerializeField]
    private LANLEDOR.List.ListLight followerList;

    //フォロワーの人数
    [SerializeField]
    private Text followerNumtext;

    //フォローできる最大人数
    [SerializeField]
    private Text followAbleNumtext;

    //フォロワーを消したい時にフォロワーの情報を取り出すための変数
    private bool isReload = false;
    /// <summary>
    /// Update removes this profile on the frame after isReload is set.
    /// </summary>
    private Revolve.Models.ProfileModel removeModel;

    /// <summary>
    /// Follower total given by the caller; it is kept apart from the list length and shown as is.
    /// </summary>
    private int nowFollowerNum;
    //serverに問い合わせて取った人の情報
    List<Revolve.Models.ProfileModel> userProfileList;

    /// <summary>
    /// リストアイテムの設定
    /// </summary>
    void Awake()
    {
        followerList.GetListItemName = (int index) =>
        {
            if (userProfileList == null)
            {
                return null;
            }

            if ((0 <= index) && (index < userProfileList.Count))
            {
                return "Friend/FriendUserProfilePlate";
            }

            return null;
        };

        followerList.ListItemInitialize = (int i, GameObject gameObject) =>
        {
        };

        followerList.ListItemInjection = (int index, GameObject gameObject) =>
        {
            if (userProfileList == null)
            {
                return;
            }
            if ((0 <= index) && (index < userProfileList.Count))
            {
                var userPlate = gameObject.GetComponent<FriendUserProfilePlate>();
                // The profile is captured when the plate is filled, and this copy is what the
                // follow dialog receives.
                var userProfile = userProfileList[index];
                userPlate.SetUserProfilePlate(userProfileList[index]);

                userPlate.SetTapFunction(() =>
                {
                    FriendActionUtility.OpenFollowWindow(this, userProfile,
                        () =>
                        {
                            //フォロー解除念押しでフォロー解除したときユーザーが見えないから消す
                            userProfileList.Remove(userProfileList[index]);
                            UpdateValueText();
                            //リストの更新
                            followerList.ReDraw();
                        },
                        () =>
                        {
                            //フォローしてるユーザーが0人になったのでフォローなしのダイアログを出して終わり
                            if (userProfileList.Count == 0)
                            {
                                LANLEDOR.TransitionSystem.TransitionSystem.openDialog("Dialog/SingleButtonDialog", R_M.Msg("5_4"));
                                LANLEDOR.TransitionSystem.TransitionSystem.bindDialogPositiveButton(() =>
                                {
                                    this.gameObject.GetComponent<LANLEDOR.TransitionSystem.Window>().asyncCloseWindow();
                                });
                            }
                        }
                    );
                });
            }
        };
    }

    public void ReloadWindow()
    {
        // Replaces this window with a new "FriendFollowerWindow", which rebuilds it from fresh
        // data.
        gameObject.GetComponent<LANLEDOR.TransitionSystem.Window>().asyncReplaceWindow("FriendFollowerWindow", true);
    }

    /// <summary>
    /// フォロワーを外すのに時間差
    /// </summary>
    void Update()
    {
        if (isReload)
        {
            // Both fields are cleared once the removal is done, so it happens only once for each
            // request.
            userProfileList.Remove(removeModel);

            isReload = false;
            removeModel = null;

            followerList.ReDraw();
        }
    }

    // Use this for initialization
    void Start()
    {
        var windowHeaderManager = windowHeader.GetScript<WindowHeaderManager>();
        var window = gameObject.GetComponent<LANLEDOR.TransitionSystem.Window>();
        windowHeaderManager.SetHeaderText("フォロワー", () =>
        {
            window.asyncCloseWindow();
        });
    }

    /// <summary>
    /// レスポンス受け取り後に実行される
    /// フォローしている人のプロフィールデータと人数を渡す
    /// </summary>
    /// <param name="followerProfileList">Follower profile list.</param>
    /// <param name="followerNum">Follower number.</param>
    public void SetFollwerProfileData(List<Revolve.Models.ProfileModel> followerProfileList, int followerNum)
    {
        userProfileList = followerProfileList;
        // Removals from the list do not change this number, so the follower counter shows what the
        // caller passed in.
        nowFollowerNum = followerNum;

        //数字を書き換える
        UpdateValueText();

        //人数が0の時は"フォローされているユーザーはいません"というダイアログを出して終わる
        if (userProfileList.Count <= 0)
        {
            followerNumtext.text = "0";
            LANLEDOR.TransitionSystem.TransitionSystem.openDialog("Dialog/SingleButtonDialog", R_M.Msg("5_4"));
            LANLEDOR.TransitionSystem.TransitionSystem.bindDialogPositiveButton(() =>
            {
                gameObject.GetComponent<LANLEDOR.TransitionSystem.Window>().asyncCloseWindow();
            });
            return;
        }

        followerList.ReDraw();
    }

    /// <summary>
    /// 数値を書き戻す
    /// </summary>
    private void UpdateValueText()
    {
        Revolve.DataContainer.OutGameDataContainer outGameDataContainer = Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<Revolve.DataContainer.OutGameDataContainer>.Instance;
        //フォロー中の人数を取得するためにユーザーモデルを見る
        var nowFollowingNum = outGameDataContainer.UserModel.ModelData.FollowCount;
        //フォロー可能な最大人数を取得するためにユーザーモデルを見る
        //コンテナからユーザーモデルを取得しMaxFollowNumを取得している
        var maxFollowNum = outGameDataContainer.UserModel.ModelData.MaxFollowNum;

        // Unlike the other friend lists, the follower counter shows nowFollowerNum rather than the
        // list count.
        followerNumtext.text = nowFollowerNum.ToString();
        followAbleNumtext.text = nowFollowingNum.ToString() + "／" + maxFollowNum.ToString();
    }
}
