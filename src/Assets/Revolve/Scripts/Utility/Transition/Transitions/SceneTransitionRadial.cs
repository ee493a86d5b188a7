/*
 * Radial wipe that animates an Image's fillAmount instead of its alpha, following the same Reset,
 * midpoint-step and final-value pattern as the fade.
 */
using System.Collections;
using Revolve.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Revolve.Scripts.Utility.Transition.Transitions
{
    /// <summary>
    /// 遷移アニメーション（円形ワイプ）
    /// </summary>
    [RequireComponent(typeof(Image))]
    public class SceneTransitionRadial : SceneTransitionBase
    {

        //Imageコンポーネントのキャッシュ
        private Image _image;

        public Image Image
        {
            get { return _image ? _image : _image = GetComponent<Image>(); }
        }

        //アニメーションの名前を返します
        public override string Name
        {
            get { return "Radial"; }
        }
        
        //RadialImageをOut(引いてく感じ)、In(被ってく感じ)にする
        public override void Reset(FadeSceneTransition.MoveType type)
        {
            // Out fills clockwise from 0 as the manager drives it to 1; In starts full and drains
            // counter-clockwise as it is driven to 0.
            Image.fillClockwise = type == FadeSceneTransition.MoveType.Out;
            Image.fillAmount = type == FadeSceneTransition.MoveType.Out ? 0 : 1;
            // Seeds the midpoint step so the first frame moves from the starting fill.
            lastvalue = Image.fillAmount;
        }

        float lastvalue;
        //アニメーションを起動させるメソッド
        //value ⇒　０~１
        public override IEnumerator AnimationAsEnumerable(float value)
        {
            Image.fillAmount = Mathf.LerpAngle(lastvalue, value, 0.5f);

            lastvalue = value;
            yield break;
        }

        public override void AnimationEnd(float value)
        {
            Image.fillAmount = value;
        }
    }
}
