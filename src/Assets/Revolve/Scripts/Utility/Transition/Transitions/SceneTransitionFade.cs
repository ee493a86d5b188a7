/*
 * Full-screen Image fade: Reset sets the starting alpha from the move direction, each
 * AnimationAsEnumerable step applies an immediate alpha between the previous and new value, and
 * AnimationEnd snaps to the final alpha.
 */
using System.Collections;
using Revolve.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Revolve.Scripts.Utility.Transition.Transitions
{
    /// <summary>
    /// 遷移アニメーション（フェード）
    /// </summary>
    [RequireComponent(typeof(Image))]
    public class SceneTransitionFade : SceneTransitionBase
    {
        //アニメーションの名前
        public string TransitionName = "Fade";

        //Imageコンポーネントのキャッシュ
        private Image _image;

        public Image Image
        {
            get { return _image ? _image : _image = GetComponent<Image>(); }
        }

        //アニメーションの名前を返します
        public override string Name
        {
            get { return TransitionName; }
        }
        public Color DefaultColor = Color.white;

        //フェードの初期
        public override void Reset(FadeSceneTransition.MoveType type)
        {
            Image.color = DefaultColor;
            // Out starts transparent (0) because the manager animates Out from 0 to 1; In starts
            // opaque (1) and is animated back to 0.
            lastvalue = type == FadeSceneTransition.MoveType.Out ? 0 : 1;
            Image.CrossFadeAlpha(lastvalue, 0, false); //アルファアニメーションの状態をリセット
        }

        float lastvalue;
        //アニメーションを起動させるメソッド
        //value ⇒　０~１
        public override IEnumerator AnimationAsEnumerable(float value)
        {
            // For values within 0–1, LerpAngle at 0.5 is the plain midpoint: a last value of 0.2
            // and a new value of 0.4 give alpha 0.3.
            float alpha = Mathf.LerpAngle(lastvalue, value, 0.5f);
            Image.CrossFadeAlpha(alpha, 0, false);
            
            lastvalue = value;

            yield break;
        }

        public override void AnimationEnd(float value)
        {
            Image.CrossFadeAlpha(value, 0f, false);
        }
    }
}
