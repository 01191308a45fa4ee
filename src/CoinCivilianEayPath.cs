/*
 * Adds a component whose Start and Update methods do nothing.
 */
using UnityEngine;

public class CoinCivilianEayPath : MonoBehaviour
{
    private void Start()
    {
        
    }

    private void Update()
    {
        
    }
}
