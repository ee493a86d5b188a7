/*
 * Builds one page marker per deck and lights the marker for the deck the slide currently shows.
 * Start waits for the deck list to become non-null and creates the markers once. It then watches
 * the slide's display index and switches the lit marker whenever the index changes. Update pins
 * each marker's local z to zero.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utility;
using Revolve.Models;
using Revolve.Scripts.GUI.Menu.Deck;
using LANLEDOR.TransitionSystem;
using LANLEDOR.SlideView;

public class CardDeckMenuPager : MonoBehaviour {
	[SerializeField]
	private GameObject makerPrefab;
	[SerializeField]
	private CardDeckMenuDataController cardDeckMenu;

	private List<CardDeckMenuPagerMarker> markerList = new List<CardDeckMenuPagerMarker>();
	// Use this for initialization
	void Start () {
		
		// Take(1) builds markers only from the first non-null list, so a later list with a
		// different count does not add or remove markers.
		this.ObserveEveryValueChanged(_ => cardDeckMenu.DeckList)
		              .Where(x => x != null)
		              .Take(1)
					  .Subscribe (deckList => {
			for(int i = 0; i < deckList.Count; i++) {
				var makerObject = Instantiate(makerPrefab);
				makerObject.transform.SetParent(transform);
				makerObject.transform.position = Vector3.zero;
				makerObject.transform.localScale = Vector3.one;
				markerList.Add(makerObject.GetComponent<CardDeckMenuPagerMarker>());
			}
		});

		this.ObserveEveryValueChanged(_ => cardDeckMenu.DeckSlide.GetIndex())
			.Subscribe(index => {
				//マーカーの更新
				foreach(var marker in markerList) {
					marker.SetActive(false);
				}
				// An index with no marker leaves every marker off; for example, index 0 before any
				// marker is created fails 0 < 0.
				if(index < markerList.Count) {
					markerList[index].SetActive(true);
				}
			});

	}

	public void Update() {
		foreach(var marker in markerList) {
			var pos = marker.transform.localPosition;
			marker.transform.localPosition = new Vector3(pos.x, pos.y, 0.0f);
		}
	}
}
