/*
 * Shows the list of users the player follows, with a mutual-follow counter and a "following／max"
 * counter. Awake connects the list callbacks to userProfileList, which is null until
 * SetFollwerProfileData supplies it. Tapping a plate opens the unfollow flow. After an unfollow,
 * the profile is removed, the counters are recomputed and the list is redrawn. An empty list shows
 * a message and then closes the window.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class FriendFollowDataController : MonoBehaviour
{
    [SerializeField]
    private Assets.Revolve.Scripts.Utility.Prefab.PrefabLoader windowHeader;

    //リスト
    [SerializeField]
    private LANLEDOR.List.ListLight followList;

    //フォローしている人数
    [SerializeField]
    private Text eachFollowNumtext;

    //フォローできる最大人数
    [SerializeField]
    private Text followAbleNumtext;

    //APIに問い合わせて取ったフォローしている人の情報
    List<Revolve.Models.ProfileModel> userProfileList;

    void Awake()
    {
        // Returns the plate prefab path for valid indices and null otherwise, so the list shows
        // nothing before data arrives.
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
                            // Recounting straight after the removal lowers the following counter
                            // by one for each unfollow.
                            UpdateValueText();
                            //リストの更新
                            followList.ReDraw();
                        },
                        () =>
                        {
                            //フォローしてるユーザーが0人になったのでフォローなしのダイアログを出して終わり
                            if(userProfileList.Count == 0)
                            {
                                LANLEDOR.TransitionSystem.TransitionSystem.openDialog("Dialog/SingleButtonDialog", R_M.Msg("5_3"));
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
        SetHeader();
    }

    //ヘッダーの設定
    public virtual void SetHeader()
    {
        var windowHeaderManager = windowHeader.GetScript<WindowHeaderManager>();
        var window = gameObject.GetComponent<LANLEDOR.TransitionSystem.Window>();
        windowHeaderManager.SetHeaderText("フォロー", () =>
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

        //人数が0の時は"フォローしているユーザーはいません"というダイアログを出して終わる
        if (userProfileList.Count <= 0)
        {
            // Only the mutual counter is forced to "0" here; the other counter already shows
            // "0／max" from UpdateValueText.
            eachFollowNumtext.text = "0";
            LANLEDOR.TransitionSystem.TransitionSystem.openDialog("Dialog/SingleButtonDialog", R_M.Msg("5_3"));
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
        // Counts the followed profiles that also follow back, that is, those whose state is
        // eEachFollow.
        int followingEachCount = userProfileList.Where(x => x.ModelData.State == (int)Revolve.ModelData.ProfileModelData.eFollowState.eEachFollow).Count();

        //フォローしている人数を数える
        var nowFollowingNum = userProfileList.Count;
        //フォロー可能な最大人数を取得するためにユーザーモデルを見る
        //コンテナからユーザーモデルを取得しMaxFollowNumを取得している
        var outGameDataContainer = Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<Revolve.DataContainer.OutGameDataContainer>.Instance;
        Revolve.Models.UserModel userModel = outGameDataContainer.UserModel;
        int maxFollowNum = userModel.ModelData.MaxFollowNum;


        eachFollowNumtext.text = followingEachCount.ToString();
        followAbleNumtext.text = nowFollowingNum.ToString() + "／" + maxFollowNum.ToString();
    }
}
