using UnityEngine;

/// <summary>
/// ページマーカーのデータオブジェクト
/// </summary>
public class CommonPageMarker : MonoBehaviour
{
    /// <summary>
    /// アクティブマーカー
    /// </summary>
    [SerializeField]
    private GameObject ActiveMarker;

    /// <summary>
    /// 状態
    /// </summary>
    private bool isActive;

    /// <summary>
    /// 初期化
    /// </summary>
    private void Awake()
    {
        // Every marker starts out unhighlighted until a page is selected.
        ActiveMarker.SetActive(false);
    }

    /// <summary>
    /// アクティブかを設定する
    /// </summary>
    public bool active
    {
        set
        {
            isActive = value;
            ActiveMarker.SetActive(value);
        }
        get
        {
            return isActive;
        }
    }

}
