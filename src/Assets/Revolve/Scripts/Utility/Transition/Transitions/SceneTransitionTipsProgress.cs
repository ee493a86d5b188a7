/*
 * Tips screen that adds a percentage and slider, tweened over 0.3 s toward each reported progress
 * value, and a text whose alpha pulses between 0.5 and 1 on a 6-second cycle. The tween reports
 * completion to the manager, replacing the base class's immediate UpdateProgressEnd.
 */
using System;
using Revolve.Utility;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Revolve.Scripts.Utility.Transition.Transitions
{
	/// <summary>
	/// 遷移アニメーション（Tips＋プログレスバー付き）
	/// </summary>
	public class SceneTransitionTipsProgress : SceneTransitionTips
	{
		ReactiveProperty<float> progressProperty = new FloatReactiveProperty(0);

		public Slider ProgresSlider;
		public Text ProgressText;
        public Text WiFiText;

		void Start()
		{
			SetProgress();
			SetWifiText();

			this.gameObject.SetActive(false);
		}
		

	    public override void UpdateProgress(float value)
		{
			// Only stores the target; the DistinctUntilChanged subscription restarts the tween
			// from the value currently shown.
			progressProperty.Value = value;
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


                // Three digits with no decimals, so 0.07 shows as 007%.
                ProgressText.text = String.Format("{0:000}%", now * 100);
                ProgresSlider.value = now;
			});

			progressProperty.DistinctUntilChanged().Subscribe(x =>
			{
				start = now;
				to = x - now;
				// Resetting time to 0 restarts the 0.3 s tween, so a value reported mid-tween
				// continues from where the display is.
				time = 0f;
			});
		}

      
		void SetWifiText()
		{
			float time = 0f;
			float in_time = 3f;
			float out_time = 3f;

			this.UpdateAsObservable().Subscribe(_ =>
			{
				time += Time.deltaTime;
				if (time < in_time)
				{
					var f = time / in_time;
                    WiFiText.color = new Color(1f, 1f, 1f, f * 0.5f + 0.5f);
				}
				else if (time < (in_time + out_time))
				{
					var f = 1f - (time - in_time) / out_time;
					WiFiText.color = new Color(1f,1f,1f, f * 0.5f + 0.5f);
				}
				else
				{
                    WiFiText.color = new Color(1f, 1f, 1f, 0.5f);
					time = 0;
				}
			});
		}

	}
}
