/*
 * Image fade that also carries a progress bar, so it serves both as a cover/reveal transition and
 * as a wait object. The bar images and percentage text follow the main image's alpha through
 * UpdateAlpha, the percentage tweens toward each reported value over 0.3 s, and the text's
 * brightness pulses all the time. Its WaitStart and WaitEnd do nothing, so the manager alone
 * shows, hides and destroys it.
 */
using System;
using System.Collections;
using Revolve.Utility;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Revolve.Scripts.Utility.Transition.Transitions
{
	/// <summary>
	/// 遷移アニメーション（プログレスバー付き）
	/// </summary>
	[RequireComponent(typeof(Image))]
	public class SceneTransitionProgress : SceneTransitionBase , SceneTransitionWaitInterface
	{
		//Imageコンポーネントのキャッシュ
		private Image _image;
		public Slider ProgresSlider;
		public Text ProgressText;
        public Image[] BarImages;

		ReactiveProperty<float> progressProperty = new FloatReactiveProperty(0);

		public Image Image
		{
			get { return _image ? _image : _image = GetComponent<Image>(); }
		}

		//アニメーションの名前を返します
		public override string Name
		{
			get { return "Progress"; }
		}

		void Start()
		{
			//文字をパクパクさせる
			{
				// time ping-pongs between 0 and timeOut with vec as its direction; starting at 0
				// with vec -1 makes the first frame clamp to 0 and turn upward.
				float time = 0;
				float vec = -1;
				float timeOut = 1;
				float MaxFieldAlpha = 0.5f;
				float MinFieldAlpha = 0.0f;

				this.UpdateAsObservable().Subscribe(_ =>
				{
					
                    time += Time.deltaTime * vec;
                    if (time < 0f)
                    {
                        time = 0;
                        vec = 1;
                    }
                    else if (time >= timeOut)
					{
						time = timeOut;
						vec = -1;
					}


					float f = time / timeOut;
					float fieldAlpha = MaxFieldAlpha - MinFieldAlpha;
					// The grey level runs from 0 to 0.5; only r, g and b change, and the color's
					// own alpha is kept.
					var col = MinFieldAlpha + f * fieldAlpha;
					var color = ProgressText.color;
					color.r = col;
					color.g = col;
					color.b = col;
					ProgressText.color = color;
				});
			}

			SetProgress();
		}

		void SetProgress()
		{
			float time = 0f;
			float timeOut = 0.3f;

			float now = 0f;
			float start = 0f;
			float to = now - progressProperty.Value;


			this.UpdateAsObservable().Subscribe(_ =>
			{
				time += Time.deltaTime;
				if (time >= timeOut)
				{
					time = timeOut;
					FadeSceneTransition.Instance.UpdateProgressEnd();
				}
				float f = time / timeOut;

				now = start + to * f;
                
				// Two decimals here, so 0.6525 shows as 65.25%.
				ProgressText.text = String.Format("{0:00.00}%",now*100);
                ProgresSlider.value = now;
			});

			progressProperty.DistinctUntilChanged().Subscribe(x =>
			{
				start = now;
				to = x - now;
				time = 0f;
			});
		}

		public override void AnimationEnd(float value)
		{
			Image.CrossFadeAlpha(value, 0f, false);
		}

		public override void Reset(FadeSceneTransition.MoveType type)
		{
			// Sets the progress target back to 0, so the bar tweens down from its last shown
			// value.
			UpdateProgress(0);
			Image.color = new Color(1,1,1,1);
			lastvalue = type == FadeSceneTransition.MoveType.Out ? 0 : 1;
			Image.CrossFadeAlpha(lastvalue, 0, false); //アルファアニメーションの状態をリセット

            UpdateAlpha();
        }

		float lastvalue;
		//アニメーションを起動させるメソッド
		//value ⇒　０~１
		public override IEnumerator AnimationAsEnumerable(float value)
		{
			float alpha = Mathf.LerpAngle(lastvalue, value, 0.5f);
			Image.CrossFadeAlpha(alpha, 0, false);
			lastvalue = value;
            UpdateAlpha();

			yield break;
		}

		void UpdateAlpha()
		{
			foreach (var barImage in BarImages)
			{
				barImage.CrossFadeAlpha(lastvalue, 0, false);
				// The text alpha is set inside the loop, so with an empty BarImages array it is
				// left unchanged.
				ProgressText.CrossFadeAlpha(lastvalue, 0, false);
			}
		}

		public void UpdateProgress(float value)
		{
			progressProperty.Value = value;
		}

		public void WaitStart()
		{

		}

		public void WaitEnd()
		{

		}

	}
}
