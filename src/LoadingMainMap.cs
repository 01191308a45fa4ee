/*
 * Loads the FE_MainMap scene from a coroutine started in Start, after a zero-second wait.
 */
using System.Collections;
using UnityEngine;

public class LoadingMainMap : MonoBehaviour
{
    private void Start()
    {
        StartCoroutine(GotoMainMap());
    }

    private IEnumerator GotoMainMap()
    {
        yield return new WaitForSeconds(0);
        Application.LoadLevel("FE_MainMap");
    }
}
