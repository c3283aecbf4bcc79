/*
 * Runs the splash screen. Awake publishes the instance as the static Instance, and Init starts a
 * coroutine that waits two seconds and then asks GameManager to switch to the menu scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SplashController : BaseController
{
    public static BaseController Instance;

    //******************************************************************************************
    // MONOBEHAVIOUR
    //******************************************************************************************

    private void Awake()
    {
        Instance = this;
    }

    //******************************************************************************************
    // INTERFACE
    //******************************************************************************************

    public override void Init()
    {
        StartCoroutine(NextScene());
    }

    IEnumerator NextScene()
    {
        // WaitForSeconds counts scaled time, so a Time.timeScale of zero would keep the splash
        // screen showing.
        yield return new WaitForSeconds(2);
        GameManager.Instance.LayoutTransition(GameManager.Scenes.Menu);
    }
}
