/*
 * Holds the result data controller and advances to its next step only from a button press; a plain
 * screen tap does nothing.
 */
using Revolve.Models;
using UnityEngine;
public class ExResultController : MonoBehaviour
{
    private ResultDataController dataController;

    public void SetDataController(ResultDataController controller)
    {
        this.dataController = controller;
    }

    public void OnButtonTap()
    {
        this.dataController.NextStep();
    }

    public void OnTap()
    {
    }
}
