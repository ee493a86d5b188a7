/*
 * On start, sets the window header's help from this object's name and its title to "カード". The
 * header's back action force-replaces this window with the my-page top window.
 */
using UnityEngine;
using Assets.Revolve.Scripts.Utility.Prefab;

public class CardMenuDataController : MonoBehaviour {
    [SerializeField]
    private PrefabLoader windowHeader;

    // Use this for initialization
    void Start () {
        var script = windowHeader.GetScript<WindowHeaderManager>();

        script.SetHelp(gameObject.name);

        var window = this.gameObject.GetComponent<LANLEDOR.TransitionSystem.Window>();
        script.SetHeaderText("カード", () => window.asyncForceReplaceWindow("MypageTopWindow"));
    }

}
