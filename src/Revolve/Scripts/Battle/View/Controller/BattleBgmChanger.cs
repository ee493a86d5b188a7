/*
 * Switches the battle music and both player portraits according to how low each side's life is.
 * Start waits for the UI controller's first setup signal. Setup then resolves the controller type
 * names for both sides and subscribes Check to every state-process signal until destroyed. Check
 * reads both Life values and classifies the match as Equal, Superiority or Inferiority. It acts
 * only where the result differs from the last value stored on GameEngine, so repeated checks in
 * the same state change nothing.
 */
using System;
using UnityEngine;
using Assets;
using Assets.Revolve.Scripts.Battle.View;
using DG.Tweening;
using UniRx;

namespace Revolve.Scripts.Battle.View.Controller {
    using UIController = Assets.Revolve.Scripts.Battle.View.UIController;
    public class BattleBgmChanger : MonoBehaviour {
        public PlayerImageUI MineRawImage;
        public PlayerImageUI OpRawImage;
        private string _mineControllerType;
        private string _opControllerType;

        private void Start() {
            var uiController = UIController.Instance;
            // Take(1) runs Setup once, and TakeUntilDestroy ends the wait if this object is
            // destroyed first.
            uiController.SetupCompleteAsObservable.Take(1).TakeUntilDestroy(gameObject).Subscribe(_ => {
                Setup();
            });
        }

        private void Setup() {
            // The type names key both the data objects read in Check and the portrait image paths,
            // as in "{type}/convenient".
            _mineControllerType = GameEngine.Instance.GetControllerType("Mine").ToString();
            _opControllerType = GameEngine.Instance.GetControllerType("Op").ToString();
            // Check runs once per state-process signal, and that is when the life values are
            // re-read.
            UIController.Instance.StateProcessAsObservable.TakeUntilDestroy(gameObject).Subscribe(_ => Check());
        }

