/*
 * Turns touches on a sprite button into game actions. Touch down focuses the button and shows its
 * pressed sprite, moving the finger switches between pressed and released looks depending on
 * whether it is over the collider, and touch up fires OnButtonPress only when the finger is
 * released inside the collider. OnButtonPress plays the click sound and then dispatches on the
 * button's type. The handlers toggle audio, switch scenes, pause or resume, change speed, fade to
 * checkout, open the language flags or start a purchase. Radio buttons keep an on/off state taken
 * from AudioController and choose their sprites from it.
 */
using UnityEngine;
using DG.Tweening;

public class ButtonController : InputBase
{
    public enum Button { Sounds, Music, Play, Settings, Pause, Resume, Menu, Restart, Purchase, Rate, SpeedUp, SpeedDown, CloseTrolleyUI, GoToCheckOut, MoreGames, ChooseLanguage, Flag }
    public Button type;

    /// <summary>
    /// Index 0 is the released sprite and 1 the pressed sprite. Radio buttons also need 2 and 3,
    /// the released and pressed sprites for their off state, so they require four entries.
    /// </summary>
    public Sprite[] sprites;

    /// <summary>
    /// For radio buttons, is_enabled chooses between the on pair and the off pair of sprites.
    /// Non-radio buttons ignore it.
    /// </summary>
    public bool radio;
    public bool is_enabled=true;

    public AudioClip click_sound;

    private SpriteRenderer button_renderer;


    /// <summary>
    /// The renderer is cached in Awake so that it exists before Start calls Init, and before
    /// SetButtonState, both of which redraw the button.
    /// </summary>
    private void Awake()
    {
        button_renderer = gameObject.GetComponent<SpriteRenderer>();
    }
    private void Start()
    {
        Init();
    }


    public void Init()
    {
        // Only the Music and Sounds radio buttons read their starting state from AudioController.
        // Other radio buttons keep the is_enabled value set in the inspector.
        if (radio)
        {
            if (type == ButtonController.Button.Music)
            {
                SwitchRadio(AudioController.IsMusicEnabled());
            }
            else if (type == ButtonController.Button.Sounds)
            {
                SwitchRadio(AudioController.IsSoundsEnabled());
            }
        }
        ButtonUp();
    }

    public void SetButtonState(bool enable) {
        is_enabled = enable;
        ButtonUp();
    }
    private void SwitchRadio(bool enable)
    {
        is_enabled = enable;
    }

    public void SoundsButton()
    {
        // The toggle is applied first and the state is read back afterwards, so the sprite shows
        // the setting AudioController actually holds.
        AudioController.EnableSounds(!AudioController.IsSoundsEnabled());
        SetButtonState(AudioController.IsSoundsEnabled());
    }

    public void MusicButton()
    {

        AudioController.EnableMusic(!AudioController.IsMusicEnabled());
        SetButtonState(AudioController.IsMusicEnabled());
    }

    public void MoreGamesButton()
    {
        Application.OpenURL("market://search?q=pub:Example+Publisher");
    }

    public void PlayButton()
    {
        AudioController.StopMusic(GameManager.Instance.music);
        GameManager.Instance.LayoutTransition(GameManager.Scenes.Playground);
    }

    public void GoToCheckOutButton()
    {
        GameManager.Instance.fadeScreen.SetActive(true);
        PlaygroundController.Instance.isCheckOutButtonPressed = true;
        PlaygroundController.Instance.GoToCheckOutbutton.SetActive(false);
        // The screen fades from clear to opaque over 0.5 seconds. While it is covered, the trolley
        // panel is closed if it is open and the game moves to checkout. The screen then fades back
        // and is deactivated. The checkout button is hidden at once so it cannot be pressed again
        // during the fade.
        Callback onComplete = delegate
        {
            if (TrolleyController.Instance.isUiOpened)
            {
                TrolleyController.Instance.toggleUI();
            }
            PlaygroundController.Instance.GoToCheckOut();
            Callback fadeOutComplete = delegate
            {
                GameManager.Instance.fadeScreen.SetActive(false);
            };
            GEffects.Fade(GameManager.Instance.fadeScreen, 0.5f, 1f, 0f, 0f, null, fadeOutComplete);
        };
        GEffects.Fade(GameManager.Instance.fadeScreen, 0.5f, 0f, 1f, 0f, null, onComplete);
    }

