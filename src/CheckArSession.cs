/*
 * Asks ARSupportChecker once at start whether AR works on this device, stores the answer on
 * MainController, and shows the two live buttons only when it does; either button may be left
 * unassigned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CheckArSession : MonoBehaviour
{
    public GameObject liveBtn1;
    public GameObject liveBtn2;
    public MainController main;


    private GameObject ARSessionObj;
    private bool isARSupported;

    void Start()
    {

        StartCoroutine(CheckAvailability());
    }

    IEnumerator CheckAvailability()
    {
        isARSupported = ARSupportCheck.ARSupportChecker.IsSupported();
        main.arCapableDevice = isARSupported;
       
        if(liveBtn1!=null)
        liveBtn1.SetActive(isARSupported);
        if (liveBtn2 != null)
            liveBtn2.SetActive(isARSupported);

        yield return null;
    }
}