        private void Check() {
            var battleData = GameEngine.Instance.BattleData;
            
            // Each side's data object is looked up by its controller type name, and its Life value
            // is read as a float.
            var mine = Core.Data.Manager.Instance.GetObject(_mineControllerType);
            var mPoint = mine.GetValue("Life").ValueToFloat();
            var op = Core.Data.Manager.Instance.GetObject(_opControllerType);
            var opPoint = op.GetValue("Life").ValueToFloat();
            
            // Once either side has no life left, Check returns here and leaves music and portraits
            // as they are.
            if (mPoint <= 0f || opPoint <= 0f) {
                return;
            }

            GameEngine.BattlePriorityEnum bgmChange;
            GameEngine.BattlePriorityEnum mineChange;
            GameEngine.BattlePriorityEnum opChange;
            // Mine is judged against DisfavourLifePoint and the opponent against
            // ConvenientLifePoint. Example: with both thresholds at 30, mine at 50 and op at 20
            // take the second branch, so music and own portrait go to Superiority and the
            // opponent's to Inferiority. When both are at or below their thresholds, all three
            // become Inferiority.
            if (mPoint > battleData.DisfavourLifePoint && opPoint > battleData.ConvenientLifePoint) {
                bgmChange = GameEngine.BattlePriorityEnum.Equal;
                mineChange = GameEngine.BattlePriorityEnum.Equal;
                opChange = GameEngine.BattlePriorityEnum.Equal;
            } else if (mPoint > battleData.DisfavourLifePoint && opPoint <= battleData.ConvenientLifePoint) {
                bgmChange = GameEngine.BattlePriorityEnum.Superiority;
                mineChange = GameEngine.BattlePriorityEnum.Superiority;
                opChange = GameEngine.BattlePriorityEnum.Inferiority;
            } else if (mPoint <= battleData.DisfavourLifePoint && opPoint > battleData.ConvenientLifePoint) {
                bgmChange = GameEngine.BattlePriorityEnum.Inferiority;
                mineChange = GameEngine.BattlePriorityEnum.Inferiority;
                opChange = GameEngine.BattlePriorityEnum.Superiority;
            } else {
                bgmChange = GameEngine.BattlePriorityEnum.Inferiority;
                mineChange = GameEngine.BattlePriorityEnum.Inferiority;
                opChange = GameEngine.BattlePriorityEnum.Inferiority;
            }

            if (opPoint <= 0f) {
                opChange = GameEngine.BattlePriorityEnum.Inferiority;
                mineChange = GameEngine.BattlePriorityEnum.Superiority;
            }

            if (mPoint <= 0f) {
                opChange = GameEngine.BattlePriorityEnum.Superiority;
                mineChange = GameEngine.BattlePriorityEnum.Inferiority;
            }

            if (bgmChange != GameEngine.Instance.LastBgmBattlePriorityEnum) {
                // The value is stored before the delay, so the timer below plays the latest state
                // rather than this call's value. A second change within that second starts another
                // timer, which also plays the latest track.
                GameEngine.Instance.LastBgmBattlePriorityEnum = bgmChange;
                CRISoundPlayer.Instance.BGMStop();
                // Music stops now and restarts a second later. An unmatched priority leaves
                // bgmName empty.
                Observable.Timer(TimeSpan.FromSeconds(1)).First().Subscribe(_ => {
                    var bgmName = string.Empty;
                    switch (GameEngine.Instance.LastBgmBattlePriorityEnum) {
                        case GameEngine.BattlePriorityEnum.Equal:
                            bgmName = GameEngine.Instance.BattleData.BattleFieldData.Bgm;
                            break;
                        case GameEngine.BattlePriorityEnum.Inferiority:
                            bgmName = GameEngine.Instance.BattleData.BattleFieldData.DisfavourBgm;
                            break;
                        case GameEngine.BattlePriorityEnum.Superiority:
                            bgmName = GameEngine.Instance.BattleData.BattleFieldData.ConvenientBgm;
                            break;
                        default:
                            break;
                    }

                    CRISoundPlayer.Instance.PlayBgm(bgmName, true);
                });
            }

            // Portraits load from ImagePool by "{type}/1", "{type}/disfavour" or
            // "{type}/convenient". The new state is stored after the swap, so each change swaps
            // the portrait once.
            if (GameEngine.Instance.LastMineBattlePriorityEnum != mineChange) {
                Texture2D changeTexture = null;
                switch (mineChange) {
                    case GameEngine.BattlePriorityEnum.Equal:
                        changeTexture = ImagePool.Instance.GetSprite(string.Format("{0}/1", _mineControllerType)).texture;
                        break;
                    case GameEngine.BattlePriorityEnum.Inferiority:
                        changeTexture = ImagePool.Instance.GetSprite(string.Format("{0}/disfavour", _mineControllerType))
                            .texture;
                        break;
                    case GameEngine.BattlePriorityEnum.Superiority:
                        changeTexture = ImagePool.Instance.GetSprite(string.Format("{0}/convenient", _mineControllerType))
                            .texture;
                        break;
                    default:
                        break;
                }

                MineRawImage.ChangeImage(changeTexture, 0.2f);
                GameEngine.Instance.LastMineBattlePriorityEnum = mineChange;
            }

            // The opponent's portrait follows the same rule, keyed by its own controller type.
            if (GameEngine.Instance.LastOpBattlePriorityEnum != opChange) {
                Texture2D changeTexture = null;
                switch (opChange) {
                    case GameEngine.BattlePriorityEnum.Equal:
                        changeTexture = ImagePool.Instance.GetSprite(string.Format("{0}/1", _opControllerType)).texture;
                        break;
                    case GameEngine.BattlePriorityEnum.Inferiority:
                        changeTexture = ImagePool.Instance.GetSprite(string.Format("{0}/disfavour", _opControllerType))
                            .texture;
                        break;
                    case GameEngine.BattlePriorityEnum.Superiority:
                        changeTexture = ImagePool.Instance.GetSprite(string.Format("{0}/convenient", _opControllerType))
                            .texture;
                        break;
                    default:
                        break;
                }

                OpRawImage.ChangeImage(changeTexture, 0.2f);
                GameEngine.Instance.LastOpBattlePriorityEnum = opChange;
            }
        }

    }
}
