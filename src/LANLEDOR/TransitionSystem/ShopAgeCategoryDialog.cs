/*
 * Age-category choice dialog: a caller registers callbacks with SetEventHandle, and pressing a
 * category button runs the callback at that button's index, then closes the dialog one frame later
 * through TransitionSystem.closeDialog.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace LANLEDOR.TransitionSystem
{
    /**
     * 年齢確認の種別選択
     */
    public class ShopAgeCategoryDialog : MonoBehaviour
    {
        [SerializeField] Text title;
        [SerializeField] Text message;

        private TransitionSystem.EventHandle[] onEventHandles;

        private void Awake()
        {
            // The title and message come from lookups keyed "3_0" when the component wakes, not
            // from the caller.
            title.text = R_M.Title("3_0");
            message.text = R_M.Msg("3_0");
        }

        public void SetEventHandle(params TransitionSystem.EventHandle[] list)
        {
            this.onEventHandles = list;
        }

        /**
         * 選択
         */
        public void onCategoryButton(int n)
        {
            // With no handlers registered, a press still closes the dialog.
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
            // Waiting one frame moves the close out of the button callback and after the rest of
            // the current frame's processing.
            yield return null;
            TransitionSystem.closeDialog(this.gameObject);
        }
    }
}
