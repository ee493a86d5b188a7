using System.Collections;
using System.Collections.Generic;
using Revolve.Config;
using UnityEngine;
using UnityEngine.UI;

//画面にエフェクトをかける演出を行うクラス.


public class ScreenFlashImageController : MonoBehaviour
{
	[SerializeField]
	private Image nomalFlashImage;
	[SerializeField]
	private RawImage loseEffectImage;
	private Texture2D blurSource;

	public bool IsAnimFinished{ private set; get;}
	/// <summary>
	/// フェードインorアウトの命令を指示する.
	/// </summary>
	private enum FadeType
	{
		FadeIn,
		FadeOut
	}

	void Start()
	{
		nomalFlashImage.color = new Color (nomalFlashImage.color.r,nomalFlashImage.color.g,nomalFlashImage.color.b,0);
		loseEffectImage.gameObject.SetActive (false);
		InitShaderParams ();
	}


	/// <summary>
	/// The flash fades in fully before it fades out, because each yield waits for its Fade
	/// coroutine to finish.
	/// </summary>
	IEnumerator PlayFlash_IE(float fadeinTime ,float fadeoutTime)
	{
		IsAnimFinished = false;
		yield return Fade (fadeinTime,FadeType.FadeIn);
		yield return Fade (fadeoutTime,FadeType.FadeOut);
		IsAnimFinished = true;
	}

	/// <summary>
	/// 通常のフラッシュの演出を行う.
	/// </summary>
	/// <returns>The nomal flash.</returns>
	public Coroutine PlayNomalFlash(float fadeinTime,float fadeoutTime)
	{
		return StartCoroutine (PlayFlash_IE(fadeinTime,fadeoutTime));
	}

	/// <summary>
	/// 画面のフェードイン,フェードアウト演出. 画面を白くしたり,しなかったり.
	/// </summary>
	IEnumerator Fade_IE(float time , FadeType type)
	{
		float count = 0;
		while (true) {
			// Clamping keeps alpha exactly at 1 or 0 on the last frame.
			count = Mathf.Clamp (count + Time.deltaTime, count, time);
			float alpha;
			if (type == FadeType.FadeIn) {
				// Fade in raises alpha from 0 to 1, and fade out lowers it from 1 to 0. The RGB of
				// the image is kept and only alpha changes.
				alpha = 1.0f * (count/time);
			} else {
				alpha = 1.0f -1.0f * (count/time);
			}
			Color targetColor = new Color (nomalFlashImage.color.r, nomalFlashImage.color.g, nomalFlashImage.color.b ,alpha);
			nomalFlashImage.color = targetColor;
			if (count >= time) {
				break;
			}
			yield return null;
		}
	}
	/// <summary>
	/// フェード処理操作.
	/// </summary>
	/// <param name="time">Time.</param>
	private Coroutine Fade(float time,FadeType type)
	{
        return StartCoroutine(Fade_IE (time,type));
	}

	/// <summary>
	/// Sets every wipe parameter to 1 so each playback starts from the same state. Which side
	/// animates is chosen afterwards in PlayFlashLast_IE.
	/// </summary>
	void InitShaderParams()
	{
		loseEffectImage.material.SetFloat ("_BottomOffset", 1);
		loseEffectImage.material.SetFloat ("_BottomStart", 1);
		loseEffectImage.material.SetFloat ("_TopOffset", 1);
		loseEffectImage.material.SetFloat ("_TopStart", 1);
	}

	/// <summary>
	/// FlushLast演出用における,エフェクトにかける.
	/// </summary>
	void SetTexture(){
        float sw = Screen.width;
        float sh = Screen.height;
        // This is the capture width for the target aspect at the current height. For example, a
        // 16:9 target at height 1080 gives 1920.
        // A screen narrower than the target aspect is captured at its own width.
        sw = Mathf.Min((Config.TargetAspect.x * sh) / (Config.TargetAspect.y * sw) * sw, sw);
        // The capture of an earlier playback is released before a new one is made.
        if (blurSource != null) Destroy(blurSource);
        blurSource = new Texture2D((int)sw, (int)sh, TextureFormat.RGB24 ,true);
		// Centres the capture horizontally when the screen is wider than the target aspect.
		float fromX = (Screen.width - sw) / 2;
		blurSource.ReadPixels (new Rect(fromX, 0, sw ,sh),0, 0, true);
		blurSource.Apply ();
		loseEffectImage.material.SetTexture ("_MainTex", blurSource);
	}

	IEnumerator PlayFlashLast_IE(float duration, bool isTop)
	{
		IsAnimFinished = false;
		// The screen is captured before the effect image is activated, so the capture does not
		// include the effect itself.
		SetTexture ();
		loseEffectImage.gameObject.SetActive (true);
		InitShaderParams ();
		float offsetValue = 0.1f;
		float startValue = 0;

		if (isTop) {
			loseEffectImage.material.SetFloat ("_BottomOffset", offsetValue);
			loseEffectImage.material.SetFloat ("_BottomStart", startValue);
			loseEffectImage.material.SetFloat ("_PivotY", 1);
		} else {
			loseEffectImage.material.SetFloat ("_TopOffset", offsetValue);
			loseEffectImage.material.SetFloat ("_TopStart", startValue);
			loseEffectImage.material.SetFloat ("_PivotY", 0);
		}

		// Only the chosen edge animates, going from 0 up to 0.3 over the duration.
		float target = 0.3f;
		float count = 0;
		while (true) {
			count = Mathf.Clamp (count + Time.deltaTime, count, duration);
			float val = target * (count/duration);

			if (isTop) {
				loseEffectImage.material.SetFloat ("_BottomStart", val);
			} else {
				loseEffectImage.material.SetFloat ("_TopStart", val);
			
			}

			if (count == duration) {
				break;
			}
			yield return null;
		}
        IsAnimFinished = true;
	}

	/// <summary>
	/// フラッシュ演出再生.
	/// </summary>
	public Coroutine PlayFlashLast(float duration, bool isTop)
	{
		return StartCoroutine (PlayFlashLast_IE(duration ,isTop));
	}

}
