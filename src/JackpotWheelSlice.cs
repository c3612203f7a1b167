/*
 * Holds one wheel slice's amount, its label and its ticket object.
 */
using UnityEngine;
using UnityEngine.UI;

public class JackpotWheelSlice : MonoBehaviour
{
    public long amount;
    public Text text;
    public GameObject ticket;
}
