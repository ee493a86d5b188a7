/*
 * Confirmation popup. PopupSetupAsObservable fills the texts, opens the window with a scale tween
 * and returns a stream that yields true for OK, or false for the cancel button or Cancel().
 * Whichever answers first wins; the window then plays the matching sound, shrinks and destroys
 * itself.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Assets;
using Revolve.Utility;
using UniRx;
using DG.Tweening;
using Revolve.Utility.MonoBehaviour;

public class BattlePopWindow : MonoBehaviour
{
    private const float windowScaleSpeed = 0.1f;

    [SerializeField]
    private Text titleText;

    [SerializeField]
    private Text messageText;

    [SerializeField]
    public Button ngButton;

    [SerializeField]
    private Text ngButtonText;

    [SerializeField]
    public Button okButton;

    [SerializeField]
    private Text okButtonText;

    [SerializeField]
    private Transform windowRoot;

    /// <summary>
    /// Feeds Cancel() into the answer stream alongside the two buttons.
    /// </summary>
    Subject<Unit> cancelClickSubject = new Subject<Unit>();

    public IObservable<bool> PopupSetupAsObservable(string title, string message, string okText = "OK", string ngText = "キャンセル")
    {
        this.titleText.text = title;
        this.messageText.text = message;
        this.okButtonText.text = okText;
        this.ngButtonText.text = ngText;

        // The window opens here at once, even before the caller subscribes; button clicks count
        // only after subscription.
        this.Open();

        // Amb keeps only the first source to emit and drops the others, so a single answer closes
        // the popup. Each source's Take(1), plus the final Take(1), makes the stream complete
        // after that value.
        return Observable.Amb(
            okButton.OnClickAsObservable().Take(1).Select(_ => true),
            ngButton.OnClickAsObservable().Take(1).Select(_ => false),
            cancelClickSubject.Take(1).Select(_ => false))
            .TakeUntilDestroy(this.gameObject)
            .Do(_ => this.Close())
            .Do(x => SingletonMonoBehaviour<CRISoundPlayer>.Instance.PlaySe(x ? CRISoundPlayer.SeTypeEnum.ok : CRISoundPlayer.SeTypeEnum.cancel))
            .Take(1);
    }

    private void Open()
    {
            this.windowRoot.localScale = Vector3.zero;
            this.windowRoot.DOScale(Vector3.one, windowScaleSpeed);
    }

    private void Close()
    {
        Debug.Log("Close");
        this.windowRoot
            .DOScale(Vector3.zero, windowScaleSpeed)
            .OnComplete(() => Destroy(this.gameObject));
    }

    /// <summary>
    /// キャンセルをクリック
    /// </summary>
    public void Cancel()
    {
        // Cancel acts only once; the subject is set to null, and a later call does nothing.
        if (cancelClickSubject == null)
        {
            return;
        }
        cancelClickSubject.OnNext(Unit.Default);
        cancelClickSubject.OnCompleted();
        cancelClickSubject = null;
    }
}
