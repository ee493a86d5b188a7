/*
 * Plays a one-shot swap animation. ChageAnimationAsObsdervable puts the texture on both renderers,
 * shows the object and plays a sound. OnChage then signals subscribers, and OnAnimeEnd destroys
 * the object.
 */
using System;
using UnityEngine;
using Assets;
using UniRx;

public class ChageAnimationController : MonoBehaviour {
    [SerializeField]
    private MeshRenderer Image;
    [SerializeField]
    private MeshRenderer CopyImage;
    private Subject<Unit> animationEndsubject = new Subject<Unit>();

    public IObservable<Unit> ChageAnimationAsObsdervable(Texture2D tex) {
        Image.material.mainTexture = tex;

        CopyImage.material.mainTexture = tex;

        gameObject.SetActive(true);
        Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<CRISoundPlayer>.Instance.PlaySe(CRISoundPlayer.SeTypeEnum.SE_29);
        // The subject is created once and completed by OnChage, so a subscription made after that
        // receives only completion.
        return animationEndsubject.Publish().RefCount();
    }

    public void OnAnimeEnd() {
        gameObject.SetActive(false);
        Destroy(gameObject);
    }


    public void OnChage() {
        animationEndsubject.OnNext(Unit.Default);
        animationEndsubject.OnCompleted();
    }
}
