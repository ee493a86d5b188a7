/*
 * Base for window controllers, which are plain C# objects created by Window and driven entirely by
 * TransitionSystem's Open, Close and Remove and by Window.Update.
 */
using UnityEngine;

namespace LANLEDOR.TransitionSystem
{
    /// <summary>
    /// ウィンドウのコントローラの基底。ウィンドウ"Xxx"を開くとクラス"XxxController"が作られ、parentにウィンドウが入る。
    /// 順に onWindowCreate、preProcessing(isPreProcessing が false になるまで待つ)、onWindowOpen、開いている間は毎フレーム onUpdate。
    /// 上に別のウィンドウが開くと onWindowClose、戻ると onWindowOpen。閉じるときは CanClose を待ち、onWindowClose、onWindowDestroy。
    /// </summary>
    public abstract class WindowControllerAbstract
    {
        /// <summary>
        /// Assigned right after construction, so it is still null inside constructors.
        /// </summary>
        public GameObject parent;

        public virtual void preProcessing()
        {
        }

        public virtual bool isPreProcessing()
        {
            // Returning false by default means Open waits only its minimum single frame.
            return false;
        }

        public abstract void onWindowCreate();

        public abstract void onWindowDestroy();

        public abstract void onWindowOpen();

        public abstract void onWindowClose();

        public abstract void onUpdate();

        /// <summary>
        /// 閉じてよいか。eWaitの間は毎フレーム問われる
        /// </summary>
        public virtual TransitionSystem.CloseState CanClose()
        {
            // The default lets the window close immediately.
            return TransitionSystem.CloseState.eClose;
        }
    }
}
