/*
 * Fills a mission's title and progress texts. The formatted goal value replaces the braced
 * placeholder in the title, and the status shows value/goal.
 */
using Assets.Scripts.JsonDataObjects;
using UnityEngine;
using UnityEngine.UI;

public class MissionDIsplay : MonoBehaviour
{
    [SerializeField] private Text textTitle;
    [SerializeField] private Text textStatus;

    public void UpdateDisplay(MissionDataJson data)
    {
        // Keeps the text before the first '{' and after the first '}'; e.g. "Win {0} coins" with
        // goal 5000 shows "Win 5,000 coins".
        var firstPart = data.TextTitle.Split('{')[0];
        var secondPart = data.TextTitle.Split('}')[1];
        textTitle.text = firstPart + data.GoalValue.ToString("N0") + secondPart;
        textStatus.text = string.Format("{0}/{1}",data.Value.ToString("N0"),data.GoalValue.ToString("N0"));
    }

}
