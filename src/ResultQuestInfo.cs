/*
 * Writes the given quest's number and name into the two labels of this result panel.
 */
using Revolve.Models;
using UnityEngine;
using UnityEngine.UI;

public class ResultQuestInfo : MonoBehaviour
{
    [SerializeField] private Text questNoText;
    [SerializeField] private Text questName;
    public void SetQuest(QuestCommonData quest)
    {
        questNoText.text = quest.QuestNo;
        questName.text = quest.QuestName;
    }
}
