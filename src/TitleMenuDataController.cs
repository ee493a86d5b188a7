/*
 * Handles the title menu's buttons: the transfer dialog, the support page and a confirmed cache
 * wipe. The wipe runs as a CielaSpike threaded coroutine hosted on a new GameObject. It hops to
 * Unity's main thread for engine calls and dialog updates, and back to a worker thread for file
 * deletion. Each deleted entry refreshes the progress dialog. When everything has been tried, a
 * dialog offers a restart that releases the out-game data container and fades to the Init scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Revolve.Utility;
using LANLEDOR.TransitionSystem;
using UnityEngine;
using CielaSpike;
using Revolve.DataContainer;
using Revolve.Utility.MonoBehaviour;

/// <summary>
/// TaitleのメニューDialogのデータコントローラ
/// </summary>
public class TitleMenuDataController : MonoBehaviour {
    private const string VIEW_PATH = "Dialog/";

    #region OnEvent
    /// <summary>
    /// 引継ぎボタンを押したときのイベント
    /// </summary>
    public void OnTransferButton() {
        // Without an API URL the transfer dialog is not opened, so the tap does nothing.
        if (string.IsNullOrEmpty(SingletonMonoBehaviour<InitializeDataContainer>.Instance.urlApi)) {
            return;
        }
        TransferAction.OpenTransferDialog(this, null);
    }
    /// <summary>
    /// キャッシュ削除ボタンを押したときのイベント
    /// </summary>
    public void OnCacheClearButton() {
        TransitionSystem.closeDialog();
        TransitionSystem.openDialog(VIEW_PATH + "TwoButtonDialog", "キャッシュを削除しますか？\n" + "画像が表示されないなどの\n" + "不具合が解消される場合があります。");
        TransitionSystem.bindDialogPositiveButton(() => {
            TransitionSystem.closeDialog();
            DeleteStart();
        });
        TransitionSystem.bindDialogNegativeButton(() => {
            TransitionSystem.closeDialog();
        });
    }
    /// <summary>
    /// キャッシュ削除開始メソッド
    /// </summary>
    public static void DeleteStart() {
        // DeleteStart is static, so a new GameObject carrying this component is created only to
        // host the coroutine; nothing here destroys it afterwards.
        var DeleteDataObj = new GameObject("FileDeleteComponent");
        var componentMono = DeleteDataObj.AddComponent<TitleMenuDataController>();

        TransitionSystem.closeDialog();
        TransitionSystem.openDialog(VIEW_PATH + "NoButtonDialog", "キャッシュ削除中・・・\n");
        // This callback runs on the main thread after every file and directory has been attempted.
        componentMono.StartCoroutineAsync(DeleteCoroutine(() => {
            TransitionSystem.closeDialog();
            TransitionSystem.openDialog(VIEW_PATH + "SingleButtonDialog", "キャッシュを削除しました。\nアプリケーションを再起動します。");
            TransitionSystem.bindDialogPositiveButton(() => {
                TransitionSystem.closeDialog();
                if (SingletonMonoBehaviour<OutGameDataContainer>.Instance != null) {
                    SingletonMonoBehaviour<OutGameDataContainer>.Instance.UnKeepDestory();
                }
                FadeSceneTransition.Instance.FadeChangeScene(SceneNameEnum.Init, 0.5f);
            });
        }));
    }
    /// <summary>
    /// キャッシュ削除コルーチン
    /// </summary>
    /// <param name="componentAction">キャッシュ削除完了の際のアクション</param>
    /// <returns></returns>
    private static IEnumerator DeleteCoroutine(Action componentAction) {
        string messageDefault = "キャッシュ削除中・・・\n{0}/{1}";

        // Caching, persistentDataPath and the PlayerPrefs cleanup are Unity calls, so they run on
        // the main thread before the jump back to a worker thread for the slower file work.
        yield return Ninja.JumpToUnity;
        string path = Application.persistentDataPath;
        yield return new WaitWhile(() => {
            return !Caching.ready;
        });
        Caching.CleanCache();
        PlayerPrefsManager.DeleteCacheData();
        yield return Ninja.JumpBack;

        // The local master database file is kept, and every other top-level file in
        // persistentDataPath is deleted.
        var files = Directory.GetFiles(path).Where(x =>
        {
            switch (Path.GetFileName(x))
            {
                case "mast-DB.db":
                    return false;

                default:
                    return true;
            }
        });
        var directories = Directory.GetDirectories(path).Where(x => {
            // Backslashes are normalised so that the last path segment is the folder name on any
            // platform; the Cookies, HTTPCache and Unity folders survive.
            string fileName = x.Replace("\\", "/");
            switch (fileName.Split('/').Last()) {
                case "Cookies":
                case "HTTPCache":
                case "Unity":
                    return false;
                default:
                    return true;   
            }
        });

        // File or Directryの総和を取る
        int maxValue = files.Count() + directories.Count();

        // Progress counts files first, then directories: with 3 files and 2 folders the dialog
        // shows 1/5 up to 5/5.
        int value = 0;

        foreach (var file in files) {
            try {
                // A failed delete is only logged, and the counter still advances, so the count
                // always reaches the total.
                File.Delete(file);
            } catch (Exception e) {
                Debug.Log("DeleteError:" + e.Message);
            }

            yield return Ninja.JumpToUnity;
            TransitionSystem.closeDialog();
            TransitionSystem.openDialog(VIEW_PATH + "NoButtonDialog", string.Format(messageDefault, ++ value, maxValue));
            yield return Ninja.JumpBack;
        }

        foreach (var directory in directories) {
            try {
                Debug.Log(directory);
                Directory.Delete(directory, true);
            } catch (Exception e) {
                Debug.Log("DeleteError:" + e.Message);
            }

            yield return Ninja.JumpToUnity;
            TransitionSystem.closeDialog();
            TransitionSystem.openDialog(VIEW_PATH + "NoButtonDialog", string.Format(messageDefault, ++ value, maxValue));
            yield return Ninja.JumpBack;
        }
        yield return Ninja.JumpToUnity;

        componentAction();
    }
    /// <summary>
    /// Q＆Aボタンを押したときのイベント
    /// </summary>
    public void OnSupportButton() {
        Application.OpenURL("https://www.support-site.example/support/");
    }
    #endregion
}
