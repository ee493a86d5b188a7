/*
 * Shows one present and lets the player delete it, protect or unprotect it, or receive it through
 * server requests. Each button handler sends the present id and applies the local change only in
 * the success callback: remove it from the map, flip the lock flag, or mark it received. The
 * callback also sets a local flag. FrontWindowEffecter.BlockingUi is given a predicate that, once
 * the flag is true, runs the reload callback and closes this dialog. SetPresentModel must run
 * first, since it supplies the model and callback the handlers use.
 */
using System.Collections.Generic;
using System.Linq;
using Assets;
using HTTP;
using Revolve.ApiModels;
using Revolve.ApiResponseData;
using Revolve.DataContainer;
using Revolve.Models;
using Revolve.Utility.MonoBehaviour;
using Revolve.Utility;
using UnityEngine;
using UnityEngine.UI;
using Revolve.UIController;
using LANLEDOR.TransitionSystem;
using UniRx;

/// <summary>
/// プレゼントダイアログ
/// </summary>
public class PresentDialog : Dialog
{
    /// <summary>
    /// サイズ補助
    /// </summary>
    [SerializeField]
    private DialogSizeHelper sizeHelper;

    /// <summary>
    /// タイトルテキスト
    /// </summary>
    [SerializeField]
    private Text titleText = null;

    /// <summary>
    /// 説明テキスト
    /// </summary>
    [SerializeField]
    private Text descText = null;

    /// <summary>
    /// スクロールエリア
    /// </summary>
    [SerializeField]
    private ScrollRect scrollArea = null;

    /// <summary>
    /// 受け取ったと可憐用
    /// </summary>
    [SerializeField]
    private GameObject receivedButtons;

    /// <summary>
    /// 受け取れ事がない時
    /// </summary>
    [SerializeField]
    private GameObject notYetReceivedButtons = null;
    /// <summary>
    /// ロックボタンテキスト
    /// </summary>
    [SerializeField]
    private Text lockButtonText = null;
    /// <summary>
    /// 削除ボタン
    /// </summary>
    [SerializeField]
    private Button deleteButton;

    /// <summary>
    /// プレゼンテントアイテムコンテンツ？
    /// </summary>
    [SerializeField]
    private LayoutElement presentItemContent;

    /// <summary>
    /// Shown only when the present has a positive quantity.
    /// </summary>
    [SerializeField]
    private ItemImageIcon presentIcon;

    /// <summary>
    /// プレゼントモデ
    /// </summary>
    private UserPresentModel presentModel;

    /// <summary>
    /// リロードコールバック
    /// </summary>
    private System.Action reloadCallBack;

    /// <summary>
    /// Quantity text, set together with presentIcon.
    /// </summary>
    [SerializeField]
    private Text presentNumText;

    /// <summary>
    /// プレゼントモデルをセットする
    /// </summary>
    /// <param name="present"></param>
    public void SetPresentModel(UserPresentModel present, System.Action callback)
    {

        // Moves this dialog to the second-to-last position among its siblings. With 5 siblings it
        // gets index 3, just below the last one.
        transform.SetSiblingIndex(transform.parent.childCount - 2);

        presentModel = present;
        // Unreceived presents hide the received-state buttons. Received ones hide the
        // not-yet-received buttons instead.
        if (present.IsNotYetReceived())
        {
            receivedButtons.SetActive(false);
        }
        else
        {
            notYetReceivedButtons.SetActive(false);
            // A locked present gets the unprotect label and a disabled delete button. The unlocked
            // state keeps the existing label and button state.
            if (presentModel.IsLock())
            {
                lockButtonText.text = "保護解除";
                deleteButton.interactable = false;
            }
        }
        titleText.text = present.ModelData.Title;
        descText.text = present.ModelData.Description;

        // 数量が有り指定時に表示
        if (present.ModelData.Num > 0)
        {
            presentItemContent.gameObject.SetActive(true);
            presentIcon.SetItem(present.ModelData.ItemId,string.Empty);
            presentNumText.text = string.Format("{0}", present.ModelData.Num);
        }
        else
        {
            presentItemContent.gameObject.SetActive(false);
        }
        reloadCallBack =callback;


    }

    /// <summary>
    /// 更新
    /// </summary>
    public void Update()
    {
        // The size is recalculated on every frame here, unlike the one-time adjustment in
        // InformationDialog.
        sizeHelper.SetSize();
    }

