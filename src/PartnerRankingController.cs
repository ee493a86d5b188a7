/*
 * Fills one ranking row, using the same index into two inspector-assigned lists so that each
 * partner icon stays paired with its count text.
 */
using LANLEDOR.TransitionSystem;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PartnerRankingController : MonoBehaviour {
    [SerializeField]
    private List<ItemImageIcon> partnerImageList;
    [SerializeField]
    private List<Text> partnerCountList;

    public void SetPartnerData(int index, string partnerId, string countText) {
        partnerImageList[index].SetItem(partnerId, string.Empty);
        partnerCountList[index].text = countText;
    }
}
