/*
 * Plays the open or close state on every listed animator and records in isHide which one ran last,
 * so OnArrowClick can toggle between them. SetActive shows or hides activeObject, opening the
 * panel when it is shown.
 */
using UnityEngine;

public class MyPagePartnerDataButtonController : MonoBehaviour {

    [SerializeField]
    Animator[] animators;

    [SerializeField]
    GameObject activeObject;

    public bool isHide = true;

    /// <summary>
    /// The state names are hashed once and shared, so Play takes no string lookup per call.
    /// </summary>
    static readonly int hashOpenAnime = Animator.StringToHash("open");
    static readonly int hashCloseAnime = Animator.StringToHash("close");

    void Start()
    {
        
    }

    public void PlayOpen()
    {
        foreach (var animator in animators)
        {
            animator.Play( hashOpenAnime );
        }
        isHide = false;
    }

    public void PlayClose()
    {
        foreach (var animator in animators)
        {
            animator.Play( hashCloseAnime );
        }
        isHide = true;
    }

    public void OnArrowClick()
    {
        if (isHide)
        {
            PlayOpen();
        }
        else
        {
            PlayClose();
        }
    }

    public void SetActive(bool isActive)
    {
        activeObject.SetActive(isActive);
        if (isActive)
        {
            PlayOpen();
        }
        else if (!isHide)
        {
            PlayClose();
        }
    }

}
