/*
 * Deactivates its GameObject at Start when ApiHandler.BaseURL exactly equals the production
 * address, and leaves it active otherwise.
 */
using Assets.Scripts.Network;
using UnityEngine;

public class CheatsControllerBase : MonoBehaviour
{
    public void Start()
    {
        if (ApiHandler.BaseURL.Equals("http://production.example"))
        {
            gameObject.SetActive(false);
        }
    }
}
