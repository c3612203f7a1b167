/*
 * Shows a lock overlay with its unlock level on a lobby machine and hides the overlay once
 * SetIsOpen reports the machine open.
 */
using UnityEngine;
using UnityEngine.UI;

public class LockedMachine : MonoBehaviour {

    [SerializeField]
    private GameObject holderObject;
    [SerializeField]
    private Text openOnLevelText;

    public void SetIsOpen(bool isOpen, int openOnLevel)
    {
        openOnLevelText.text = openOnLevel.ToString();

        holderObject.SetActive(!isOpen);
    }
}
