/*
 * Swaps an Image's material by a tap flag: the isTap setter and Start both call ChangeColor, which
 * assigns ActiveMaterial when the flag is true and InactiveMaterial otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class TapUIObjectColor : MonoBehaviour
{

    [SerializeField]
    private Image _image;
    [SerializeField]
    private Material ActiveMaterial;
    [SerializeField]
    private Material InactiveMaterial;

    private bool _isTap = false;
    public bool isTap
    {
        get { return _isTap; }
        set { _isTap = value; ChangeColor(_isTap); }
    }

   
    void Start()
    {
        ChangeColor(isTap);
    }


    void ChangeColor(bool active)
    {
        _image.material = active ? ActiveMaterial : InactiveMaterial;
    }
}
