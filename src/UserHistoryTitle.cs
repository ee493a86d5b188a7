/*
 * Sets the heading text of a user history section to the given string.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserHistoryTitle : MonoBehaviour {
    [SerializeField]
    private Text userHistoryTitle;

    public void SetUserHistoryTitle(string title){
        userHistoryTitle.text = title;
    }
}
