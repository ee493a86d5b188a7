/*
 * Sets one history row's title and value labels exactly as they are passed in.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserHistoryData : MonoBehaviour {
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Text valueText;

    public void SetData(string title, string value){
        titleText.text = title;
        valueText.text = value;
    }
}
