/*
 * Shows PlayerOneImage or PlayerTowImage on this object's Image, depending on which controller
 * GameEngine assigns to PlayerType. For any other controller type the sprite is left as it was.
 */
using Revolve.Utility.MonoBehaviour;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof (Image))]
public class PlayerFace : MonoBehaviour
{
    /// <summary> 使用するプレイヤータイプ </summary>
    public string PlayerType;

    /// <summary> P1画像 </summary>
    public Sprite PlayerOneImage;

    /// <summary> P2画像 </summary>
    public Sprite PlayerTowImage;

    private void Start()
    {
        var image = GetComponent<Image>();
        switch (SingletonMonoBehaviour<GameEngine>.Instance.GetControllerType(PlayerType))
        {
            case GameEngine.ControllerType.PlayerOne:
                image.sprite = PlayerOneImage;
                break;
            case GameEngine.ControllerType.PlayerTwo:
                image.sprite = PlayerTowImage;
                break;
        }
    }
}
