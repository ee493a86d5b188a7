/*
 * Presents damage and healing for one side's player. Start filters UIController "Damage" and
 * "Heal" state events down to those that name this component's side. PlayEffect then runs a
 * coroutine that picks flash and shake strength from the amount, updates the life data and gauge
 * text, and ends by sending continue to UIController. A lethal hit also slows Time.timeScale,
 * which FixedUpdate eases back to normal over five real seconds through the shared fields.
 */
using Assets.Revolve.Scripts.Battle.View;
using System.Collections;
using System.Linq;
using UniRx;
using UnityEngine;
using Core.Data;
using Revolve.Utility.MonoBehaviour;
using Core.Utility;
using System;
using Core.Data.Value.Enum;

public class PlayerDamageController : MonoBehaviour
{
    public enum ValueType
    {
        Damage = 0,
        Heal = 1,
    }

    enum Phase
    {
        None = 0,
        ScreenFlash = 1,
        Vibration = 2,
        ViewDamageText = 3,
    }   // 演出フェーズ

    [SerializeField]
    private PlayerDamageReactionController reactionCOntroller = null; 

    [SerializeField]
    private string Player = string.Empty;

    [SerializeField]
    private ScreenFlashImageController screenFlashImage = null;

    [SerializeField]
    private ShowDamage damageText = null;

    /// <summary>
    /// Time scale applied on a lethal hit, and the starting point of the ramp back to 1.
    /// </summary>
    private float lastDamageTimeScale = 0.05f;

    // タイムスケール変更中
    private bool isTimeScaleChanged = false;    

    // 画面停止開始時間
    private float tempStartRealTime = 0.0f; 

    // 現世演出フェーズ
    private Phase phase = Phase.None;   

    private void Start()
    {
        var uiCtrl = UIController.Instance;
        uiCtrl.StateProcessAsObservable
            .Where(x => x.Key == "Damage")
            .Select(x => new
            {
                Player = x.Jco.GetValue("DamagePlayer"),
                DamageValue = x.Jco.GetValueToInteger("DamageValue"),
                Invincible = x.Jco.GetValueToBoolean("Invincible"),
            })
            .Where(x => x.Player == SingletonMonoBehaviour<GameEngine>.Instance.GetControllerType(Player).ToString())
            .TakeUntilDestroy(this.gameObject)
            .Subscribe(x =>
            {
                var damage = x.DamageValue;

                if (x.Invincible)
                {
                    // 持続ダメージ、無視フラグが立っていたら表示を抑制
                    damage = 0;
                }

                // A zeroed amount still reaches PlayEffect, which then skips every effect and only
                // sends continue.
                PlayEffect(damage, ValueType.Damage);
            })
            .AddTo(this);

        uiCtrl.StateProcessAsObservable
            .Where(x => x.Key == "Heal")
            .Select(x => new
            {
                Player = x.Jco.GetValue("HealPlayer"),
                HealValue = x.Jco.GetValueToInteger("HealValue"),
            })
            .Where(x => x.Player == SingletonMonoBehaviour<GameEngine>.Instance.GetControllerType(Player).ToString())
            .TakeUntilDestroy(this.gameObject)
            .Subscribe(x =>
            {
                PlayEffect(x.HealValue, ValueType.Heal);
            })
            .AddTo(this);
    }

    /// <summary>
    /// 最後の一撃のダメージの値かどうかを判定する
    /// </summary>
    private bool IsLastDamage(int damage)
    {
        string key = SingletonMonoBehaviour<GameEngine>.Instance.GetControllerType(Player).ToString();
        Core.Data.Object dataObj = Core.Utility.Singleton<Core.Data.Manager>.Instance.GetObject(key);
        int nowValue = dataObj.GetValue("Life").ValueToInteger();
        return nowValue <= 0;
    }

