/*
 * Card detail popup that shows a card's monster info plus its anima and gimmick texts, scales in
 * and out with DOTween, and pins itself to the top or bottom edge of its parent depending on the
 * card's owner. Shows come from UIController previews and from ShowEffectText, which adds an
 * auto-close timer. Closes come from preview-close, player-lose and "GameSet" events. Two flags
 * coordinate this: isLock lets a locked display resist unlocked shows and non-forced closes, and
 * closeState lets a new show cancel the deactivation at the end of a running close tween.
 */
using System.Collections;
using Assets.Revolve.Scripts.Battle.View;
using Core.Data;
using Core.Data.Value;
using Core.Utility;
using DG.Tweening;
using Revolve.DataContainer;
using Revolve.Utility.MonoBehaviour;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Revolve.Scripts.Battle.View.UI
{
    using UIController = Assets.Revolve.Scripts.Battle.View.UIController;
    public class MiniCardDetail : SingletonMonoBehaviour<MiniCardDetail>
    {
        [SerializeField]
        private BattleMonsterInfoView _battleMonsterInfoView;

        [SerializeField]
        private Text animaText;

        [SerializeField]
        private Text gimmickText;

        /// <summary>
        /// Blocks card previews until the first "Turn" state event and again after the player
        /// loses; it starts as true.
        /// </summary>
        private bool ShowLock = true;

        /// <summary>
        /// closeState marks a pending close tween, and isLock marks a display that only another
        /// locked show or a forced close can replace.
        /// </summary>
        private bool closeState;
        private bool isLock;

        private RectTransform _rectTransform;

        public RectTransform rectTransform
        {
            get { return _rectTransform ? _rectTransform : _rectTransform = GetComponent<RectTransform>(); }
        }

        protected override void OnStart()
        {
            // Previews show only while unlocked, with no game result, no recorded giveup, no popup
            // open and outside tutorials. Item1 names the card object and Item2 is the lock flag.
            UIController.Instance.CardPreviewAsObservable.
                         Where(_ => !ShowLock).
                         Where(_ => GameEngine.Instance.GameResult == GameEngine.GameResultEnum.None).
                         Where(_ => string.IsNullOrEmpty(GameEngine.Instance.GiveupControllerType)).
                         Where(_ => !UIController.Instance.IsShowPopup).
						 Where(_ => GameEngine.Instance.BattleData.BattleMode != BattleDataContainer.BattleModeEnum.Tutorial).
                         TakeUntilDestroy(gameObject).
                         Subscribe(
                             x =>
                             {
                                 var card = Core.Utility.Singleton<Core.Data.Manager>.Instance.GetObject(x.Item1);
                                 if (card != null)
                                 {
                                     ShowMonsterInfo(card, x.Item2);
                                 }
                             });

            UIController.Instance.CardPreviewCloseAsObservable.TakeUntilDestroy(gameObject).
                                 Subscribe(x => Close(x));

            UIController.Instance.PlayerLoseAsObservable.TakeUntilDestroy(gameObject).
                                 Subscribe(x =>
                                           {
                                               // A zero duration shrinks the popup at once, and
                                               // relocking stops later previews.
                                               Close(true, 0f);
                                               ShowLock = true;
                                           });

            UIController.Instance.StateProcessAsObservable.TakeUntilDestroy(gameObject).
                                 Where(x => x.Key == "Turn").
                                 Take(1).
                                 Subscribe(_ => { ShowLock = false; });

            UIController.Instance.StateProcessAsObservable.TakeUntilDestroy(gameObject).
                                 Where(x => x.Key == "GameSet").
                                 Subscribe(_ => Close(true));

            // The popup starts hidden, and its subscriptions are tied to destruction, so they keep
            // running while it is inactive.
            gameObject.SetActive(false);
        }

        public void ShowMonsterInfo(Core.Data.Object card, bool islock)
        {
            // An unlocked request cannot replace a locked display, but a locked request replaces
            // anything.
            if (!islock && isLock)
            {
                return;
            }

            isLock = islock;

            // Stopping AutoClose and clearing closeState keep an earlier timer or a running shrink
            // tween from hiding the new content.
            StopCoroutine("AutoClose");
            closeState = false;

            transform.localScale = Vector3.zero;
            gameObject.SetActive(true);

            transform.DOScale(Vector3.one, 0.3f);
            _battleMonsterInfoView.Setup(card);

            // Both sections are re-enabled because ShowEffectText may have hidden one of them on
            // an earlier call.
            animaText.transform.parent.gameObject.SetActive(true);

            var anima = card.GetValue("Anima");
            // A section gets text only when its key value exists and is non-empty; its timing and
            // description are then joined by a newline.
            if (anima != null && !string.IsNullOrEmpty(anima.ValueToString()))
            {
                var timingA = card.GetValue("TimingA");
                var descA = card.GetValue("DescA");
                animaText.text = string.Format("{0}\n{1}", timingA, descA);
            }
            else
            {
                animaText.text = string.Empty;
            }

            gimmickText.transform.parent.gameObject.SetActive(true);

            var gimmick = card.GetValue("Gimmick");
            if (gimmick != null && !string.IsNullOrEmpty(gimmick.ValueToString()))
            {
                var timingG = card.GetValue("TimingG");
                var descG = card.GetValue("DescG");
                gimmickText.text = string.Format("{0}\n{1}", timingG, descG);
            }
            else
            {
                gimmickText.text = string.Empty;
            }

            StartCoroutine(SetPosition(card));
        }

        /// <summary>
        /// force bypasses the lock, and the lock is cleared even when the popup is already hidden.
        /// </summary>
        public void Close(bool force, float duration = 0.3f)
        {
            if (!force && isLock)
            {
                return;
            }

            isLock = false;

            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            closeState = true;

            transform.DOScale(Vector3.zero, duration).OnComplete(
                () =>
                {
                    // A show during the shrink resets closeState, so the object then stays active.
                    if (closeState)
                    {
                        gameObject.SetActive(false);
                        closeState = false;
                    }
                });
        }

        public enum ShowEffectTextType
        {
            Anima,
            Gimmick
        }

        /// <summary>
        /// Shows the card unlocked, keeps only the requested section visible, and schedules a
        /// non-forced close after time seconds, 3 by default. Restarting AutoClose means the timer
        /// from the latest call wins.
        /// </summary>
        public void ShowEffectText(Core.Data.Object card, ShowEffectTextType type, float time = 3f)
        {
            // A locked popup keeps showing its own card.
            if (isLock)
            {
                return;
            }
            ShowMonsterInfo(card, false);

            switch (type)
            {
                case ShowEffectTextType.Anima:
                    gimmickText.transform.parent.gameObject.SetActive(false);
                    break;
                case ShowEffectTextType.Gimmick:
                    animaText.transform.parent.gameObject.SetActive(false);
                    break;
            }

            StartCoroutine(SetPosition(card));

            StopCoroutine("AutoClose");
            StartCoroutine("AutoClose", time);
        }

        private IEnumerator SetPosition(Core.Data.Object card)
        {
            var host = card.GetValue("HostName").ValueToString();

            // Cards owned by the local player pin the popup to the top center of its parent; all
            // other cards pin it to the bottom center.
            if (GameEngine.Instance.GetControllerType("Mine").ToString() == host)
            {
                rectTransform.anchorMin = new Vector2(0.5f, 1f);
                rectTransform.anchorMax = new Vector2(0.5f, 1f);
                rectTransform.pivot = new Vector2(0.5f, 0.5f);


                yield return 0;

                // The offset is applied one frame after the anchors change. With a height of 400
                // the y offset is -200, so with the centered pivot the top edge sits on the
                // anchor; the bottom case mirrors this with +200.
                rectTransform.anchoredPosition3D = new Vector3(0, -rectTransform.sizeDelta.y / 2f, 0);
            }
            else
            {
                rectTransform.anchorMin = new Vector2(0.5f, 0f);
                rectTransform.anchorMax = new Vector2(0.5f, 0f);
                rectTransform.pivot = new Vector2(0.5f, 0.5f);

                yield return 0;

                rectTransform.anchoredPosition3D = new Vector3(0, rectTransform.sizeDelta.y / 2f, 0);
            }
        }

        private IEnumerator AutoClose(float time)
        {
            yield return new WaitForSeconds(time);
            // The close is non-forced, so a locked show made during the wait stays open.
            Close(false, 0.3f);
        }
    }
}
