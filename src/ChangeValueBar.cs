/*
 * Shows one stat change as a title label with its previous and current values, each written as
 * given into its own Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeValueBar : MonoBehaviour
{
    [SerializeField] private Text titleText;
    [SerializeField] private Text prevText;
    [SerializeField] private Text nowText;

    public void SetValue(string title,string prev,string now)
    {
        titleText.text = title;
        prevText.text = prev;
        nowText.text = now;
    }
}