    /// <summary>
    /// 現世演出を開始します。
    /// </summary>
    private IEnumerator PlayEffect_IE(float value, ValueType valueType)
    {
        // The float is truncated before the comparison, so 0.9 counts as zero and goes straight to
        // SendContinue. A positive heal of any size only updates the gauge.
        if ((int)value > 0) 
        {
            if (valueType == ValueType.Damage)
            {
                // A hit counts as lethal when the Life already stored in the data is 0 or below.
                // The player then loses, the BGM stops, the real start time is recorded, and time
                // slows to lastDamageTimeScale for UpdateTimeScale to ease back.
                if (IsLastDamage((int)value))
                {
                    UIController.Instance.PlayerLose();

                    // 最後の一撃エフェクト
                    SingletonMonoBehaviour<Assets.CRISoundPlayer>.Instance.BGMStop();
                    tempStartRealTime = Time.realtimeSinceStartup;  // 開始時間を記録
                    Time.timeScale = this.lastDamageTimeScale; // 停止
                    isTimeScaleChanged = true;

                    // 画面のフラッシュ開始
                    this.screenFlashImage.PlayNomalFlash(0.001f, 0.5f);

                    this.reactionCOntroller.ShakePlayerUI(PlayerDamageReactionController.DamageType.NomalDamage, 0.02f, 12);

                    // HPゲージ更新
                    yield return StartCoroutine(UpdateHPGauge_IE(value, valueType));

                    // PlayFlashLast is told whether this side is Op, and it is awaited before
                    // continue is sent.
                    yield return this.screenFlashImage.PlayFlashLast(1.0f, Player == "Op");
                }
                else
                {
                    // 4桁以上ならフラッッシュ入れて振動
                    if ((int)value >= 1000)
                    {
                        // 画面のフラッシュ開始
                        this.screenFlashImage.PlayNomalFlash(0.001f, 0.5f);

                        this.reactionCOntroller.ShakePlayerUI(PlayerDamageReactionController.DamageType.NomalDamage, 0.01f, 12);

                        // HPゲージ更新
                        yield return StartCoroutine(UpdateHPGauge_IE(value, valueType));
                    }
                    else // 通常ダメージ
                    {
                        // Damage below 1000 uses the weaker damage type and 10 shakes instead of
                        // 12, with no flash.
                        this.reactionCOntroller.ShakePlayerUI(PlayerDamageReactionController.DamageType.LawDamage, 0.01f, 10);

                        // HPゲージ更新
                        yield return StartCoroutine(UpdateHPGauge_IE(value, valueType));
                    }
                }
            }
            else
            {
                // HPゲージ更新
                yield return StartCoroutine(UpdateHPGauge_IE(value, valueType));
            }
        }

        // Every branch ends here, so the process flow resumes once the coroutine finishes, even
        // for zero amounts.
        UIController.Instance.SendContinue();
    }

    private void FixedUpdate()
    {
        UpdateTimeScale();
    }

    private void UpdateTimeScale()
    {
        float maxTime = 5.0f;

        float diff = Time.realtimeSinceStartup - tempStartRealTime;

        if (isTimeScaleChanged)
        {
            // A linear ramp in real time: after 2.5 s, time is 0.5 and timeScale is 0.05 + 0.95 ×
            // 0.5 = 0.525. At 5 s it reaches 1.0, and the flag is cleared so the ramp stops
            // overriding timeScale.
            float time = Mathf.Clamp(diff / maxTime, 0, 1.0f);
            Time.timeScale = lastDamageTimeScale + (1.0f - lastDamageTimeScale) * time;

            if (time == 1.0f)
            {
                isTimeScaleChanged = false;
            }
        }
    }

    /// <summary>
    /// HPゲージの更新を行います。
    /// </summary>
    /// <param name="value">加算／減算する値</param>
    private IEnumerator UpdateHPGauge_IE(float value, ValueType valueType)
    {
        damageText.gameObject.SetActive(true);

        // データ上のライフ更新
        SingletonMonoBehaviour<ObjectController>.Instance.UpdateLife();
        // 文字数値表示
        yield return this.damageText.PlayEffect(valueType, value);

        damageText.gameObject.SetActive(false);
    }

    private Coroutine PlayEffect(float value, ValueType valueType)
    {
        return StartCoroutine(PlayEffect_IE(value, valueType));
    }
}
