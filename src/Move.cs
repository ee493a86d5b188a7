/*
 * Lets a debug card row be dragged vertically with the pointer. OnEnable subscribes to begin, drag
 * and end-drag triggers, adding the trigger components when they are missing. OnDisable disposes
 * all subscriptions so that re-enabling does not stack them.
 */
using UniRx;
using UniRx.Triggers;
using UnityEngine;

public class Move : MonoBehaviour
{
    private CompositeDisposable multiDisposable;

    private void OnDisable()
    {        
        if (multiDisposable != null)
        {
            multiDisposable.Dispose();
            multiDisposable = null;
        }
    }

    private void OnEnable()
    {
        if (multiDisposable == null)
            multiDisposable = new CompositeDisposable();

        var triggerDrag = GetComponent<ObservableDragTrigger>() ?? gameObject.AddComponent<ObservableDragTrigger>();
        var triggerBeginDrag = GetComponent<ObservableBeginDragTrigger>() ?? gameObject.AddComponent<ObservableBeginDragTrigger>();
        var triggerEndDrag = GetComponent<ObservableEndDragTrigger>() ?? gameObject.AddComponent<ObservableEndDragTrigger>();
        // The card view is looked up on this object or a parent; its camera and size drive the
        // drag.
        DebugCardContent dcc = transform.GetComponentInParent<DebugCardContent>();
        multiDisposable.Add(triggerBeginDrag.OnBeginDragAsObservable().Subscribe(x =>
        {
            dcc.IsDrag = true;
        }));

        multiDisposable.Add(triggerDrag.OnDragAsObservable().Subscribe(x =>
        {
            var newPos = x.position;
            newPos.y += dcc.rectTransform.sizeDelta.y / 4;
            var pos = dcc.transform.position;
            pos.y = dcc.camera.ScreenToWorldPoint(newPos).y;
            dcc.transform.position = pos;

            // 更新数、見た目の更新
            int newSib = Mathf.RoundToInt(-dcc.rectTransform.anchoredPosition.y / 70);
            // Rows are 70 units apart, so an anchored y of -145 gives round(2.07) = 2. A negative
            // result, above the top row, is skipped.
            if (newSib >= 0)
            {                
                transform.parent.SetSiblingIndex(newSib);
            }
        }));

        multiDisposable.Add(triggerEndDrag.OnEndDragAsObservable().Subscribe(x => {
            dcc.IsDrag = false;
            dcc.OnDragEnd();
        }));
    }
}