    /// <summary>
    /// 削除ボタンクリック
    /// </summary>
    public void OnDeleteButton()
    {
        var sessionModel = SingletonMonoBehaviour<OutGameDataContainer>.Instance.SessionModel;

        var header = sessionModel.GetHeaderData();

        var api = new JsonApiModel();
        // result is captured by both lambdas: the request subscription sets it and the blocking
        // predicate reads it.
        var result = false;
        // Delete and receive send the id under "present_ids", while lock sends it under
        // "present_id".
        var postData = new Dictionary<string, string>()
        {
            { "present_ids", presentModel.ModelData.PresentId },
        };

        // The local removal and the flag happen only in the success callback. Without a success
        // response, the map and result stay unchanged.
        api.GetRequest<SuccessResponse>("user/present_delete", postData, header, null, null).Subscribe(res =>
        {
            Delete();
            result = true;
        });
        
        // ユーザーインターフェイスブロック処理追加
        FrontWindowEffecter.BlockingUi(this, () =>
        {
            // trueの場合閉じる
            if (result)
            {
                // The reload callback runs before the dialog closes, and the predicate returns
                // true only after both have run.
                reloadCallBack.Invoke();
                LANLEDOR.TransitionSystem.TransitionSystem.closeDialog(gameObject);
                return true;
            }
            return false;
        }
        );

    }

    /// <summary>
    /// ロックボタン押下
    /// </summary>
    public void OnLockButton()
    {
        var sessionModel = SingletonMonoBehaviour<OutGameDataContainer>.Instance.SessionModel;

        var header = sessionModel.GetHeaderData();

        var api = new JsonApiModel();
        var result = false;
        var postData = new Dictionary<string, string>()
        {
            { "present_id",  presentModel.ModelData.PresentId},
        };

        api.GetRequest<SuccessResponse>("user/present_lock", postData, header, null, null).Subscribe(res =>
        {
            // Lock flips the local flag rather than setting a fixed value, so each successful
            // request alternates between locked and unlocked.
            Lock();
            result = true;
        });
        
        // ユーザーインターフェイスブロック処理追加
        FrontWindowEffecter.BlockingUi(this, () =>
        {
            // trueの場合閉じる
            if (result)
            {
                reloadCallBack.Invoke();
                LANLEDOR.TransitionSystem.TransitionSystem.closeDialog(gameObject);
                return true;
            }
            return false;
        }
        );

    }

    /// <summary>
    /// 受取ボタン押下
    /// </summary>
    public void OnReceiveButton()
    {
        var sessionModel = SingletonMonoBehaviour<OutGameDataContainer>.Instance.SessionModel;

        var header = sessionModel.GetHeaderData();

        var api = new JsonApiModel();
        var result = false;
        var postData = new Dictionary<string, string>()
        {
            { "present_ids", presentModel.ModelData.PresentId },
        };

        api.GetRequest<SuccessResponse>("user/present_receipt", postData, header, null, null).Subscribe(res =>
        {
            Receive();
            result = true;
        });

        // ユーザーインターフェイスブロック処理追加
        FrontWindowEffecter.BlockingUi(this, () =>
        {
            if (result)
            {
                // On success this plays a sound, opens the received-item dialog and fills it from
                // this present. Only then does it reload and close this dialog.
                SingletonMonoBehaviour<CRISoundPlayer>.Instance.PlaySe(CRISoundPlayer.SeTypeEnum.SE_32);
                TransitionSystem.openDialog("Dialog/ReceivedItemDialog", R_M.Msg("1_3_2", string.Empty), true);
                TransitionSystem.GetDialogObject(true).GetComponent<ReceivedItemDialog>().SetPresentData(presentModel);
                reloadCallBack.Invoke();
                LANLEDOR.TransitionSystem.TransitionSystem.closeDialog(gameObject);
            return true;
            }
            return false;
        }
        );
    }

    /// <summary>
    /// 削除実行
    /// </summary>
    private void Delete()
    {
        var outGameData = SingletonMonoBehaviour<OutGameDataContainer>.Instance;
        var presentMap = outGameData.UserPresentMap;
        // The present is removed by its id from the shared present map.
        presentMap.Remove(presentModel.ModelData.PresentId);
    }

    /// <summary>
    /// ロック状態切り替え
    /// </summary>
    private void Lock()
    {
        // Any positive flag counts as locked and becomes 0. Zero or a negative value becomes 1.
        if (0 < presentModel.ModelData.LockFlag)
        {
            presentModel.ModelData.LockFlag = 0;
        }
        else
        {
            presentModel.ModelData.LockFlag = 1;
        }
    }

    /// <summary>
    /// 受取押下
    /// </summary>
    private void Receive()
    {
        presentModel.ReceivePresent();
        var dc = SingletonMonoBehaviour<OutGameDataContainer>.Instance;

        // IsUpdatePresent is cleared only when it was set and no unreceived present remains. If
        // two were pending and this receive leaves one, the flag stays true.
        if (!dc.IsUpdatePresent)
        {
            return;
        }
        // The count covers every present in the map, including this one as updated by
        // ReceivePresent above.
        var presentCount = dc.UserPresentMap.Values.Where(x => x.IsNotYetReceived()).Count();
        if (0 < presentCount)
        {
            return;
        }
        dc.IsUpdatePresent = false;
    }

}
