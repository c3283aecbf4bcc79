/*
 * Drives the menu scene: the splash timing, the intro animations, the sound, music and language
 * buttons with their saved prefs, the store links, the ad-removal purchase and the cancelling of a
 * press by a drag. Sprite reads the current sprite name of an active object, which is how the
 * toggle images are checked. PaidStore replaces the billing store so that a purchase is answered
 * as paid at once. Tests run one at a time, and the store sits on a shared singleton, so the paid
 * store is put back to the default before the test ends.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    class PaidStore : Billing.BillingStore
    {
        /// <summary>
        /// Answers synchronously, so the purchase outcome is settled before the tap returns.
        /// </summary>
        public override void Purchase(string sku, System.Action<string, bool> onAnswer) { onAnswer(sku, true); }
    }

    static string Sprite(string name)
    {
        // Only active objects are searched, so inactive copies with the same name are skipped.
        // First throws if no active object has that name.
        return Host.Objects.First(o => o.name == name && o.activeInHierarchy).GetComponent<SpriteRenderer>().sprite.name;
    }

    [Fact]
    public void TheSplashGoesToTheMenuAfterTwoSeconds()
    {
        Program.Start();
        // At 1.9 seconds the splash is still up.
        Host.Run(1.9f);
        Assert.Equal(GameManager.Scenes.Splash, GameManager.Instance.scene);
        // By 2.1 seconds the menu has taken over.
        Host.Run(0.2f);
        Assert.Equal(GameManager.Scenes.Menu, GameManager.Instance.scene);
    }

    [Fact]
    public void TheFirstMenuDropsTheLogoAndGrowsTheButtonsAndAReturnPopsThem()
    {
        Program.Start();
        Host.Run(2.1f);
        // At the moment the menu appears, the logo is still high above the screen and the play
        // button has zero scale.
        Assert.True(MenuController.Instance.peppaLogo.transform.position.y > 8);
        Assert.Equal(Vector3.zero, MenuController.Instance.playButton.transform.localScale);
        Host.Run(3);
        // Three seconds later the logo has landed at y 3 and the buttons have grown to full size.
        Assert.Equal(3, MenuController.Instance.peppaLogo.transform.position.y, 3);
        Assert.Equal(Vector3.one, MenuController.Instance.playButton.transform.localScale);
        Assert.True(Said("[sound] music: menuMusic (loop)") && Said("peppaAudioSource: bubblePop") && Said("[admob] ShowBannerAd"));
        Assert.True(AdmobManager.Instance.isBannerVisible);

        Do("tap playButton");
        // Going back from the round replays the menu's entrance.
        Do("back");
        // Only lines printed after this point are counted, so sounds from the first intro are left
        // out.
        int from = Host.lines.Count;
        Host.Run(2.5f);
        // The return plays the environment bubble pop exactly seven times within 2.5 seconds.
        Assert.Equal(7, Host.lines.Skip(from).Count(line => line == "[sound] environmentAudioSource: bubblePop"));
        Assert.Equal(Vector3.one, MenuController.Instance.playButton.transform.localScale);
    }

    [Fact]
    public void TheSoundsButtonIsSavedShownAndObeyed()
    {
        ToMenu();
        Assert.True(AudioController.IsSoundsEnabled());
        Do("tap soundButton");
        // The toggle is saved as 0 at once, and the button's sprite changes.
        Assert.Equal(0, PlayerPrefs.GetInt("Sounds"));
        Assert.Equal("sounds_off", Sprite("soundButton"));
        int clicks = Count("click");
        Do("tap rateButton");
        // With sounds off, tapping another button adds no click line.
        Assert.Equal(clicks, Count("click"));

        ToMenu();
        // After a restart, the saved setting brings the off sprite back.
        Assert.Equal("sounds_off", Sprite("soundButton"));
        Do("tap soundButton");
        Assert.Equal("sounds_on", Sprite("soundButton"));
    }

    [Fact]
    public void TheMusicButtonStopsAndStartsTheMusicAndIsSaved()
    {
        ToMenu();
        Do("tap musicButton");
        // Turning music off stops the playing music right away.
        Assert.True(Said("[sound] music stops"));
        Assert.Equal("music_off", Sprite("musicButton"));

        ToMenu();
        // After a restart with music saved off, the menu music does not start.
        Assert.False(Said("[sound] music: menuMusic"));
        Do("tap musicButton");
        Assert.True(Said("[sound] music: menuMusic (loop)"));
        // Turning music back on plays the loop and saves 1.
        Assert.Equal(1, PlayerPrefs.GetInt("Music"));
    }

    [Fact]
    public void AFlagSetsTheLanguageOfTheButtonAndTheVoices()
    {
        ToMenu();
        Do("tap ChooseLanguageButton");
        // The half-second waits let the flag panel open and close.
        Host.Run(0.5f);
        Do("tap Spanish");
        Host.Run(0.5f);
        Assert.Equal("Spanish", PlayerPrefs.GetString("Language"));
        Assert.Equal("flag_Spanish", Sprite("ChooseLanguageButton"));
        // Choosing a flag saves the language, shows its flag on the button and shrinks the panel
        // to zero scale.
        Assert.Equal(Vector3.zero, MenuController.Instance.flagPannel.transform.localScale);

        Do("tap playButton");
        Host.Run(3);
        // The language saved in the menu is carried into the round.
        Assert.Equal("Spanish", Languages.Instance.language);
        // The task clip is logged for Spanish.
        Assert.True(Said("speachWellDone: We have 5 things on the list"));
    }

    [Fact]
    public void TheLanguageIsEnglishUntilChosenAndVoicesComeFromItsFolder()
    {
        ToMenu();
        // On a first start, English is saved and its flag is shown.
        Assert.Equal("English", PlayerPrefs.GetString("Language"));
        Assert.Equal("flag_English", Sprite("ChooseLanguageButton"));

        // German is written straight into the prefs, bypassing the flag panel.
        PlayerPrefs.SetString("Language", "German");
        ToMenu();
        Do("tap playButton");
        Host.Run(3);
        // With German saved, the task clip is not logged, so the voice lookup follows the saved
        // language.
        Assert.False(Said("We have 5 things on the list"));
    }

    [Fact]
    public void RateAndMoreGamesOpenTheirMarketAddresses()
    {
        ToMenu();
        Do("tap rateButton");
        Do("tap moreGamesButton");
        // Each button opens a store address, which is printed as a "[url]" line.
        Assert.True(Said("[url] market://details?id=com.example.app"));
        Assert.True(Said("[url] market://search?q=pub:Example+Publisher"));
    }

    [Fact]
    public void AnUnpaidPurchaseLeavesTheAds()
    {
        ToMenu();
        // The default store answers that the purchase was not paid.
        Do("tap purchaseButton");
        Assert.True(Said("[billing] purchase admob: not paid"));
        Assert.False(AdmobManager.Instance.isAdvertsDisabled);
        // An unpaid purchase leaves both the manager flag and the saved key untouched.
        Assert.Equal(0, PlayerPrefs.GetInt("AdmobDisabled"));
    }

    [Fact]
    public void APaidRemovalOfAdsDisablesThemForGood()
    {
        ToMenu();
        // The paid store is swapped in on the shared billing singleton.
        BillingManager.Instance.store = new PaidStore();
        try
        {
            Do("tap purchaseButton");
        }
        finally
        {
            // The default store is restored even if the tap throws, so no later test is left with
            // a store that always pays.
            BillingManager.Instance.store = new Billing.BillingStore();
        }
        Assert.True(AdmobManager.Instance.isAdvertsDisabled);
        Assert.True(Said("[admob] DisableAd"));
        // A paid removal disables ads, logs DisableAd and saves the opt-out.
        Assert.Equal(1, PlayerPrefs.GetInt("AdmobDisabled"));
    }

    [Fact]
    public void ADragOffAButtonCancelsItsPress()
    {
        ToMenu();
        // The press starts on the play button and is released over the background.
        Do("drag playButton menuBackground");
        Assert.Equal(GameManager.Scenes.Menu, GameManager.Instance.scene);
        Assert.Equal("play", Sprite("playButton"));
        // The scene stays on the menu, the button goes back to its normal sprite, and its focus is
        // cleared.
        Assert.False(MenuController.Instance.playButton.GetComponent<ButtonController>().focus);
    }
}
