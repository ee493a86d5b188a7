/*
 * Places Count copies of the Hex prefab evenly on a circle around this transform. Start hides the
 * template, works out unit-circle positions and creates one child per position. Update then scales
 * every child by size each frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// タイトルメニューのHexを配置するクラス。
/// </summary>
public class SetHex : MonoBehaviour
{
    /// <summary>
    /// Hex prefab 参照
    /// </summary>
    [SerializeField] private GameObject HexPrefab;

    /// <summary>
    /// hexの数
    /// </summary>
    [SerializeField] private int Count = 3;

    /// <summary>
    /// 大きさ
    /// </summary>
    [SerializeField] private float size = 10.0f;

    /// <summary>
    /// 格納list.
    /// </summary>
    private List<GameObject> HexObjList = new List<GameObject>();

    /// <summary>
    /// Hexそのもの座標を格納
    /// </summary>
    private List<Vector2> HexPositons = new List<Vector2>();

    /// <summary>
    /// Hiding the prefab keeps the template reference invisible, so only the copies are seen. Each
    /// copy is set active after it is created.
    /// </summary>
    private void Start()
    {
        HexPrefab.SetActive(false);

        // 個数から角度を算出
        var angle = 360f / Count;

        // 角度から座標を算出
        for (int i = 0; i < Count; i++)
        {
            // ローテーション
            var angles = angle * i;

            // 配置位置計算

            var targetX = (float) (Math.Sin(angles * Math.PI / 180));

            // Angles are measured clockwise from the top because x uses sine and y uses cosine.
            // With Count 3 the step is 120°, so the points are (0, 1), (0.866, -0.5) and (-0.866,
            // -0.5); with size 10 they are placed at (0, 10), (8.66, -5) and (-8.66, -5).
            var targetY = (float) (Math.Cos(angles * Math.PI / 180));

            // Only x and y are kept when the point is stored in the Vector2 list.
            HexPositons.Add(new Vector3(targetX, targetY));
        }

        // 座標にHexを配置
        for (int i = 0; i < Count; i++)
        {
            // Copies are added in the same order as HexPositons, so index i in both lists refers
            // to the same hex.
            var Hex = Instantiate(HexPrefab);

            // アクティブ
            Hex.SetActive(true);

            // RectTransform所得
            var target = Hex.GetComponent<RectTransform>();

            // 親子設定
            target.SetParent(this.transform, false);

            // 位置設定
            target.anchoredPosition = HexPositons[i] * size;

            // 格納
            HexObjList.Add(Hex);
        }
    }

    /// <summary>
    /// Recomputing every frame means a change to size, for example from an animation or the
    /// inspector, moves the hexes in or out at once.
    /// </summary>
    private void Update()
    {
        // 現在の大きさで位置を更新
        for (int i = 0; i < HexObjList.Count; i++)
        {
            HexObjList[i].transform.GetComponent<RectTransform>().anchoredPosition = HexPositons[i] * size;
        }
    }
}
