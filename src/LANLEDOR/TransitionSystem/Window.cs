/*
 * Root of one window, which hands stack changes to its parent TransitionSystem. Open, close and
 * replace requests run as coroutines on that system, and close-style requests first pass through
 * AskClose. The window also creates its controller by name lookup and calls onUpdate every frame
 * once Open has finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace LANLEDOR.TransitionSystem
{
    /// <summary>
    /// ウィンドウのルート(TransitionSystemの子)。開閉は親のTransitionSystemが行う
    /// </summary>
    public class Window : MonoBehaviour
    {
        /// <summary>
        /// Set by Open right after creation; null when no matching controller class exists.
        /// </summary>
        internal WindowControllerAbstract controller;
        internal bool opened;

        TransitionSystem Owner
        {
            // Looked up on every access, so the window must stay a direct child of its system.
            get { return transform.parent.GetComponent<TransitionSystem>(); }
        }

        /// <summary>
        /// コントローラはウィンドウ名+"Controller"のクラス(グローバル名前空間)で、parentにこのウィンドウが入る。無ければコントローラなし
        /// </summary>
        internal WindowControllerAbstract CreateController()
        {
            // A window named "Shop" looks in every loaded assembly for a global type
            // "ShopController" and takes the first one that derives from the base class.
            var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name + "Controller"))
                .FirstOrDefault(t => t != null && typeof(WindowControllerAbstract).IsAssignableFrom(t));
            if (type == null) return null;
            // The true argument allows a non-public parameterless constructor; parent is assigned
            // after the constructor runs.
            var created = (WindowControllerAbstract)Activator.CreateInstance(type, true);
            created.parent = gameObject;
            return created;
        }

        void Update()
        {
            // Update does not run while the window is deactivated, so covered windows get no
            // onUpdate.
            if (opened) controller?.onUpdate();
        }

        /// <summary>
        /// このウィンドウの上にウィンドウを開く
        /// </summary>
        public void asyncOpenWindow(string windowName)
        {
            Owner.asyncAdvance(windowName);
        }

        /// <summary>
        /// コントローラのCanCloseを待って閉じる。backTo があればその名前のウィンドウまで戻る
        /// </summary>
        public void asyncCloseWindow(string backTo = "")
        {
            // The coroutine runs on the system, so it keeps going while this window is being
            // destroyed.
            Owner.StartCoroutine(Owner.AskClose(this, () => closeWindow(backTo)));
        }

        /// <summary>
        /// CanCloseを問わずすぐ閉じる
        /// </summary>
        public void closeWindow(string backTo)
        {
            Owner.Close(this, backTo);
        }

        /// <summary>
        /// CanCloseを待ってこのウィンドウを別のウィンドウに入れ替える。同じ名前なら reload のときだけ作り直す
        /// </summary>
        public void asyncReplaceWindow(string windowName, bool reload)
        {
            // The same name without reload does nothing at all, not even the CanClose check.
            if (!reload && windowName == name) return;
            var system = Owner;
            // Open starts only once CanClose allows it; because replaced holds this window,
            // nothing is hidden, and this window is removed after the new one is ready.
            system.StartCoroutine(system.AskClose(this, () => system.StartCoroutine(system.Open(windowName, new List<Window> { this }))));
        }

        /// <summary>
        /// CanCloseを問わず、積まれたウィンドウをすべて閉じてそのウィンドウだけにする
        /// </summary>
        public void asyncForceReplaceWindow(string windowName)
        {
            // Unlike TransitionSystem.asyncForceReplace, this reopens even when the window is
            // already shown.
            Owner.StartCoroutine(Owner.Open(windowName, Owner.windows.ToList()));
        }
    }
}