    public void SpeedUpButton()
    {
        // The check runs before the increment, so the speed can reach 9. For example, 8 becomes 9,
        // and at 9 further presses do nothing.
        if (PlaygroundController.Instance.gameSpeed <= 8)
        {
            PlaygroundController.Instance.gameSpeed++;
        }
    }

    public void SpeedDownButton()
    {
        // Likewise, 2 drops to 1, and 1 is the lowest speed this button can reach.
        if (PlaygroundController.Instance.gameSpeed >= 2)
        {
            PlaygroundController.Instance.gameSpeed--;
        }
    }

    public void RateButton()
    {
        Application.OpenURL("market://details?id=com.example.app");
    }

    public void SettingsButton()
    {

    }

    public void MenuButton()
    {
        GameManager.Instance.LayoutTransition(GameManager.Scenes.Menu);
    }
    public void ChooseLanguageButton()
    {
        // The language button shrinks away first. Only when that finishes does the flag panel grow
        // in, its own collider turn off and the flags' colliders turn on, so the two sets of
        // controls never take touches at the same time.
        transform.DOScale(new Vector3(0f, 0f, 0f), 0.1f).OnComplete(
            delegate {

                MenuController.Instance.flagPannel.transform.DOScale(new Vector3(0.5f, 0.5f, 0f), 0.1f).SetEase(Ease.OutBack);               
                GetComponent<Collider2D>().enabled = false;
                foreach (ButtonController flag in MenuController.Instance.flags){
                    flag.GetComponent<Collider2D>().enabled = true;
                }
            }
            );

    }
    public void FlagButton()
    {
        // All flags are reset to released and this one is then pressed, so the pressed sprite
        // marks the selected language. The GameObject's name serves as the language key.
        foreach (ButtonController flag in MenuController.Instance.flags)
        {
            flag.ButtonUp();
        }
        ButtonDown();
        // The saved name is what later runs read back from the Language key.
        PlayerPrefs.SetString("Language", gameObject.name);
        print(PlayerPrefs.GetString("Language"));
        Languages.Instance.SetLanguageByName(gameObject.name);
        // The flag panel shrinks first. After it closes, the language button is refreshed, made
        // touchable again and scaled back to full size.
        MenuController.Instance.flagPannel.transform.DOScale(new Vector3(0f, 0f, 0f), 0.1f).OnComplete(
            delegate {
                MenuController.Instance.initLanguageButton();
                MenuController.Instance.ChooseLanguageButton.GetComponent<Collider2D>().enabled = true;
                MenuController.Instance.ChooseLanguageButton.transform.DOScale(new Vector3(1f, 1f, 0f), 0.1f).SetEase(Ease.OutBack);               
            }

        );

    }

    public void PauseButton()
    {
        PlaygroundController.Instance.pause();
        // The pause button's width shrinks to zero before the resume button grows into the same
        // spot. The pause panel slides into view, and the trolley and speed controls stop taking
        // input.
        PlaygroundController.Instance.pausebutton.transform.DOScale(new Vector3(0f, 0.7f, 0f), 0.2f).OnComplete(
            delegate
            {
                PlaygroundController.Instance.resumeButton.transform.DOScale(new Vector3(0.7f, 0.7f, 0f), 0.2f);
            }
        );
         
        PlaygroundController.Instance.pauseGUI.transform.DOLocalMoveY(0.65f, 0.4f, false);
        TrolleyController.Instance.GetComponent<Collider2D>().enabled = false;
        PlaygroundController.Instance.speedUpButton.SetActive(false);
        PlaygroundController.Instance.speedDownButton.SetActive(false);
    }

    public void ResumeButton()
    {
        PlaygroundController.Instance.resume();

        PlaygroundController.Instance.resumeButton.transform.DOScale(new Vector3(0f, 0.7f, 0f), 0.1f).OnComplete(delegate
        {
            PlaygroundController.Instance.pausebutton.transform.DOScale(new Vector3(0.7f, 0.7f, 0f), 0.1f);
        }
         );
        // The panel slides back down off screen, and the controls disabled in PauseButton are
        // turned on again.
        PlaygroundController.Instance.pauseGUI.transform.DOLocalMoveY(-5.5f, 0.2f, false);
        TrolleyController.Instance.GetComponent<Collider2D>().enabled = true;
        PlaygroundController.Instance.speedUpButton.SetActive(true);
        PlaygroundController.Instance.speedDownButton.SetActive(true);
    }

