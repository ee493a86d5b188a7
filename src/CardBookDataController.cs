/*
 * Passes the full card list and the user's owned cards on to CardBookUserCardListController, whose
 * tiles grey out cards missing from the owned list.
 */
using System.Collections.Generic;
using UnityEngine;
using LANLEDOR.List;
using LANLEDOR.TransitionSystem;
using Revolve.Models;
using Revolve.DataContainer;
using Revolve.Utility.MonoBehaviour;
using Revolve.ApiResponseData;
using Revolve.ApiModels;
using LANLEDOR.TransitionSystem.Utility;
using Assets;
using Revolve.ModelData;

public class CardBookDataController : MonoBehaviour {

    [SerializeField]
    private CardBookUserCardListController cardBookController;

	// Use this for initialization
	void Start () {
       
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void SetCardList(List<CardModel> cardList, List<UserCardModel> userCardList)
    {
        cardBookController.SetCardList(cardList);
        cardBookController.SetUserCardList(userCardList);
    }

}
