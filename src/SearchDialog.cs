using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 検索ダイアログ
/// </summary>
public class SearchDialog : LANLEDOR.TransitionSystem.Dialog
{
    /// <summary>
    /// 実行ボタン
    /// </summary>
    [SerializeField]
    private Button button;

    /// <summary>
    /// 実行ボタンのインタラクト設定
    /// </summary>
    /// <param name="interact"></param>
    public void SetInteractable(bool interact)
    {
        // Enables or disables the execute button, for example while the search input is not ready.
        button.interactable = interact;
    }

}
