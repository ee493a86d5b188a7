/*
 * A tween driven by Update. Nothing moves until StartAnim resets time to 0. Each frame then maps
 * the elapsed time to t between 0 and 1 and lerps the scale and the image colour. At the end it
 * either restarts (isLoop) or sets isEnd.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 画像の大きさと色を、timeSpan 秒で init から end へ変える
/// </summary>
public class AlphaScaleImage : MonoBehaviour
{
	public Vector3 initScale = Vector3.one;
	public Vector3 endScale = Vector3.one;
	public Color initColor = Color.white;
	public Color endColor = Color.white;
	public bool isLoop;
	public float timeSpan = 1f;

	[SerializeField]
	private Image image;

	/// <summary>
	/// -1 means not started, and Update does nothing in that state.
	/// </summary>
	private float time = -1f;

	public bool isEnd { get; private set; }

	public void StartAnim()
	{
		time = 0f;
		isEnd = false;
		Apply(0f);
	}

	void Update()
	{
		if (time < 0f || isEnd)
		{
			return;
		}
		time += Time.deltaTime;
		// Example: timeSpan 2 and time 0.5 give t = 0.25.
		float t = Mathf.Clamp01(time / timeSpan);
		Apply(t);
		if (t >= 1f)
		{
			if (isLoop)
			{
				time = 0f;
			}
			else
			{
				isEnd = true;
			}
		}
	}

	private void Apply(float t)
	{
		transform.localScale = Vector3.Lerp(initScale, endScale, t);
		if (image != null)
		{
			image.color = Color.Lerp(initColor, endColor, t);
		}
	}
}
