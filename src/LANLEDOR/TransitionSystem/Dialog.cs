using UnityEngine;

namespace LANLEDOR.TransitionSystem
{
    /// <summary>
    /// ダイアログの基底。TransitionSystem.openDialog は子の "Message"(Text)と
    /// "PositiveButton"・"NegativeButton"(Button、ラベルはその子のText)を名前で探す
    /// </summary>
    public class Dialog : MonoBehaviour
    {
    }
}
