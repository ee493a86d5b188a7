/*
 * First-launch flow: a user policy dialog, then a name input, then account creation on the server,
 * then saving the credentials and moving to the Login scene. Agreeing opens the name dialog and
 * refusing closes the window. Cancel on the name dialog calls OnEnable to show the policy again,
 * and an empty name or a failed response returns to the name dialog. The userName field carries
 * the input from the button handler to the coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Revolve.Scripts.Utility.Prefab;
using LANLEDOR.TransitionSystem;
using DG.Tweening;
using Revolve.Utility.MonoBehaviour;

using Revolve.Models;
using UnityEngine.UI;
using LANLEDOR.List;
using UniRx;
using Revolve.Utility;
using Revolve.ApiModels;
using Revolve.ApiResponseData;

public class TitleFirstWakeUpDataController : MonoBehaviour
{

    string userName;

    public void OnEnable()
    {
        TransitionSystem.openDialog("Dialog/UserPolicyDialog");
        UserPolicyDialog dialog = TransitionSystem.GetDialogObject().GetComponent<UserPolicyDialog>();
        dialog.GetTitleText().text = "利用規約";
        dialog.PosituveButtonText.text = "同意する";
        dialog.NegativeButtonText.text = "同意しない";
        dialog.SetOpenUserPolicyFunc(OnEnable);
        TransitionSystem.bindDialogPositiveButton(() =>
        {
            OpenUserNameDialog();
        });
        TransitionSystem.bindDialogNegativeButton(() =>
        {
            Window window = this.gameObject.GetComponent<Window>();
            window.asyncCloseWindow();
        });
    }

    void OpenUserNameDialog()
    {



        //open
        TransitionSystem.openDialog("Dialog/InputFieldDialog", "ユーザー名を入力してください。", true);
        // The name dialog is opened, looked up and bound with the extra true argument throughout,
        // unlike the other dialogs here.
        InputFieldDialog input = TransitionSystem.GetDialogObject(true).GetComponent<InputFieldDialog>();
        input.SetInputValue("ミナト");


        //キャンセル
        TransitionSystem.bindDialogNegativeButton(() =>
        {
            OnEnable();
        }, true);


        //決定
        TransitionSystem.GetDialogPositiveButtonText(true).text = "決定";
        TransitionSystem.bindDialogPositiveButton(() =>
        {
            userName = input.GetInputValue();
            // The name is captured in the click handler and checked in a coroutine.
            StartCoroutine(CheckNameCoroutine());
        }, true);
    }

    IEnumerator CheckNameCoroutine()
    {
        // Waits one frame before the check and before any follow-up dialog opens.
        yield return null;
        // Only an empty name is rejected here; the server rejects anything else, and a rejection
        // shows the invalid-character message.
        if (userName.Length == 0)
        {
            TransitionSystem.openDialog("Dialog/SingleButtonDialog", "ユーザー名が入力されていません。");
            TransitionSystem.bindDialogPositiveButton(() =>
            {
                OpenUserNameDialog();
            });
        }
        else
        {
            var jsonApi = Singleton<JsonApiModel>.Instance;
            // The device is posted as the fixed string "android", together with the ID from
            // DeviceIDManager.
            string device = "android";
            Dictionary<string, string> postParams = new Dictionary<string, string>();
            string deviceID = DeviceIDManager.GetDeviceID();
            postParams.Add("device", device);
            postParams.Add("name", userName);
            postParams.Add("uuid", deviceID);
            // BlockingUi gets a predicate that returns true once open is set. That happens at the
            // end of the response handler in both the success and the rejection branch.
            bool open = false;
            FrontWindowEffecter.BlockingUi(this, () =>
            {
                if (open == true)
                {
                    return true;
                }

                return false;
            });
            jsonApi.PostRequest<AccountCreateResponse>("account/create", postParams).Subscribe(res =>
            {

                if (!res.Success)
                {
                    TransitionSystem.openDialog("Dialog/SingleButtonDialog", "使用できない文字が含まれています。");
                    TransitionSystem.bindDialogPositiveButton(() =>
                    {
                        OpenUserNameDialog();
                    });
                }
                else
                {


                    // On success the name, pass code and login ID are saved and TutorialBattle is
                    // set to 1. The app then moves to the Login scene with black fades and an
                    // image-progress wait.
                    PlayerPrefsManager.SetUserName(userName);
                    Debug.Log("NAME is OK!");
                    Debug.Log("NAME:" + userName);
                    PlayerPrefsManager.SetPassCode(res.PassCode);
                    PlayerPrefsManager.SetLoginId(res.Session.LoginId);
                    PlayerPrefsManager.TutorialBattle = 1;

                    SceneTransitionConfig config = new SceneTransitionConfig()
                    {
                        SceneName = SceneNameEnum.Login.ToString(),
                        inTransitionType = TransitionType.BlackFade,
                        outTransitionType = TransitionType.BlackFade,
                        waitTransitionType = TransitionWaitType.ImageProgress,
                        PreLoadSceneFunc = null,
                        EndLoadSceneFunc = null,
                        LoadingWait = true,
                        Interval = 0.3f,
                        AsyncLoad = true,
                    };
                    FadeSceneTransition.Instance.ChangeScene(config);
                }
                open = true;
            });
        }
    }
}
