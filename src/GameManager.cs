/*
 * Holds the running instance, set in Awake, and switches between the three layouts.
 * LayoutTransition releases and hides the current layout's root, then shows and initialises the
 * controller that the next Scenes value indexes in layouts. Start sets up the ads and opens
 * Splash. After that, each frame runs only the current layout's Process, and IsLayoutBack is
 * raised first when Escape goes down.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance;

    public enum Scenes { Splash, Menu, Playground }

    // The layouts' controllers, in the order of Scenes.
    public List<BaseController> layouts;

    public GameObject fadeScreen;

    public AudioSource music;
    public AudioSource environmentAudioSource;
    public AudioSource peppaAudioSource;
    public AudioSource dadAudioSource;
    public AudioSource georgeAudioSource;
    public AudioSource speach;
    public AudioSource speachWellDone;

    public bool isMenuLoaded { get; set; }
    public bool IsLayoutBack { get; set; }
    public Scenes scene { get; private set; }

    private BaseController current;

    //******************************************************************************************
    // MONOBEHAVIOUR
    //******************************************************************************************

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        AdmobManager.Instance.Init();
        LayoutTransition(Scenes.Splash);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            IsLayoutBack = true;

        current.Process();
    }

    //******************************************************************************************
    // INTERFACE
    //******************************************************************************************

    public void LayoutTransition(Scenes next)
    {
        // This is null only on the first transition, when no layout is shown yet.
        if (current != null)
        {
            current.Release();
            current.self.SetActive(false);
        }

        scene = next;
        // layouts must hold one controller per Scenes value in enum order; otherwise the index is
        // out of range or picks the wrong layout.
        current = layouts[(int)next];
        current.self.SetActive(true);
        current.Init();
    }
}
