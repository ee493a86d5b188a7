/*
 * The last shop row. It plays its animation after a delay, and a tap opens a web view dialog
 * showing a bundled HTML page, whose positive button is relabeled and closes the web view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LANLEDOR.TransitionSystem;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using Revolve.Utility.MonoBehaviour;


using Revolve.Models;
using Revolve.ApiModels;
using Revolve.ApiResponseData;


public class ShopWebController: MonoBehaviour
{

    public void SetAnimation(float sec)
    {
        StartCoroutine(StartAnimation(sec));
    }
    IEnumerator StartAnimation(float sec)
    {
        yield return new WaitForSeconds(sec);
        GetComponent<Animation>().Play();
    }

    public void OnButtonEnter()
    {
        TransitionSystem.openDialog("Dialog/WebViewDialog", "");
        // The dialog object is fetched right after openDialog, so the dialog must exist as soon as
        // openDialog returns.
        WebViewDialog dialog = TransitionSystem.GetDialogObject().GetComponent<WebViewDialog>();
        dialog.Open("法令に基づく表示", UriMapper.ResourceUriToUrl("html/ordinances.html"));
        TransitionSystem.GetDialogPositiveButtonText().text = "閉じる";
        TransitionSystem.bindDialogPositiveButton(() =>
        {
            dialog.Close();
        });
    }
   
}
