/*
 * Crossfades the standing image. Alpha falls to zero over the first half of time, the texture
 * swaps, then alpha rises over the second half. A new call stops any fade still running.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// プレイヤーの立ち絵。絵を替えるときは消えてから新しい絵で現れる
/// </summary>
public class PlayerImageUI : MonoBehaviour
{
	[SerializeField]
	private RawImage image;

	public void ChangeImage(Texture2D texture, float time)
	{
		StopAllCoroutines();
		StartCoroutine(Change(texture, time));
	}

	private IEnumerator Change(Texture2D texture, float time)
	{
		for (float t = 0; t < time / 2; t += Time.deltaTime)
		{
			image.color = new Color(1, 1, 1, 1 - t / (time / 2));
			yield return null;
		}
		image.texture = texture;
		for (float t = 0; t < time / 2; t += Time.deltaTime)
		{
			image.color = new Color(1, 1, 1, t / (time / 2));
			yield return null;
		}
		image.color = Color.white;
	}
}
