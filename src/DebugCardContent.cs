/*
 * A row in a debug card list. Setup shows a card's name and thumbnail and places the row at a
 * given sibling index. While the row is not being dragged, it keeps easing toward a vertical slot
 * derived from that index. Ending a drag hands control to the parent DebugCardManager.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Assets.Revolve.Scripts.Battle.View;
using DG.Tweening;
using Revolve.Utility.MonoBehaviour;
using UniRx;
using UniRx.Triggers;
using Revolve.Utility.Transform;
using Core.Data.Value;

public class DebugCardContent : MonoBehaviour
{
    //レクトトランスフォームキャッシュ
    private RectTransform _rectTransform;

    public RectTransform rectTransform
    {
        get
        {
            // Unity's bool test on a component is also false once the component is destroyed, so
            // the cached reference is fetched again in that case.
            if (_rectTransform)
            {
                return _rectTransform;
            }
            
            return _rectTransform = this.GetComponent<RectTransform>();
        }
    }

    //カードデータプロパティ
    public Core.Data.Object Card { get; private set; }

    //ドラッグしているか
    public bool IsDrag = false;

    //カード画像参照
    [SerializeField]
    private Image _image;

    //テキスト参照
    [SerializeField]
    private Text _text;

    //カメラキャッシュ
    public Camera camera;

    //デバッグカードマネージャーキャッシュ
    private DebugCardManager _debugCardManager;

    //デバッグカードマネージャープロパティ
    public DebugCardManager debugCardManager
    {
        get
        {
            if (_debugCardManager)
            {
                return _debugCardManager;
            }

            // Found by searching upward from this object, so the row must sit under a
            // DebugCardManager for this to be non-null.
            return _debugCardManager = this.GetComponentInParent<DebugCardManager>();
        }
    }

    void Start()
    {
    }

    /// <summary>
    /// カードコンテンツをセットアップする
    /// </summary>
    public void Setup(Core.Data.Object card, int index, Camera cam)
    {
        //カードをプロパティへ保持
        this.Card = card;

        //テキストに名前をセット
        _text.text = card.GetValue("Name").ValueToString();

        //イメージ
        Core.Data.Value.Object cardValue = card.GetValue("Image");
        string imgUrl = string.Format("ThumbSmall/{0}", cardValue);
        ImagePool imagePool = SingletonMonoBehaviour<ImagePool>.Instance;
        _image.sprite = imagePool.GetSprite(imgUrl);

        //カメラ
        camera = cam;

        // The sibling index also serves as the slot that the frame loop in OnEnable turns into the
        // row's y position.
        this.transform.SetSiblingIndex(index);
    }

    void OnEnable()
    {
        //ドラッグが終了したらしたらポジションを直す
        this
            .UpdateAsObservable()
            .Where(_ => !IsDrag)
            .TakeUntilDisable(this.gameObject)
            .Subscribe(_ =>
            {
                Vector2 pos = rectTransform.anchoredPosition;
                // Rows sit 70 units apart going down: index 0 targets y 0 and index 2 targets y
                // -140, while x stays as it is.
                pos.y = -70 * this.transform.GetSiblingIndex();
                rectTransform.LeapAnchoredPosition(pos, 0.3f);
            })
            .AddTo(this);
    }

    /// <summary>
    /// ドラッグ終了時
    /// </summary>
    public void OnDragEnd()
    {
        debugCardManager.ApplayLibrary();
    }
}
