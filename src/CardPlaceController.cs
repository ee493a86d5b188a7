/*
 * Shows either a card or an empty-slot button for one board place, depending on whether the data
 * manager has an object at dataPath. UpdateCardPlace fills and shows the card and hides the
 * holder, or clears the card and shows the holder. Active and Unactive change clickability only
 * while the holder is visible. A holder click or OnCardButton passes dataPath to the callback set
 * through OnPlaceButton, if one is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardPlaceController : MonoBehaviour
{
    [SerializeField]
    private Button holder;

    [SerializeField]
    private CardController card;

    /// <summary>
    /// True while the holder button is shown, meaning the last update found no object at dataPath.
    /// </summary>
    public bool CardEmpty
    {
        get
        {
            return holder.gameObject.activeSelf;
        }
    }

    [SerializeField]
    private string dataPath;

	public void Awake()
    {
        holder.onClick.AddListener(OnHolderButton);
    }

    private CardPlaceEvent onPlaceButton;
    public CardPlaceEvent OnPlaceButton
    {
        set
        {
            onPlaceButton = value;
        }
    }

    public void UpdateCardPlace()
    {
        var data = Core.Utility.Singleton<Core.Data.Manager>.Instance.GetObject(dataPath);
        if (data != null)
        {
            card.Setup(data);
            card.gameObject.SetActive(true);
            holder.gameObject.SetActive(false);
            holder.interactable = false;
        }
        else
        {
            card.Reset();
            card.gameObject.SetActive(false);
            // The holder is shown again, but its interactable state stays as it was until Active
            // or Unactive is called.
            holder.gameObject.SetActive(true);
        }
    }

    public void Active()
    {
        if(holder.gameObject.activeSelf){
            holder.interactable = true;
        }
    }

    public void Unactive()
    {
        if (holder.gameObject.activeSelf)
        {
            holder.interactable = false;
        }
    }


    public void OnCardButton(string cardId, string guideId)
    {
        if (onPlaceButton != null)
        {
            onPlaceButton(dataPath);
        }
    }

    public void OnHolderButton()
    {
        if (onPlaceButton != null)
        {
            onPlaceButton(dataPath);
        }
    }

    public delegate void CardPlaceEvent(string placeId);
}
