/*
 * Switches a footer icon between its normal button and its active look, depending on whether the
 * window named windowName is overlapped in the "MainTransition" transition system. The check is
 * polled every frame, and the objects are toggled only when the result changes.
 */
using UniRx;
using UnityEngine;

public class FooterIconController : MonoBehaviour
{
    [SerializeField]
    private string windowName;

    [SerializeField]
    private GameObject Button;

    [SerializeField]
    private GameObject Active;

    // Use this for initialization
    void Start()
    {
        var ts = LANLEDOR.TransitionSystem.TransitionSystem.getInstance("MainTransition");

        // TransitionSystemのwindowが変化したらtrue
        this.ObserveEveryValueChanged(_ => ts.overlapped(windowName))
        .Subscribe(isSameWindow =>
            {
                // ObserveEveryValueChanged emits the first value on subscribing, so the icon is
                // set right away and afterwards only on changes.
                if (isSameWindow)
                {
                    Button.SetActive(false);
                    Active.SetActive(true);
                }
                else
                {
                    Button.SetActive(true);
                    Active.SetActive(false);
                }
            }
        );
    }
}
