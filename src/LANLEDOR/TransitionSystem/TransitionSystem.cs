/*
 * Manages a per-instance stack of windows and a static two-layer stack of dialogs. Windows open
 * through the Open coroutine, which builds the prefab, creates the controller, waits for
 * preprocessing and then hides or removes the windows below. Closing goes through AskClose and
 * Close, which keep the controller callbacks paired. Dialog lists are static and shared by every
 * instance, and Refresh blocks input beneath whichever dialog is on top.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace LANLEDOR.TransitionSystem.Utility { }

namespace LANLEDOR.TransitionSystem
{
    /// <summary>
    /// 画面遷移。名前付きのインスタンス(例 "MainTransition")が子にウィンドウを積む。
    /// ダイアログは静的APIで下段(通常)と上段(システム)の二層に積む。
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class TransitionSystem : MonoBehaviour
    {
        public delegate void EventHandle();

        /// <summary>
        /// CanCloseの答え: 待つ・閉じる・取りやめ
        /// </summary>
        public enum CloseState { eWait, eClose, eCansel }

        /// <summary>
        /// 開始時に開くウィンドウ(シーンで指定する)
        /// </summary>
        [SerializeField]
        string startWindow;

        /// <summary>
        /// Ordered bottom to top; the last element is the window on screen, and covered windows
        /// below it were deactivated.
        /// </summary>
        internal readonly List<Window> windows = new List<Window>();

        /// <summary>
        /// Static, so values outlive instances and scene loads until they are overwritten or
        /// cleared.
        /// </summary>
        static readonly Dictionary<string, object> arguments = new Dictionary<string, object>();

        void Start()
        {
            // Instances created by getInstance have no startWindow, so they start empty.
            if (!string.IsNullOrEmpty(startWindow)) asyncAdvance(startWindow);
        }

        /// <summary>
        /// その名前のインスタンス。シーンに無ければその名前で作る
        /// </summary>
        public static TransitionSystem getInstance(string name)
        {
            // Matches on the GameObject name; FindObjectsOfType skips inactive objects, so an
            // inactive instance is not found.
            var system = FindObjectsOfType<TransitionSystem>().FirstOrDefault(t => t.name == name);
            // AddComponent also adds the CanvasGroup required by RequireComponent, which Refresh
            // relies on.
            return system != null ? system : new GameObject(name).AddComponent<TransitionSystem>();
        }

        Window Top { get { return windows.LastOrDefault(); } }

        /// <summary>
        /// 今のウィンドウの上にウィンドウを開く
        /// </summary>
        public void asyncAdvance(string windowName)
        {
            StartCoroutine(Open(windowName, new List<Window>()));
        }

        /// <summary>
        /// 積まれたウィンドウをすべて閉じてそのウィンドウだけにする。表示中ならそのまま
        /// </summary>
        public void asyncForceReplace(string windowName)
        {
            if (overlapped(windowName)) return;
            // Passes a snapshot copy so Open can remove windows from the live list while looping
            // over the copy.
            StartCoroutine(Open(windowName, windows.ToList()));
        }

        /// <summary>
        /// 一番上のウィンドウを閉じて一つ前に戻る
        /// </summary>
        public void back()
        {
            if (Top != null) Top.asyncCloseWindow();
        }

        /// <summary>
        /// 表示中(一番上)のウィンドウがその名前か
        /// </summary>
        public bool overlapped(string windowName)
        {
            // Compares the GameObject name, which Open sets to the window name without a clone
            // suffix.
            return Top != null && Top.name == windowName;
        }

        public static void SetArgument(string key, object value)
        {
            // Overwrites any value already stored under the key.
            arguments[key] = value;
        }

        /// <summary>
        /// 渡した値をすべて消す (引数なしでウィンドウを開く前)
        /// </summary>
        public static void ClearArguments()
        {
            arguments.Clear();
        }

        /// <summary>
        /// SetArgumentで渡した値。無ければnull
        /// </summary>
        public static object GetArgement(string key)
        {
            object value;
            return arguments.TryGetValue(key, out value) ? value : null;
        }

        /// <summary>
        /// Window/名前.prefab を子に作り、コントローラの前処理を待って開く。
        /// replaced が空なら今のウィンドウを隠して上に積み、空でなければ replaced を閉じて入れ替える。
        /// </summary>
        internal IEnumerator Open(string windowName, List<Window> replaced)
        {
            // Instantiates under this object, so the window's parent is this system, which
            // Window.Owner depends on.
            var go = Instantiate(Resources.Load<GameObject>("Window/" + windowName), transform, false);
            // Must come before CreateController, because the controller type is found from this
            // name and Instantiate would otherwise leave "(Clone)" on it.
            go.name = windowName;
            var window = go.GetComponent<Window>() ?? go.AddComponent<Window>();
            var controller = window.controller = window.CreateController();
            controller?.onWindowCreate();
            controller?.preProcessing();
            // 少なくとも1フレーム待つので、開く前にウィンドウのStartが済む
            do yield return null; while (controller != null && controller.isPreProcessing());
            // Only a plain advance hides the old top: it receives onWindowClose without being
            // destroyed, and Close revives it later.
            if (replaced.Count == 0 && Top != null)
            {
                Top.controller?.onWindowClose();
                Top.gameObject.SetActive(false);
            }
            // Replaced windows are removed only now, after preprocessing, so the old screen stays
            // up while the new one prepares.
            foreach (var w in replaced) Remove(w);
            windows.Add(window);
            // Set last so Window.Update does not call onUpdate during preprocessing.
            window.opened = true;
            controller?.onWindowOpen();
        }

        /// <summary>
        /// CanCloseが待ちでなくなるまで毎フレーム問い、閉じてよければcloseを呼ぶ
        /// </summary>
        internal IEnumerator AskClose(Window window, Action close)
        {
            // With no controller the loop never runs and state stays eClose, so the close happens
            // at once inside StartCoroutine.
            var state = CloseState.eClose;
            while (window.controller != null && (state = window.controller.CanClose()) == CloseState.eWait) yield return null;
            // eCansel ends without closing and without calling any callback.
            if (state == CloseState.eClose) close();
        }

        /// <summary>
        /// ウィンドウを閉じる。backTo があればその名前のウィンドウまで閉じて戻る
        /// </summary>
        internal void Close(Window window, string backTo)
        {
            // For the stack A, B, C, closing C with backTo "A" removes C, then B, and stops at A;
            // a backTo that is not on the stack empties it.
            Remove(window);
            while (!string.IsNullOrEmpty(backTo) && Top != null && Top.name != backTo) Remove(Top);
            // The uncovered window was deactivated when it was covered, so it is reactivated and
            // receives onWindowOpen again.
            if (Top != null && !Top.gameObject.activeSelf)
            {
                Top.gameObject.SetActive(true);
                Top.controller?.onWindowOpen();
            }
        }

        void Remove(Window window)
        {
            // Covered windows already got onWindowClose when they were hidden, so only an active
            // one gets it here.
            if (window.gameObject.activeSelf) window.controller?.onWindowClose();
            window.controller?.onWindowDestroy();
            windows.Remove(window);
            // Deactivated first because Destroy only takes effect at the end of the frame.
            window.gameObject.SetActive(false);
            Destroy(window.gameObject);
        }

        // ---- ダイアログ ----

        class DialogEntry
        {
            public GameObject dialog;
            /// <summary>
            /// Read at click time, so actions bound after openDialog returns still run.
            /// </summary>
            public Action positive, negative;
        }

        /// <summary>
        /// Index 0 is the lower layer and index 1 the upper; both are static and shared by every
        /// instance.
        /// </summary>
        static readonly List<DialogEntry>[] layers = { new List<DialogEntry>(), new List<DialogEntry>() };
        /// <summary>
        /// The root is created in the current scene, so after a scene load it compares equal to
        /// null and is rebuilt.
        /// </summary>
        static GameObject dialogRoot;

        static List<DialogEntry> Layer(bool upper)
        {
            var layer = layers[upper ? 1 : 0];
            // Uses Unity's null comparison to drop entries whose dialog was destroyed elsewhere,
            // such as by a scene load.
            layer.RemoveAll(e => e.dialog == null);
            return layer;
        }

        static DialogEntry TopDialog(bool upper)
        {
            return Layer(upper).LastOrDefault();
        }

        /// <summary>
        /// ダイアログの置き場(今のシーンの "Dialogs" の下段 "LowerLayer" と上段 "UpperLayer")。無ければ作る
        /// </summary>
        static Transform LayerRoot(bool upper)
        {
            if (dialogRoot == null)
            {
                dialogRoot = new GameObject("Dialogs", typeof(Canvas));
                new GameObject("LowerLayer", typeof(CanvasGroup)).transform.SetParent(dialogRoot.transform, false);
                new GameObject("UpperLayer", typeof(CanvasGroup)).transform.SetParent(dialogRoot.transform, false);
            }
            // Child order is creation order, so child 0 is LowerLayer and child 1 is UpperLayer.
            return dialogRoot.transform.GetChild(upper ? 1 : 0);
        }

        /// <summary>
        /// 開いているダイアログの下は触れない: 上段があれば下段を、どちらかがあればウィンドウを止める
        /// </summary>
        static void Refresh()
        {
            // An open upper dialog stops input to the lower layer, and any open dialog stops input
            // to every TransitionSystem's windows.
            bool upperOpen = Layer(true).Count > 0, anyOpen = upperOpen || Layer(false).Count > 0;
            LayerRoot(false).GetComponent<CanvasGroup>().blocksRaycasts = !upperOpen;
            foreach (var system in FindObjectsOfType<TransitionSystem>()) system.GetComponent<CanvasGroup>().blocksRaycasts = !anyOpen;
        }

        static T Part<T>(GameObject dialog, string name) where T : Component
        {
            // Searches inactive children too and returns the first match by name; a null dialog
            // gives null.
            return dialog == null ? null : dialog.GetComponentsInChildren<T>(true).FirstOrDefault(c => c.name == name);
        }

        /// <summary>
        /// Resourcesのプレハブ path をダイアログとして開く。message は子の "Message"(Text)に入る(nullなら変えない)。
        /// 子の "PositiveButton"・"NegativeButton" を押すと、bindした処理を呼んでからそのダイアログを閉じる。
        /// </summary>
        public static void openDialog(string path, string message = null, bool upper = false)
        {
            var go = Instantiate(Resources.Load<GameObject>(path), LayerRoot(upper), false);
            // "Dialog/SingleButtonDialog" becomes "SingleButtonDialog"; a path with no slash is
            // kept whole.
            go.name = path.Substring(path.LastIndexOf('/') + 1);
            var entry = new DialogEntry { dialog = go };
            Layer(upper).Add(entry);
            var text = Part<Text>(go, "Message");
            if (text != null && message != null) text.text = message;
            // Passing a getter instead of the action lets bindDialogPositiveButton set the action
            // after this method returns.
            BindButton(go, "PositiveButton", () => entry.positive);
            BindButton(go, "NegativeButton", () => entry.negative);
            Refresh();
        }

        static void BindButton(GameObject dialog, string name, Func<Action> bound)
        {
            var button = Part<Button>(dialog, name);
            if (button == null) return;
            button.onClick.AddListener(() =>
            {
                bound()?.Invoke();
                // Closes this exact dialog even if another dialog was opened above it later.
                closeDialog(dialog);
            });
        }

        /// <summary>
        /// 下段にダイアログを開き、そのコンポーネントTを返す
        /// </summary>
        public static T openDialog<T>(string path)
        {
            openDialog(path);
            // The dialog just opened is now the top of the lower layer, so this returns its
            // component.
            return GetDialogObject().GetComponent<T>();
        }

        /// <summary>
        /// その層の一番上のダイアログ。無ければnull
        /// </summary>
        public static GameObject GetDialogObject(bool upper = false)
        {
            return TopDialog(upper)?.dialog;
        }

        public static void bindDialogPositiveButton(Action action, bool upper = false)
        {
            // Needs an open dialog in that layer; with none, TopDialog returns null and this
            // throws NullReferenceException.
            TopDialog(upper).positive = action;
        }

        public static void bindDialogNegativeButton(Action action, bool upper = false)
        {
            TopDialog(upper).negative = action;
        }

        /// <summary>
        /// 一番上のダイアログの肯定ボタンのテキスト。ボタンが無ければnull
        /// </summary>
        public static Text GetDialogPositiveButtonText(bool upper = false)
        {
            var button = Part<Button>(GetDialogObject(upper), "PositiveButton");
            return button == null ? null : button.GetComponentInChildren<Text>(true);
        }

        /// <summary>
        /// その層の一番上のダイアログを閉じる
        /// </summary>
        public static void closeDialog(bool upper = false)
        {
            var top = TopDialog(upper);
            if (top != null) closeDialog(top.dialog);
        }

        public static void closeDialog(GameObject dialog)
        {
            // Removes the dialog from both layers, so callers need not know which layer holds it;
            // a null dialog only triggers Refresh.
            foreach (var layer in layers) layer.RemoveAll(e => e.dialog == dialog);
            if (dialog != null)
            {
                dialog.SetActive(false);
                Destroy(dialog);
            }
            Refresh();
        }
    }
}
