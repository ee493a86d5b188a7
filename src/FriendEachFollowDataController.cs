/*
 * Shows the list of mutual follows together with two counters. Awake connects the list callbacks
 * to userProfileList, which stays null until SetFollwerProfileData supplies it, so until then the
 * list reports no items. Tapping a plate opens the unfollow flow. After an unfollow, the profile
 * is removed, the counters are refreshed and the list is redrawn. When the list has become empty,
 * a message is shown and the window closes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class FriendEachFollowDataController : MonoBehaviour
{
    [SerializeField]
    private Assets.Revolve.Scripts.Utility.Prefab.PrefabLoader windowHeader;

    //リスト
    [SerializeField]
    private LANLEDOR.List.ListLight followList;

    //相互フォローしている人数
    [SerializeField]
    private Text eachFollowNumtext;

    //フォローできる最大人数
    [SerializeField]
    private Text followAbleNumtext;

    List<Revolve.Models.ProfileModel> userProfileList;

    void Awake()
    {
        // Gives the prefab path for each index, and null for an index outside the list or before
        // any data has arrived.
        followList.GetListItemName = (int index) =>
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

        followList.ListItemInitialize = (int i, GameObject gameObject) =>
        {
        };

        // Fills each plate from the profile at its index and binds the tap that starts the
        // unfollow flow.
        followList.ListItemInjection = (int index, GameObject gameObject) =>
        {
            if (userProfileList == null)
            {
                return;
            }
            if ((0 <= index) && (index < userProfileList.Count))
            {
                var userPlate = gameObject.GetComponent<FriendUserProfilePlate>();
                userPlate.SetUserProfilePlate(userProfileList[index]);

                userPlate.SetTapFunction(() =>
                {
                    FriendActionUtility.OpenUnFollowWindow(this, userProfileList[index],
                        () =>
                        {
                            //フォロー解除念押しでフォロー解除したときユーザーが見えないから消す
                            userProfileList.Remove(userProfileList[index]);
                            // The counters are recomputed before the redraw so the text and the
                            // list agree.
                            UpdateValueText();
                            //リストの更新
                            followList.ReDraw();
                        },
                        () =>
                        {
                            //フォローしてるユーザーが0人になったのでフォローなしのダイアログを出して終わり
                            if (userProfileList.Count == 0)
                            {
                                LANLEDOR.TransitionSystem.TransitionSystem.openDialog("Dialog/SingleButtonDialog", R_M.Msg("5_2"));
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

    // Use this for initialization
    protected void Start()
    {
        // SetHeader is virtual, so a subclass can change the title or the back action.
        SetHeader();
    }

    //ヘッダーの設定
    public virtual void SetHeader()
    {
        var windowHeaderManager = windowHeader.GetScript<WindowHeaderManager>();
        var window = gameObject.GetComponent<LANLEDOR.TransitionSystem.Window>();
        windowHeaderManager.SetHeaderText("相互フォロー", () =>
        {
            window.asyncCloseWindow();
        });
    }

    //フォローしている人のプロフィールデータを渡す
    public virtual void SetFollwerProfileData(List<Revolve.Models.ProfileModel> followerProfileList)
    {
        // The list is kept by reference, so removals made here also change the caller's list.
        userProfileList = followerProfileList;

        //数字を書き換える
        UpdateValueText();

        //人数が0の時は"相互フォローしているユーザーはいません"というダイアログを出して終わる
        if (userProfileList.Count <= 0)
        {
            eachFollowNumtext.text = "0";
            LANLEDOR.TransitionSystem.TransitionSystem.openDialog("Dialog/SingleButtonDialog", R_M.Msg("5_2"));
            LANLEDOR.TransitionSystem.TransitionSystem.bindDialogPositiveButton(() =>
            {
                gameObject.GetComponent<LANLEDOR.TransitionSystem.Window>().asyncCloseWindow();
            });
            return;
        }

        followList.ReDraw();
    }


    public void UpdateValueText()
    {
        // Counts only profiles whose state is eEachFollow; for example, three profiles of which
        // two are mutual show "2".
        int followingEachCount = userProfileList.Where(x => x.ModelData.State == (int)Revolve.ModelData.ProfileModelData.eFollowState.eEachFollow).Count();

        var outGameDataContainer = Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<Revolve.DataContainer.OutGameDataContainer>.Instance;
        //フォロー中の人数を取得するためにユーザーモデルを見る
        var nowFollowingNum = outGameDataContainer.UserModel.ModelData.FollowCount;
        //フォロー可能な最大人数を取得するためにユーザーモデルを見る
        //コンテナからユーザーモデルを取得しMaxFollowNumを取得している
        var outGameData = Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<Revolve.DataContainer.OutGameDataContainer>.Instance;
        Revolve.Models.UserModel userModel = outGameData.UserModel;
        int maxFollowNum = userModel.ModelData.MaxFollowNum;


        eachFollowNumtext.text = followingEachCount.ToString();
        // Shows "following／max", for example "12／50", with both numbers read from the user model
        // rather than from this list.
        followAbleNumtext.text = nowFollowingNum.ToString() + "／" + maxFollowNum.ToString();
    }
}
