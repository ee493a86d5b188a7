/*
 * Plays the opening cut-in message. When a StartMessage play process arrives, the view activates
 * itself and takes the player's voice cue sheet, voice type and cut-in sprite from the message.
 * After the cut-in completes, it tells the UI controller to continue and hides again.
 */
using Core.Command.Communication;
using Revolve.Utility;
using UniRx;
using UnityEngine;
using Assets.Revolve.Scripts.Battle.View;

public class StartMessageView : MonoBehaviour
{
    [SerializeField]
    private CutinController cutinController;

    private void Start()
    {
        Assets.Revolve.Scripts.Battle.View.UIController
            .Instance
            .PlayProcessAsObservable
            .Where(x => x.Key == "StartMessage")
            .Select(x => x.Jco)
            .Subscribe(x =>
            {
                gameObject.SetActive(true);
                Play(x);
            });

        // The view is hidden right after subscribing; the subscription does not depend on the
        // object being active, so messages still reach it while hidden.
        gameObject.SetActive(false);
    }

    private void Play(JSONCommunicateObject jco)
    {
        // セットアップ
        var player = GameEngine.Instance.GetControllerType(jco.GetValue("Player"));
        var cueSheet = PlayerVoice.Instance.GetCueSheet(player);
        // Enum.Parse throws if the Name value is not a VoiceTypeEnum member.
        var voiceType = (Assets.CRISoundPlayer.VoiceTypeEnum)System.Enum.Parse(typeof(Assets.CRISoundPlayer.VoiceTypeEnum), jco.GetValue("Name"));
        var sprite = ImagePool.Instance.GetSprite(string.Format("{0}/Cutin", player));

        cutinController
            .CutinAnimationAsObservable(sprite, true, voiceType, cueSheet)
            .Subscribe(_ =>
                {
                },
                () =>
                {
                    // 最後に
                    Assets.Revolve.Scripts.Battle.View.UIController.Instance.SendContinue();
                    gameObject.SetActive(false);
                });
    }


}
