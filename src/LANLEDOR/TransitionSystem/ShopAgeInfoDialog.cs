/*
 * Dialog showing a purchase total against a limit: SetText fills the labels, and a button press
 * runs the handler registered at that button's index, then closes the dialog one frame later
 * through TransitionSystem.closeDialog.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace LANLEDOR.TransitionSystem
{
    /**
     * 年齢確認の購入額と上限の表示
     */
    public class ShopAgeInfoDialog : MonoBehaviour
    {
        [SerializeField] Text TitleText;
        [SerializeField] Text TotalText;
        [SerializeField] Text LimitText;

        private TransitionSystem.EventHandle[] onEventHandles;

        private void Awake()
        {

        }

        public void SetText(string title,int total,int limit)
        {
            this.TitleText.text = title;
            // The #,0 pattern groups thousands and keeps at least one digit, so 12345 becomes
            // "12,345円" under a culture that groups with commas, and 0 becomes "0円".
            this.TotalText.text = string.Format("{0:#,0}円",total);
            this.LimitText.text = string.Format("{0:#,0}円",limit);
        }

        /// <summary>
        /// Handlers are looked up by the int each button passes to onButton, so their order must
        /// match how the buttons are wired.
        /// </summary>
        public void SetEventHandle(params TransitionSystem.EventHandle[] list)
        {
            this.onEventHandles = list;
        }

        /**
         * ボタンクリック
         */
        public void onButton(int n)
        {
            if (this.onEventHandles != null)
            {
                this.onEventHandles[n].Invoke();
            }
            StartCoroutine(CloseDialog());
        }

        /**
         * 閉じる
         */
        private IEnumerator CloseDialog()
        {
            // Closing is deferred one frame, so the handler invoked in onButton runs first and the
            // dialog is closed by the coroutine afterwards.
            yield return null;
            TransitionSystem.closeDialog(this.gameObject);
        }
    }
}
