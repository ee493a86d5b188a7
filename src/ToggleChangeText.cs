/*
 * Cross-fades two texts every frame using the shared timer's curve value. The old text's alpha is
 * one minus the value and the new text's alpha is the value, so the two alphas sum to one.
 */
using UnityEngine;
using UnityEngine.UI;
using Revolve.Utility.MonoBehaviour;

/// <summary>
/// トグルの中のテキストの切り替え
/// </summary>
public class ToggleChangeText : MonoBehaviour
{

    /// <summary>
    /// 昔のテキスト
    /// </summary>
    [SerializeField]
    private Text fromText=null;
    /// <summary>
    /// 新しいテキスト
    /// </summary>
    [SerializeField]
    private Text toText = null;

    private void Start()
    {

    }

    private void OnEnable()
    {

    }

    private void Update()
    {
        var instance = SingletonMonoBehaviour<ToggleChangeTextTimer>.Instance;
        // When the timer instance is null, both texts keep their current alphas.
        if (instance == null)
        {
            return;
        }
        // A value of 0.3 gives the from text alpha 0.7 and the to text alpha 0.3.
        var timer = instance.GetNowTimeValue();
        fromText.color = new Color(fromText.color.r, fromText.color.g, fromText.color.b, 1f-timer);
        toText.color = new Color(toText.color.r, toText.color.g, toText.color.b, timer);
    }
}
