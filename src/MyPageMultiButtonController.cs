/*
 * Switches the my-page between normal mode, which Start sets, and duel mode. Duel mode enables the
 * listed buttons and shows the partner data panel, normal mode disables and hides both, and
 * Onstory fades to the Adv scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Revolve.Utility;
using System.Collections.Generic;

public class MyPageMultiButtonController : MonoBehaviour {

    [SerializeField]
    List<Button> ignoreButtons;

    [SerializeField]
    MyPagePartnerDataButtonController partnerDataController;

    SceneNameEnum Next = SceneNameEnum.Adv;

    void Start()
    {
        SetEnableButtons(false);
        partnerDataController.SetActive(false);
    }

	public void OnDuel()
    {
        SetEnableButtons(true);
        partnerDataController.SetActive(true);
    }

    public void OnNormal()
    {
        SetEnableButtons(false);
        partnerDataController.SetActive(false);
    }

    public void Onstory()
    {
        FadeSceneTransition.Instance.FadeChangeScene(Next, 0.3f);
    }

    void SetEnableButtons(bool isEnable)
    {
        foreach (var button in ignoreButtons)
        {
            // Only the Button component is toggled, so the objects stay visible but ignore clicks
            // while disabled.
            button.enabled = isEnable;
        }
    }

}
