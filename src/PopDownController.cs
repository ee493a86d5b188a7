using UnityEngine;

/// <summary>
/// ポップアップダウンの表示
/// </summary>
public class PopDownController : MonoBehaviour
{
}
