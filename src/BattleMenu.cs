/*
 * Battle settings window. On enable it loads stored preferences into its toggles and sliders, then
 * subscribes each control so later changes are written back to PlayerPrefsManager. Volume, quality
 * and power-saving changes are also applied at once. Open and Close play a scale-in or scale-out
 * tween, and Close destroys the window afterwards, unless SetExtension has supplied callbacks that
 * replace those behaviours.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Assets;
using Revolve.Utility;
using UniRx;
using UnityEngine.EventSystems;
using DG.Tweening;
using Revolve.Utility.MonoBehaviour;

public class BattleMenu : MonoBehaviour
{
    /// <summary>
    /// Duration passed to the DOTween scale tweens for both opening and closing.
    /// </summary>
    private const float windowScaleSpeed = 0.1f;

    [SerializeField]
    private Transform windowRoot;

    [SerializeField]
    private Toggle turnEndCheckToggle;

    [SerializeField]
    private Toggle showCoutinToggle;

    [SerializeField]
    private Toggle showLegendToggle;

    [SerializeField]
    private Toggle showEnemyEmoteToggle;

    [SerializeField]
    private Toggle highQualityModeToggle;

    [SerializeField]
    private Toggle powerSavingModeToggle;

    [SerializeField]
    private Slider soundSlider;

    [SerializeField]
    private Slider bgmSlider;

    /// <summary>
    /// Set by SetExtension and never cleared, so after that call Open and Close use the callbacks
    /// whenever they are non-null.
    /// </summary>
    private bool isExtension = false;

    private Action onOpenExtension;

    private Action onCloseExtension;

    void OnEnable()
    {
        // Controls are filled from the stored values before any subscription exists, so the
        // handlers below do not see these assignments.
        soundSlider.value = PlayerPrefsManager.SeVolume;
        bgmSlider.value = PlayerPrefsManager.BgmVolume;

        turnEndCheckToggle.isOn = PlayerPrefsManager.BattleTurnEndCheck;
        showCoutinToggle.isOn = PlayerPrefsManager.BattleShowCutIn;
        showLegendToggle.isOn = PlayerPrefsManager.BattleShowLegend;
        showEnemyEmoteToggle.isOn = PlayerPrefsManager.BattleShowEmotion;
        highQualityModeToggle.isOn = PlayerPrefsManager.GameHighQualityMode;
        powerSavingModeToggle.isOn = PlayerPrefsManager.PowerSavingMode;

        // Each subscription ends on disable, so re-enabling the menu subscribes afresh without
        // stacking handlers; DistinctUntilChanged drops repeats of the same value.
        bgmSlider
        .OnValueChangedAsObservable()
        .DistinctUntilChanged()
        .TakeUntilDisable(this)
        .Subscribe(x =>
        {
            PlayerPrefsManager.BgmVolume = x;

            SingletonMonoBehaviour<CRISoundPlayer>.Instance.UpdateVolume();
        })
        .AddTo(this);

        soundSlider
        .OnValueChangedAsObservable()
        .DistinctUntilChanged()
        .TakeUntilDisable(this)
        .Subscribe(x =>
        {
            // The single sound-effect slider drives both the effect and voice volumes, so both
            // take the slider's value.
            PlayerPrefsManager.SeVolume = x;
            PlayerPrefsManager.VoiceVolume = x;

            SingletonMonoBehaviour<CRISoundPlayer>.Instance.UpdateVolume();
        })
        .AddTo(this);

        turnEndCheckToggle
        .OnValueChangedAsObservable()
        .DistinctUntilChanged()
        .TakeUntilDisable(this)
        .Subscribe(x =>
        {
            //ターンエンドを確認する
            PlayerPrefsManager.BattleTurnEndCheck = x;
        })
        .AddTo(this);

        showCoutinToggle
        .OnValueChangedAsObservable()
        .DistinctUntilChanged()
        .TakeUntilDisable(this)
        .Subscribe(x =>
        {
            //カットインを表示する
            PlayerPrefsManager.BattleShowCutIn = x;
        })
        .AddTo(this);

        showLegendToggle
        .OnValueChangedAsObservable()
        .DistinctUntilChanged()
        .TakeUntilDisable(this)
        .Subscribe(x =>
        {
            //プレイヤーへの伝説のコストを表示する
            PlayerPrefsManager.BattleShowLegend = x;
        })
        .AddTo(this);

        showEnemyEmoteToggle
        .OnValueChangedAsObservable()
        .DistinctUntilChanged()
        .TakeUntilDisable(this)
        .Subscribe(x =>
        {
            //敵のフキダシを表示する
            PlayerPrefsManager.BattleShowEmotion = x;
        })
        .AddTo(this);

        highQualityModeToggle
        .OnValueChangedAsObservable()
        .DistinctUntilChanged()
        .TakeUntilDisable(this)
        .Subscribe(x =>
        {
            PlayerPrefsManager.GameHighQualityMode = x;
            // Quality and power saving are applied right away through InitScene, unlike the battle
            // display flags, which are only stored.
            InitScene.SetGameQuality(x);
        })
        .AddTo(this);

        powerSavingModeToggle
        .OnValueChangedAsObservable()
        .DistinctUntilChanged()
        .TakeUntilDisable(this)
        .Subscribe(x =>
        {
            PlayerPrefsManager.PowerSavingMode = x;
            InitScene.SetPowerSaveingMode(x);
        })
        .AddTo(this);

        this.Open();
    }

    /// <summary>
    /// オープンの拡張
    /// </summary>
    /// <param name="onOpen"></param>
    /// <param name="onClose"></param>
    public void SetExtension(Action onOpen, Action onClose)
    {
        this.isExtension = true;
        this.onOpenExtension = onOpen;
        this.onCloseExtension = onClose;
    }

    /// <summary>
    /// 開く
    /// </summary>
    public void Open()
    {
        // With an extension set but no open callback, this falls through to the default tween.
        if (isExtension && onOpenExtension != null)
        {
            onOpenExtension();
            return;
        }
            

        // Scale is reset to zero first so the tween grows from nothing, even if the window was
        // already at full size.
        this.windowRoot.localScale = Vector3.zero;
        this.windowRoot.DOScale(Vector3.one, windowScaleSpeed);
    }

    /// <summary>
    /// 閉じる
    /// </summary>
    public void Close()
    {
        // The extension close path neither tweens nor destroys the object, so removing or hiding
        // the menu is left to the callback.
        if (isExtension && onCloseExtension != null)
        {
            onCloseExtension();
            return;
        }
        
        Debug.Log("Close");

        // The game object is destroyed only when the shrink tween completes, so the shrink is
        // visible before removal.
        this.windowRoot
            .DOScale(Vector3.zero, windowScaleSpeed)
            .OnComplete(() => Destroy(this.gameObject));
    }
}
