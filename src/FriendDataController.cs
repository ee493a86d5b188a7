/*
 * Sets the friend window's header title and makes its back action force-replace the window with
 * "MypageTopWindow".
 */
using UnityEngine;

public class FriendDataController : MonoBehaviour
{
    [SerializeField]
    private Assets.Revolve.Scripts.Utility.Prefab.PrefabLoader windowHeader;

    // Use this for initialization
    void Start()
    {
        var windowHeaderManager = windowHeader.GetScript<WindowHeaderManager>();
        var window = gameObject.GetComponent<LANLEDOR.TransitionSystem.Window>();
        windowHeaderManager.SetHeaderText("フレンド", 
            () =>
            {
                window.asyncForceReplaceWindow("MypageTopWindow");
            }
        );
    }
}
