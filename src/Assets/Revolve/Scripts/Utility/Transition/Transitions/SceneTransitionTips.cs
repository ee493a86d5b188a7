/*
 * Wait-phase screen that shows tips in random order, changing every 10 seconds: Start hides it,
 * WaitStart loads, shuffles and shows the tips, and WaitEnd destroys the object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Revolve.Models;
using Revolve.Utility;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;

namespace Assets.Revolve.Scripts.Utility.Transition.Transitions
{
	/// <summary>
	/// 遷移アニメーション（Tips表示）
	/// </summary>
	public class SceneTransitionTips :	MonoBehaviour, SceneTransitionWaitInterface
	{
		[SerializeField]
		Text title;
		
		[SerializeField]
		Text description;

		List<MasterTipsModel> tipsList;
		int nowTipsIndex;

		[SerializeField]
		Image _image;
		public Image Image {
			get { return _image; }
		}

		public void Start()
		{
			this.gameObject.SetActive(false);
		}

        void SetTipsIndex(int index)
		{
			
			title.text = tipsList[index].ModelData.Title;

			description.text = tipsList[index].ModelData.Description;
		}

		public virtual void UpdateProgress(float value)
		{
			// There is no bar to animate, so a progress report clears the manager's
			// IsUpdateProgress flag at once; the progress subclass overrides this.
			FadeSceneTransition.Instance.UpdateProgressEnd();
		}
        

		public void WaitStart()
		{
			this.gameObject.SetActive(true);
			tipsList = MasterTipsModel.GetAllModel();
			// Sorting by a fresh Guid for each element shuffles the list.
			tipsList = tipsList.ToArray().OrderBy(_ => Guid.NewGuid()).ToList();
			
			SetTipsIndex(nowTipsIndex);

			Observable.Interval(TimeSpan.FromSeconds(10)).TakeUntilDisable(this).Subscribe(_ =>
			{
				nowTipsIndex++;
				if (tipsList.Count <= nowTipsIndex)
				{
					// Wraps back to the first tip after the last one.
					nowTipsIndex = 0;
				}

				SetTipsIndex(nowTipsIndex);
			});
		}

		public void WaitEnd()
		{
			Destroy(gameObject);
		}
	}
}
