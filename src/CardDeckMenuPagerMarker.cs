/*
 * Turns a pager marker's highlighted child object on or off.
 */
using UnityEngine;

public class CardDeckMenuPagerMarker : MonoBehaviour {

	[SerializeField]
	private GameObject activeObject;

	public void SetActive(bool isActive) {
		activeObject.SetActive(isActive);	
	}

	
}
