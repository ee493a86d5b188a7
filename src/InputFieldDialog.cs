using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// インプットダイアログ
/// </summary>
public class InputFieldDialog : LANLEDOR.TransitionSystem.Dialog
{
    [SerializeField]
    private InputField inputField = null;

    /// <summary>
    /// インプットフィールドの値をセットする
    /// </summary>
    /// <param name="text"></param>
    public void SetInputValue(string text)
    {
        // Fills the field, for example with a current value for the user to edit.
        inputField.text = text;
    }

    /// <summary>
    /// インプットフィールドの値を返却する
    /// </summary>
    /// <returns></returns>
    public string GetInputValue()
    {
        return inputField.text;
    }
}
