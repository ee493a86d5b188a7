/*
 * Keeps a list of debug card views in step with one player's Library object, and writes a dragged
 * order back into that Library. After UI setup completes, Setup finds the player's data and builds
 * the list with Reset. It then rebuilds the list whenever the Library's object count changes.
 * ApplayLibrary works in the other direction, turning the views' sibling order into library order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Revolve.Scripts.Battle.View;
using Core.Data;
using Core.Data.Value;
using Core.Data.Value.Accessor;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

public class DebugCardManager : MonoBehaviour
{
    /// <summary>
    /// Passed to GetControllerType; the string form of its result is the key of the player object
    /// in Manager.
    /// </summary>
    [SerializeField]
    private string PlayerKey;
    [SerializeField]
    private GameObject CardContentObject;
    [SerializeField]
    private RectTransform ContentRoot;
    [SerializeField]
    private Camera camra;
    private RectTransform _rectTransform;

    public RectTransform rectTransform
    {
        get { return _rectTransform ? _rectTransform : _rectTransform = GetComponent<RectTransform>(); }
    }

    private Core.Data.Object playerObj;

    private readonly List<DebugCardContent> _cardList = new List<DebugCardContent>();
    private void Start()
    {
        CardContentObject.SetActive(false);
        UIController.Instance.SetupCompleteAsObservable.Subscribe(_ =>
        {
            Setup();
        });

    }

    private void Setup()
    {
        playerObj = Core.Utility.Singleton<Manager>.Instance.GetObject(Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<GameEngine>.Instance
            .GetControllerType(PlayerKey).ToString());
        Core.Data.Object lib = playerObj.GetObject("Library");

        Reset();
        // DistinctUntilChanged also emits the first polled count, so Reset runs once more on the
        // first frame. After that only count changes trigger a rebuild, not reorders at the same
        // count.
        this.UpdateAsObservable().Select(_ => lib.ObjectCount).DistinctUntilChanged()
            .TakeUntilDestroy(gameObject).Subscribe(_ =>
            {
                Reset();
            });
    }

    private void Reset()
    {
        Core.Data.Object lib = playerObj.GetObject("Library");
        // Destroy
        List<Core.Data.Object> objs = lib.GetObjects().ToList();
        // Walks backwards so that removing from _cardList does not skip the next view.
        for (int i = _cardList.Count - 1; i >= 0; i--)
        {
            DebugCardContent val = _cardList[i];
            if (!objs.Exists(x => x == val.Card))
            {
                Destroy(val.gameObject);
                _cardList.Remove(val);
            }
        }
        // Add
        for (int i = 0; i < objs.Count; i++)
        {
            Core.Data.Object addData = objs[i];
            // Views are matched to entries by object reference, so an existing card keeps its view
            // and only new entries get one.
            if (_cardList.Exists(x => x.Card == addData))
            {
                continue;
            }
            GameObject instance = Instantiate(CardContentObject);
            instance.SetActive(true);
            instance.transform.SetParent(ContentRoot, false);
            DebugCardContent val = instance.GetComponent<DebugCardContent>();
            val.Setup(addData,i,camra);
            _cardList.Add(val);
        }

        // Every view's sibling index is set to its entry's position in the library list.
        foreach (DebugCardContent value in _cardList)
        {
            int index = objs.IndexOf(value.Card);
            value.transform.SetSiblingIndex(index);
        }

        Vector2 sizeDelta = ContentRoot.sizeDelta;
        // Each row is 70 units tall, so 5 cards give a content height of 350.
        sizeDelta.y = 70 * objs.Count;
        ContentRoot.sizeDelta = sizeDelta;
    }

    public void ApplayLibrary()
    {
        Core.Data.Object lib = playerObj.GetObject("Library");
        // Sorting by sibling index puts _cardList into the order shown on screen after dragging.
        _cardList.Sort((x, y) =>
        {
            int a = x.transform.GetSiblingIndex();
            int b = y.transform.GetSiblingIndex();
            if(a == b)
            {
                return 0;
            }else if(a > b)
            {
                return 1;
            }
            else
            {
                return -1;
            }
        });
        foreach (DebugCardContent value in _cardList)
        {
            // Each entry is removed and added back under its DataId in display order; the sibling
            // indices are then re-read from the library's resulting order.
            string dataId = value.Card.GetValue("DataId").ValueToString();
            Core.Data.Object obj = lib.GetObject(dataId);
            lib.RemoveObject(dataId);
            lib.AddObject(dataId,obj);
        }
        List<Core.Data.Object> objs = lib.GetObjects().ToList();
        foreach (DebugCardContent value in _cardList)
        {
            int index = objs.IndexOf(value.Card);
            value.transform.SetSiblingIndex(index);
        }
    }
}
