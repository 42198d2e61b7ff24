/*
 * Hides its own object three seconds after each time it is enabled.
 */
using System.Collections;
using UnityEngine;

public class Loading : MonoBehaviour
{
    void OnEnable()
    {
        StartCoroutine(LoadingCoroutine());
    }

    IEnumerator LoadingCoroutine()
    {
        yield return new WaitForSeconds(3);
        gameObject.SetActive(false);
    }
}
