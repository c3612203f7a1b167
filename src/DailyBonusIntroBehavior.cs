/*
 * Shows the daily bonus dialog by activating its assigned GameObject.
 */
using UnityEngine;

public class DailyBonusIntroBehavior : MonoBehaviour
{
    public GameObject DialogGameObject;

    public void CallShowDailyBonusDialog()
    {
        DialogGameObject.SetActive(true);
    }
}
