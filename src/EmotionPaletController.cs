/*
 * Builds a palette with one emotion button per UI icon, fanned on a half circle whose radius is
 * the public Move value and laid out again every frame. Picking a button records its index and
 * fires the Animator's Close trigger. CloseAction then hides the palette and calls Send, which
 * routes the emotion over the network in online battle modes or straight to the UI controller
 * otherwise.
 */
using System;
using System.Collections.Generic;
using Assets.Revolve.Scripts.Battle.View;
using UniRx;
using UnityEngine.UI;
using Observable = UniRx.Observable;
using Revolve.DataContainer;
using Revolve.Utility;
using Revolve.Utility.MonoBehaviour;

using UnityEngine;


[RequireComponent(typeof(Animator))]
public class EmotionPaletController : MonoBehaviour
{

    private Animator _animator;
    readonly List<GameObject> _buttonsObjects = new List<GameObject>();

    //表示するためのボタンの親
    [SerializeField]
    Transform ButtonRoot;
    [SerializeField]
    GameObject baseGameObject;

    /// <summary>
    /// -1 means no emotion is chosen; Send does nothing in that state and resets to it after
    /// sending.
    /// </summary>
    private int SendId = -1;

    public Animator animator
    {
        get
        {
            if (_animator)
            {
                return _animator;
            }

            return _animator = GetComponent<Animator>();
        }
    }

    public float Move;

    void Start()
    {
        baseGameObject.SetActive(false);
        var icons = UIController.Instance.EmotionIcons;
        if (icons.Length <= 0)
        {
            return;
        }



        //ボタン生成
        for (int i = 0; i < icons.Length; i++)
        {
            var obj = Instantiate(baseGameObject);
            obj.transform.SetParent(ButtonRoot, false);
            obj.transform.GetChild(0).GetComponent<Image>().sprite = icons[i];
            var button = obj.GetComponent<Button>();
            // Copied per iteration so each button's handler sends its own index, not the loop's
            // final value.
            int id = i;
            button.OnClickAsObservable()
                .Subscribe(_ =>
                {

                    SendEmotion(id);

                })
            .AddTo(this);

            obj.SetActive(true);
            _buttonsObjects.Add(obj);

        }

        // Runs with SendId still -1, so the palette starts hidden and nothing is sent.
        CloseAction();
    }

    void UpdatePos()
    {
        // Angles step evenly across 180 degrees. With five icons div is 45, giving -90, -45, 0, 45
        // and 90 degrees, so button 0 sits left at (-1, 0), button 2 on top at (0, 1) and button 4
        // right at (1, 0), all scaled by Move. The Max keeps a single icon from dividing by zero.
        var div = 180f / Mathf.Max(UIController.Instance.EmotionIcons.Length - 1f, 1f);
        for (int i = 0; i < _buttonsObjects.Count; i++)
        {
            var rad = Mathf.Deg2Rad * ((div * i) - 90);
            var sinX = Mathf.Sin(rad);
            var cosX = Mathf.Cos(rad);
            _buttonsObjects[i].GetComponent<RectTransform>().anchoredPosition =
                new Vector2(sinX, cosX)
                * Move;
        }
    }

    void Update()
    {
        UpdatePos();
    }

    /// <summary>
    /// 閉じきったときに呼ばれる
    /// </summary>
    public void CloseAction()
    {
        Move = 0;
        UpdatePos();

        gameObject.SetActive(false);
        Send();
    }


    public void Open()
    {
        SendId = -1;
        Move = 0f;
        UpdatePos();
        gameObject.SetActive(true);
    }

    public void Close()
    {
        animator.SetTrigger("Close");
    }

    public void SendEmotion(int id)
    {
        SendId = id;
        Close();
    }

    public void Send()
    {
        if (SendId != -1)
        {
            if (SingletonMonoBehaviour<GameEngine>.Instance.BattleData.BattleMode != default(BattleDataContainer.BattleModeEnum) &&
                SingletonMonoBehaviour<GameEngine>.Instance.BattleData.BattleMode != BattleDataContainer.BattleModeEnum.Tutorial)
            {
                NetworkEngine.Instance.SendEmotionRPC(
                    SingletonMonoBehaviour<GameEngine>.Instance.GetControllerType("Mine").ToString()
                    , SendId);
            }
            else
            {
                UIController.Instance.SendEmotion(SingletonMonoBehaviour<GameEngine>.Instance.GetControllerType("Mine"),SendId);
            }

            SendId = -1;
        }

    }



}
