/*
 * Keeps the header's user display in step with the shared user model. Start draws the header once
 * from the current model and then redraws it on every non-null change from UserModelChangeStream.
 */
using UniRx;
using UnityEngine;

public class GrovalNaviUserDataController : MonoBehaviour
{
    [SerializeField]
    private HeaderController header;

    // Use this for initialization
    void Start()
    {
        header.UpdateUserDataUi(Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<Revolve.DataContainer.OutGameDataContainer>.Instance.UserModel);

        // TakeUntilDestroy ends the subscription when this object is destroyed, and null values
        // are ignored so the header always keeps the last valid user.
        Revolve.Utility.MonoBehaviour.SingletonMonoBehaviour<Revolve.DataContainer.OutGameDataContainer>.Instance.UserModelChangeStream
        .TakeUntilDestroy(this)
        .Where(x => x != null)
        .Subscribe(
            user =>
            {
                header.UpdateUserDataUi(user);
            }
        );
    }
}
