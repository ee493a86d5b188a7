/*
 * Holds a tap flag; both setting it and Start pass the current value to ChangeColor.
 */
using UnityEngine;
using UnityEngine.UI;

public class TapObjectColor : MonoBehaviour
{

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
    }
}
