/*
 * Marks a preset camera pose whose Transform and Camera give the target position, rotation and
 * field of view; an optional LookAt transform switches the mover to look-at aiming.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraPositionObject : MonoBehaviour
{
    [SerializeField]
    private Transform LookAtObject;
    public Transform Lookat
    {
        get
        {
            return LookAtObject;
        }
    }
    public bool IsLockAtObject
    {
        get
        {
            return Lookat != null;
        }
    }
    private Camera _camera;
    public Camera MainCamera
    {
        get
        {
            return _camera ? _camera : (_camera = GetComponent<Camera>());
        }
    }
}
