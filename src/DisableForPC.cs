/*
 * Hides its own GameObject as soon as Start runs.
 */
using UnityEngine;

public class DisableForPC : MonoBehaviour
{
    void Start()
    {
        this.gameObject.SetActive(false);
    }
}
