/*
 * Plays a cut-in image with an optional sound effect and a voice line, then fades it out and hides
 * itself. Both CutinAnimationAsObservable overloads reset the subject, set the mirroring of
 * alphaImage and start cutinAnimation; the overload taking a seTypeEnum also plays that effect
 * first. The coroutine waits for alphaImage to finish, then for the voice to end, emits one value,
 * fades, completes and hides.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Assets;
using DG.Tweening;
using UniRx;
using UnityEngine.UI;

public class CutinController : MonoBehaviour {
    private const float timeSpan = 0.5f;
    private const float fadeOutTimeSpan = 0.5f;
    [SerializeField]
    private Image BaseImage;
    [SerializeField]
    private Image CopyImage;
    [SerializeField]
    private AlphaScaleImage alphaImage;

    private Subject<Unit> cutinSubject;

    private void Start() {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Starting a new cut-in stops the one still playing and disposes its subject, so its
    /// subscribers never receive its completion.
    /// </summary>
    public IObservable<Unit> CutinAnimationAsObservable(Sprite imageSprite, bool isMine, CRISoundPlayer.SeTypeEnum seTypeEnum, CRISoundPlayer.VoiceTypeEnum voiceTypeEnum, string cueSheet) {

        if (cutinSubject != null) {
            cutinSubject.Dispose();
            // Stopping the old coroutine keeps it from later calling OnNext or OnCompleted on the
            // replaced subject.
            StopAllCoroutines();
        }
        cutinSubject = new Subject<Unit>();
        // isMine makes initScale.x negative and otherwise positive, while endScale.x is made
        // negative in both branches.
        if (isMine) {
            alphaImage.initScale.x = -Mathf.Abs(alphaImage.initScale.x);
            alphaImage.endScale.x = -Mathf.Abs(alphaImage.endScale.x);
        } else {
            alphaImage.initScale.x = Mathf.Abs(alphaImage.initScale.x);
            alphaImage.endScale.x = -Mathf.Abs(alphaImage.endScale.x);
        }


        // Playing once rather than looping is what lets the isEnd wait in the coroutine finish.
        alphaImage.isLoop = false;
        alphaImage.timeSpan = timeSpan;

        
        gameObject.SetActive(true);
        Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<CRISoundPlayer>.Instance.PlaySe(seTypeEnum);
        StartCoroutine(cutinAnimation(imageSprite, isMine, voiceTypeEnum, cueSheet));
        return cutinSubject.AsObservable();
    }

    public IObservable<Unit> CutinAnimationAsObservable(Sprite imageSprite, bool isMine, CRISoundPlayer.VoiceTypeEnum voiceTypeEnum, string cueSheet) {
        if (cutinSubject != null) {
            cutinSubject.Dispose();
            StopAllCoroutines();
        }
        cutinSubject = new Subject<Unit>();
        if (isMine) {
            alphaImage.initScale.x = -Mathf.Abs(alphaImage.initScale.x);
            alphaImage.endScale.x = -Mathf.Abs(alphaImage.endScale.x);
        } else {
            alphaImage.initScale.x = Mathf.Abs(alphaImage.initScale.x);
            alphaImage.endScale.x = -Mathf.Abs(alphaImage.endScale.x);
        }


        alphaImage.isLoop = false;
        alphaImage.timeSpan = timeSpan;

        gameObject.SetActive(true);
        StartCoroutine(cutinAnimation(imageSprite, isMine, voiceTypeEnum, cueSheet));
        return cutinSubject.AsObservable();
    }

    private IEnumerator cutinAnimation(Sprite imageSprite, bool isMine, CRISoundPlayer.VoiceTypeEnum voiceTypeEnum, string cueSheet) {
        float workTime = 0f;

        BaseImage.color = Color.white;
        BaseImage.sprite = imageSprite;
        CopyImage.sprite = imageSprite;
        alphaImage.StartAnim();
        while (!alphaImage.isEnd) {
            yield return 0;
        }
        // This blocks until the voice observable completes, so the value below arrives after the
        // voice, not after the fade.
        yield return Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<CRISoundPlayer>.Instance.PlayVoiceAsObservable(voiceTypeEnum, cueSheet).StartAsCoroutine();
        cutinSubject.OnNext(Unit.Default);
        workTime = 0f;
        // Lerps from alphaImage.initColor to endColor over fadeOutTimeSpan. With 0.1s frames the
        // rates run 0.2, 0.4 and so on up to 1, and the clamp makes the last step land exactly on
        // endColor.
        while (workTime < fadeOutTimeSpan) {
            workTime += Time.deltaTime;
            workTime = Mathf.Clamp(workTime, 0f, fadeOutTimeSpan);
            float rate = workTime / fadeOutTimeSpan;
            BaseImage.color = Color.Lerp(alphaImage.initColor, alphaImage.endColor,rate);
            yield return 0;
        }

        yield return 0;
        cutinSubject.OnCompleted();
        cutinSubject.Dispose();
        // Clearing the field means the next call finds no running cut-in to stop.
        cutinSubject = null;
        gameObject.SetActive(false);
    }
}
