/*
 * Sound settings window. Two sliders are loaded from the stored effect and BGM volumes, and each
 * change is written back and applied through the sound player. The header's back action and the
 * button both close the window.
 */
using UnityEngine;
using Assets.Revolve.Scripts.Utility.Prefab;
using LANLEDOR.TransitionSystem;
using DG.Tweening;
using Revolve.Utility.MonoBehaviour;

using Revolve.Models;
using UnityEngine.UI;
using UniRx;
using Revolve.Utility;
public class SoundOptionDataController : MonoBehaviour
{
    [SerializeField]
    PrefabLoader windowHeader;
    [SerializeField]
    Slider soundSlider,bgmSlider;
    void Start()
    {
        var header = windowHeader.GetScript<WindowHeaderManager>();
        Window window = this.gameObject.GetComponent<Window>();
        header.SetHeaderText("サウンド設定", () =>
        {
            window.asyncCloseWindow();
        });
    }
    void OnEnable()
    {
        // The sliders are set from the stored volumes before the change subscriptions below are
        // made.
        soundSlider.value = PlayerPrefsManager.SeVolume;
        bgmSlider.value = PlayerPrefsManager.BgmVolume;
        // TakeUntilDisable ends these subscriptions when the window is disabled, and each OnEnable
        // makes new ones, so handlers do not pile up. DistinctUntilChanged skips repeated values.
        bgmSlider.OnValueChangedAsObservable().DistinctUntilChanged().TakeUntilDisable(this).Subscribe(x =>
        {
            PlayerPrefsManager.BgmVolume = x;
            SingletonMonoBehaviour<Assets.CRISoundPlayer>.Instance.UpdateVolume();
        }).AddTo(this);
        soundSlider.OnValueChangedAsObservable().DistinctUntilChanged().TakeUntilDisable(this).Subscribe(x =>
        {
            // The effect slider drives the voice volume too, so the two always match.
            PlayerPrefsManager.SeVolume = x;
            PlayerPrefsManager.VoiceVolume = x;
            SingletonMonoBehaviour<Assets.CRISoundPlayer>.Instance.UpdateVolume();
        }).AddTo(this);

    }

    public void OnEnterButton()
    {
        this.gameObject.GetComponent<Window>().asyncCloseWindow();
    }

}
