/*
 * Makes the attached Image blink while IsActive is true: each frame the alpha drops by Speed times
 * the frame time, and once it falls below zero it restarts at 1 if active, otherwise it stays at
 * 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

[RequireComponent(typeof(Image))]
public class SendMaterialAnim : MonoBehaviour
{
    [HideInInspector]
    public bool IsActive = false;


    [SerializeField]
    private float Speed = 1;

	void Start ()
    {
        var image = GetComponent<Image>();
        var alpha = 0f;
        // A duration of 0 applies the alpha at once.
        image.CrossFadeAlpha(0, 0, false);
        this.UpdateAsObservable()
            .Subscribe(_ =>
            {
                alpha -= Time.deltaTime * Speed;
                if (alpha < 0)
                {
                    if (IsActive)
                        alpha = 1f;
                    else
                        alpha = 0f;
                }
                image.CrossFadeAlpha(alpha, 0, false);
            });
    }
}
