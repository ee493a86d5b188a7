/*
 * Loading screen for the wait phase: it cycles sprites, tweens a percentage and slider toward each
 * reported progress value, and pulses a text's alpha. Start subscribes the per-frame animations
 * and hides the object, WaitStart shows it and starts the sprite timer, and WaitEnd destroys it.
 */
using System;
using System.Collections.Generic;
using Revolve.Utility;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;

namespace Assets.Revolve.Scripts.Utility.Transition.Transitions
{
	/// <summary>
	/// 遷移アニメーション（イメージとプログレスバー付き）
	/// </summary>
	public class SceneTransitionImageProgress : MonoBehaviour, SceneTransitionWaitInterface
	{
		ReactiveProperty<float> progressProperty = new FloatReactiveProperty(0);

		[SerializeField]
		Image image;

		[SerializeField]
		List<Sprite> spriteList;
		int nowImageIndex;

		public Slider ProgresSlider;
		public Text ProgressText;
		public Text WiFiText;

		/// <summary>
		/// Seconds between sprite changes.
		/// </summary>
		public const int ChangeSpeed = 15;

		void Start()
		{
			SetProgress();
			SetWifiText();

			// Hidden after subscribing, so nothing shows or updates until WaitStart activates it.
			this.gameObject.SetActive(false);
		}

		public void UpdateProgress(float value)
		{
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
					// Once the 0.3 s tween is done this clears the manager's IsUpdateProgress
					// flag, and it repeats every frame while idle.
					FadeSceneTransition.Instance.UpdateProgressEnd();
				}
				float f = time / timeOut;

				// Now at 0.4 and a new value of 0.9 give start 0.4 and to 0.5; after 0.15 s, f is
				// 0.5 and now is 0.65, shown as 065%.
				now = start + to * f;

				ProgressText.text = String.Format("{0:000}%", now * 100);
                ProgresSlider.value = now;
			});

			progressProperty.DistinctUntilChanged().Subscribe(x =>
			{
				start = now;
				to = x - now;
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

                    // Alpha rises from 0.5 to 1 over in_time, falls back over out_time, then the
                    // cycle restarts; at 1.5 s the alpha is 0.75.
                    WiFiText.color = new Color(1f, 1f, 1f, f * 0.5f + 0.5f);
				}
				else if (time < (in_time + out_time))
				{
					var f = 1f - (time - in_time) / out_time;
                    WiFiText.color = new Color(1f, 1f, 1f, f * 0.5f + 0.5f);
				}
				else
				{
                    WiFiText.color = new Color(1f, 1f, 1f, 0.5f);
					time = 0;
				}
			});
		}

		void SetImageIndex(int index)
		{
			if (spriteList.Count <= index)
			{
				index = 0;
			}

			image.sprite = spriteList[index];
		}

		public void WaitStart()
		{
			this.gameObject.SetActive(true);
			SetImageIndex(nowImageIndex);

			Observable.Interval(TimeSpan.FromSeconds(ChangeSpeed)).TakeUntilDisable(this).Subscribe(_ =>
			{
				nowImageIndex++;
				if (spriteList.Count <= nowImageIndex)
				{
					nowImageIndex = 0;
				}

				SetImageIndex(nowImageIndex);
			});
		}

		public void WaitEnd()
		{
			Destroy(gameObject);
		}
	}
}