    public void RestartButton()
    {

    }

    public void PurchaseButton()
    {
        BillingManager.Instance.Purchase("admob");
    }

    public void OnButtonPress()
    {
        if (click_sound != null)
        {
            AudioController.PlaySound(click_sound);
        }
        else
        {
            print("WARNING: Click sound is not attached to button '" + gameObject.name+"'");
        }
        // Types without a case here, and the empty Settings and Restart handlers, only play the
        // click sound.
        switch (type)
        {
            case ButtonController.Button.Sounds:
                SoundsButton();
                break;
            case ButtonController.Button.Music:
                MusicButton();
                break;
            case ButtonController.Button.Play:
                PlayButton();
                break;
            case ButtonController.Button.Settings:
                SettingsButton();
                break;
            case ButtonController.Button.Menu:
                MenuButton();
                break;
            case ButtonController.Button.Pause:
                PauseButton();
                break;
            case ButtonController.Button.Resume:
                ResumeButton();
                break;
            case ButtonController.Button.Restart:
                RestartButton();
                break;
            case ButtonController.Button.Purchase:
                PurchaseButton();
                break;
            case ButtonController.Button.CloseTrolleyUI:
                CloseTrolleyUIButton();
                break;
            case ButtonController.Button.Rate:
                RateButton();
                break;
            case ButtonController.Button.SpeedUp:
                SpeedUpButton();
                break;
            case ButtonController.Button.SpeedDown:
                SpeedDownButton();
                break;
            case ButtonController.Button.GoToCheckOut:
                GoToCheckOutButton();
                break;
            case ButtonController.Button.MoreGames:
                MoreGamesButton();
                break;
            case ButtonController.Button.ChooseLanguage:
                ChooseLanguageButton();
                break;
            case ButtonController.Button.Flag:
                FlagButton();
                break;
        }
    }

    public void ButtonDown()
    {

        if (radio)
        {
            button_renderer.sprite = (is_enabled)?sprites[1]:sprites[3];
        }
        else
        {
            button_renderer.sprite = sprites[1];
        }
        
    }

    public void CloseTrolleyUIButton()
    {
        TrolleyController.Instance.toggleUI();
    }
    public void ButtonUp()
    {

        if (radio)
        {
            button_renderer.sprite = (is_enabled) ? sprites[0] : sprites[2];
        }
        else
        {
            button_renderer.sprite = sprites[0];
        }

    }

    /// <summary>
    /// Always returns true, so the touch is reported as handled. The button keeps focus until touch
    /// up or exit, so later moves and the release come back to it.
    /// </summary>
    public override bool OnTouchDown(Vector2 point)
    {
        focus = true;
        InputManager.Instance.SetFocus(GetComponent<InputBase>());
        ButtonDown();

        return true;
    }

    public override bool OnTouchUp(Vector2 point)
    {
        // A release counts only if this button got the touch down. The action fires only when the
        // finger lifts inside the collider, so dragging off cancels the press.
        if (focus)
        {
            focus = false;
            InputManager.Instance.RemoveFocus(GetComponent<InputBase>());

            ButtonUp();

            if (gameObject.GetComponent<Collider2D>().OverlapPoint(point))
            {
                OnButtonPress();
            }
        }
        return true;
    }

    public override bool OnTouchMove(Vector2 point)
    {
        if (focus)
        {
            // This redraws the pressed or released look as the finger crosses the collider edge
            // while the touch is held.
            if (gameObject.GetComponent<Collider2D>().OverlapPoint(point))
            {
                ButtonDown();
            }
            else
            {
                ButtonUp();
            }
        }
        return true;
    }

    public override bool OnTouchExit(Vector2 point)
    {

       
        // Losing the touch drops focus, so a later OnTouchUp does not fire the action, and the
        // sprite returns to its released look.
        focus = false;
        ButtonUp();
        return true;
    }
}
