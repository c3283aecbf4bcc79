/*
 * Runs the main menu screen. Init restores the saved language flag on the language button, shrinks
 * the buttons to zero scale and tweens them back in with DOTween. The first load uses a long intro
 * with a logo drop and voice clips. Later loads use a faster staggered pop-in, and
 * GameManager.isMenuLoaded decides which path runs. Process quits the application when GameManager
 * raises its back flag, and the static Instance set in Awake exposes the live menu.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using API.Case;
using DG.Tweening;

public class MenuController : BaseController
{
    /// <summary>
    /// Assigned in every Awake, so the most recently awakened menu wins.
    /// </summary>
    public static MenuController Instance;
    public Alignment soundsPannel;
    public GameObject flagPannel;
    public List<ButtonController> flags;
    public AudioClip bubblePop;
    public GameObject car;
    public GameObject peppaLogo;
   

    public ButtonController ChooseLanguageButton;

    public GameObject menuGUI;
    public GameObject playButton;
    public GameObject musicButton; 
    public GameObject soundButton; 
    public GameObject purchaseButton; 
    public GameObject rateButton; 
    public GameObject moreGamesButton;


    public AudioClip FamilyLaughingAudioclip;
    public AudioClip menuMusicAudioclip;

    public ButtonController sounds_btn;
    bool isPlayBtnPressed;
    public ButtonController music_btn;

    private void Awake()
    {
        Instance = this;
    }
    /// <summary>
    /// Finds the flag whose GameObject name equals the saved language and copies its sprites into
    /// ChooseLanguageButton. Only ChooseLanguageButton.sprites.Length entries are copied, so every
    /// flag needs at least that many sprites.
    /// </summary>
    public void initLanguageButton()
    {
        // PlayerPrefs returns an empty string for a missing key, so a first run lands here, stores
        // English and applies it.
        if (PlayerPrefs.GetString("Language") == string.Empty)
        {
            print("language = NULL");
            PlayerPrefs.SetString("Language", "English");
            Languages.Instance.SetLanguageByName("English");
            foreach (var item in flags)
                if (item.name == "English")
                    for (int i = 0; i < ChooseLanguageButton.sprites.Length; i++)
                        ChooseLanguageButton.sprites[i] = item.sprites[i];
        }
        else
        {
            string lang = PlayerPrefs.GetString("Language");
            print("Lanuage is " + lang);
            // Matching is exact and case-sensitive; if no flag matches, the button keeps whatever
            // sprites it already had.
            foreach (var item in flags)
                if (item.name == lang)
                {
                    for (int i = 0; i < ChooseLanguageButton.sprites.Length; i++)
                        ChooseLanguageButton.sprites[i] = item.sprites[i];
                    ChooseLanguageButton.ButtonUp();
                }
        }



    }
   
    /// <summary>
    /// Every tweened button starts at zero scale so it can grow in from nothing.
    /// </summary>
    public override void Init()
    {
        sounds_btn.Init();
        music_btn.Init();
        initLanguageButton();
        Languages.Instance.Init();
        LanguageAudio.Instance.Init();
        flagPannel.transform.localScale = Vector3.zero;
        AdmobManager.Instance.ShowBanner();
        isPlayBtnPressed = false;
        // Disabled so the language button can't be tapped while hidden; each branch re-enables it
        // in the OnComplete of its grow tween.
        ChooseLanguageButton.GetComponent<Collider2D>().enabled = false;
        ChooseLanguageButton.transform.localScale = Vector3.zero;
        playButton.transform.localScale = Vector3.zero;
        rateButton.transform.localScale = Vector3.zero;
        moreGamesButton.transform.localScale = Vector3.zero;
        purchaseButton.transform.localScale = Vector3.zero;
        soundsPannel.SetAlignment();

        // First load: the logo drops in, then the play button appears 2 seconds later together
        // with the pop and laugh clips.
        if (!GameManager.Instance.isMenuLoaded)
        {
            AudioController.PlayMusic(GameManager.Instance.music, menuMusicAudioclip);

            // Starts at y = 9 and slides down to y = 3 over 2 seconds.
            peppaLogo.transform.position = new Vector3(0, 9, 0);
            peppaLogo.transform.DOMoveY(3, 2);

            // Relative move, 3.6 units right of wherever the panel currently sits.
            soundsPannel.transform.DOMoveX(soundsPannel.transform.position.x + 3.6f, 1).SetEase(Ease.OutBack);

            // OnPlay fires when the delayed tween actually starts, so the sounds line up with the
            // button appearing, not with Init.
            playButton.transform.DOScale(Vector3.one, 0.3f).SetDelay(2).SetEase(Ease.OutBack).OnPlay(() =>
            {
                AudioController.PlayStream(GameManager.Instance.peppaAudioSource, bubblePop);
                AudioController.PlayStream(GameManager.Instance.dadAudioSource, FamilyLaughingAudioclip);

            }).OnComplete(() =>
            {
                transform.DOMove(transform.position, 0).SetDelay(1);
            });

            // Purchase and more-games buttons end at half size in x and y, with z left at 1.
            purchaseButton.transform.DOScale(new Vector3(0.5f, 0.5f, 1), 0.5f).SetDelay(1.7f).SetEase(Ease.OutBack);
            rateButton.transform.DOScale(Vector3.one, 0.5f).SetDelay(1.7f).SetEase(Ease.OutBack);
            moreGamesButton.transform.DOScale(new Vector3(0.5f, 0.5f, 1), 0.5f).SetDelay(1.7f).SetEase(Ease.OutBack);
            ChooseLanguageButton.transform.DOScale(Vector3.one, 0.5f).SetDelay(1.7f).SetEase(Ease.OutBack).OnComplete(() =>
            {
                ChooseLanguageButton.GetComponent<Collider2D>().enabled = true;
            });
        }
        else
        {
            // Return visits use shorter staggered delays: music 0.5 s, sound 0.8 s, rate,
            // more-games and language 1 s, purchase 1.3 s and play 1.5 s, each with its own pop.
            soundsPannel.transform.DOMoveX(soundsPannel.transform.position.x + 3.6f, 0.5f).SetEase(Ease.OutBack);
            playButton.transform.DOScale(Vector3.one, 0.5f).SetDelay(1.5f).SetEase(Ease.OutBack).OnPlay(() =>
            {
                AudioController.PlayStream(GameManager.Instance.environmentAudioSource, bubblePop);

            });
            soundButton.transform.DOScale(Vector3.one, 0.5f).SetDelay(0.8f).SetEase(Ease.OutBack).OnPlay(() =>
            {
                AudioController.PlayStream(GameManager.Instance.environmentAudioSource, bubblePop);

            });
            musicButton.transform.DOScale(Vector3.one, 0.5f).SetDelay(0.5f).SetEase(Ease.OutBack).OnPlay(() =>
            {
                AudioController.PlayStream(GameManager.Instance.environmentAudioSource, bubblePop);

            });
            purchaseButton.transform.DOScale(new Vector3(0.5f, 0.5f, 1), 0.5f).SetDelay(1.3f).SetEase(Ease.OutBack).OnPlay(() =>
            {
                AudioController.PlayStream(GameManager.Instance.environmentAudioSource, bubblePop);

            });
            rateButton.transform.DOScale(Vector3.one, 0.5f).SetDelay(1).SetEase(Ease.OutBack).OnPlay(() =>
            {
                AudioController.PlayStream(GameManager.Instance.environmentAudioSource, bubblePop);

            });
            moreGamesButton.transform.DOScale(new Vector3(0.5f, 0.5f, 1), 0.5f).SetDelay(1).SetEase(Ease.OutBack).OnPlay(() =>
            {
                AudioController.PlayStream(GameManager.Instance.environmentAudioSource, bubblePop);

            });
            ChooseLanguageButton.transform.DOScale(Vector3.one, 0.5f).SetDelay(1).SetEase(Ease.OutBack).OnPlay(() =>
            {
                AudioController.PlayStream(GameManager.Instance.environmentAudioSource, bubblePop);

            }).OnComplete(() =>
            {
                ChooseLanguageButton.GetComponent<Collider2D>().enabled = true;
            });

            AudioController.PlayMusic(GameManager.Instance.music, menuMusicAudioclip);
        }

        // Set after both branches, so every later Init takes the short path.
        GameManager.Instance.isMenuLoaded = true;
    }

    /// <summary>
    /// The car is placed at local (-12, -5) only while the menu has not been loaded yet.
    /// </summary>
    public override void Release()
    {
        isPlayBtnPressed = true;
        if (!GameManager.Instance.isMenuLoaded)
            car.transform.localPosition = new Vector3(-12, -5, 0);
    }

    public override void Process()
    {
        if (GameManager.Instance.IsLayoutBack)
        {
            // The flag is cleared before quitting so the same back press isn't handled twice.
            GameManager.Instance.IsLayoutBack = false;
            Application.Quit();
            return;
        }
    }
}
