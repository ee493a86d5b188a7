/*
 * Shows an emotion icon for one player side when the UI reports an emotion for it, and plays the
 * matching voice. Setup waits for the UI's setup-complete signal, then allows at most three
 * emotions until the next StartTurn resets the counter. Each display pops the icon in by scale,
 * holds it for three seconds, shrinks it out and deactivates the object.
 */
using System;
using Assets.Revolve.Scripts.Battle.View;
using Revolve.DataContainer;
using Revolve.Utility;
using Revolve.Utility.MonoBehaviour;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;


public class EmotionController : MonoBehaviour
{
    /// <summary>
    /// 101 / 10 is integer division, so Speed is 10 and a scale change between 0 and 1 takes about
    /// a tenth of a second.
    /// </summary>
    private const float Speed = 101/ 10;

    private const int TurnMaxCount = 3;

    [SerializeField]
    private Image iconImage;

    [SerializeField]
    private string PlayerType;

    [SerializeField]
    private PlayerVoice _playerVoice;

    void Start()
    {
        // Stays hidden until ShowIcon activates it for the first emotion.
        gameObject.SetActive(false);

        UIController.Instance.SetupCompleteAsObservable
            .Take(1)
            .TakeUntilDestroy(gameObject)
            .Subscribe(_ =>
            {
                Setup();
            })
            .AddTo(this);
    }

    private void Setup()
    {
        //自身の向いているタイプ
        var nowControllerType = SingletonMonoBehaviour<GameEngine>.Instance.GetControllerType(PlayerType);

        //敵かどうか
        var isEnemy = SingletonMonoBehaviour<GameEngine>.Instance.GetControllerType("Mine") != nowControllerType;

        //エモーションのカウント
        var count = TurnMaxCount;

        var ui = UIController.Instance;

        //エモーション表示のタイミング
        ui.EmotionShowSubject
            .Where(x => x.ControllerType == nowControllerType)
            .Where(x => !isEnemy || PlayerPrefsManager.BattleShowEmotion)
            .Where(_ => count > 0)
            .TakeUntilDestroy(gameObject)
            .Subscribe(x =>
            {
                // count is shared with the StartTurn subscription below, so the limit applies per
                // turn rather than per battle.
                count--;
                _playerVoice.PlayEmotionVoice(nowControllerType, UIController.Instance.EmotionIds[x.EmotionId]); //エモーション再生

                ShowIcon(UIController.Instance.EmotionIcons[x.EmotionId]);
            });

        ui.StateProcessAsObservable
            .Where(x => x.Key == "StartTurn")
            .TakeUntilDestroy(gameObject)
            .Subscribe(_ =>
            {
                count = TurnMaxCount;
            });
    }

    public void ShowIcon(Sprite icon)
    {
        transform.localScale = Vector3.zero;
        iconImage.sprite = icon;

        this.gameObject.SetActive(true);

        // Restarting by name cancels an animation still in progress, so a new emotion restarts the
        // pop-in from scale zero.
        StopCoroutine("showIconEnumerator");
        StartCoroutine("showIconEnumerator");
    }


    IEnumerator showIconEnumerator()
    {
        var size = 0f;
        while (true)
        {
            size += Time.deltaTime * Speed;

            if (size>1f)
            {
                size = 1f;
            }

            transform.localScale = Vector3.one * size;
            if (size >= 1)
            {
                break;
            }
            yield return 0;
        }

        yield return new WaitForSeconds(3f);

        while (true)
        {
            size -= Time.deltaTime * Speed;

            if (size < 0f)
            {
                size = 0f;
            }

            transform.localScale = Vector3.one * size;
            if (size <= 0)
            {
                break;
            }
            yield return 0;
        }

        gameObject.SetActive(false);
    }

}
