/*
 * Creates one page marker per page under this object and highlights one marker at a time.
 * SetMaxPage must run before SetNowPage, because SetNowPage indexes the list that SetMaxPage
 * fills.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ページマーカーコントロール
/// </summary>
public class CommonPageMarkerController : MonoBehaviour
{

    /// <summary>
    /// アクティブマーカーのプレハブ
    /// </summary>
    [SerializeField]
    private GameObject PageMakerPrefab;

    /// <summary>
    /// ページマーカー
    /// </summary>
    private List<CommonPageMarker> PageMakerList = new List<CommonPageMarker>();

    /// <summary>
    /// ページマーカーをセットする
    /// </summary>
    /// <param name="page"></param>
    public void SetMaxPage(int page)
    {
        // Each call appends markers to those already created. Calling SetMaxPage(3) twice leaves 6
        // markers.
        for (int i = 0; i < page; i++)
        {
            var marker = Instantiate(PageMakerPrefab);
            marker.transform.SetParent(this.transform);
            marker.transform.localScale = Vector3.one;
            marker.transform.localPosition = Vector3.zero;
            PageMakerList.Add(marker.GetComponent<CommonPageMarker>());
        }
        // A zero or negative page count creates no marker and highlights none.
        if (0 < page)
        {
            PageMakerList[0].active = true;
        }
        
    }
    /// <summary>
    /// アクティブページ
    /// </summary>
    /// <param name="page"></param>
    public void SetNowPage(int page)
    {
        PageMakerList.ForEach(x => x.active = false);
        // page is a zero-based index. A value outside 0 to count-1 makes the list indexer throw.
        PageMakerList[page].active = true;
    }

}
