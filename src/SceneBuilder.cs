/*
 * The start: creates in code every object, component and reference that the game's scene holds,
 * with blank placeholder sprites (a name and a size) and named placeholder sounds, then leaves
 * GameManager to set the game going on its first frame (the ads, then the splash). Prefabs sit
 * under an inactive holder, so they never wake; the three layouts start hidden.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class SceneBuilder
{
    /// <summary>
    /// These names serve both as the flag buttons' object names and inside their sprite names, such
    /// as flag_English. Their order sets the flags' x positions at -3, 0 and 3.
    /// </summary>
    public static readonly string[] languages = { "English", "Spanish", "French" };

    // The goods of each shelf kind, in the order of PlaygroundController.ShelveTypes.
    public static readonly string[][] goods =
    {
        new[] { "Apple", "Banana", "Orange", "Pear" },
        new[] { "Carrot", "Tomato", "Potato", "Cabbage" },
        new[] { "Spade", "Rake", "Flowerpot", "Seeds" },
        new[] { "Milk", "Juice", "Water", "Lemonade" },
        new[] { "Ball", "Teddy", "Kite", "Robot" },
        new[] { "Boots", "Sandals", "Trainers", "Slippers" },
        new[] { "Bread", "Cheese", "Cake", "Cereal" },
    };

    /// <summary>
    /// The whole array is copied into the playground's speaches list. The first line names five
    /// things, which matches the five task slots built in BuildShop.
    /// </summary>
    public static readonly string[] speaches = { "We have 5 things on the list", "Well Done", "Please pay the money" };

    /// <summary>
    /// A new clip is created on each Build and given to every button as its click sound, so all
    /// buttons share one clip.
    /// </summary>
    static AudioClip click;

    public static void Build()
    {
        // This must be set before the first Button call below, because every button copies it.
        click = Clip("click");

        GameObject camera = new GameObject("Main Camera");
        // The MainCamera tag is what lets Camera.main find this camera, and Alignment, GetScreen
        // and InputManager all read Camera.main.
        camera.tag = "MainCamera";
        // The camera sits back from the z 0 plane on which every object here is placed.
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();

        GameObject manager = new GameObject("GameManager");
        // All the managers share one active object, so AddComponent runs each one's Awake straight
        // away and InputManager.Instance and GameManager.Instance are set during Build. Their
        // Start waits for the first frame, which is after layouts and the audio sources below have
        // been filled.
        manager.AddComponent<AdmobManager>();
        manager.AddComponent<GoogleAnalytics>();
        manager.AddComponent<InputManager>();
        GameManager game = manager.AddComponent<GameManager>();
        game.music = Source("music", manager);
        game.environmentAudioSource = Source("environmentAudioSource", manager);
        game.peppaAudioSource = Source("peppaAudioSource", manager);
        game.dadAudioSource = Source("dadAudioSource", manager);
        game.georgeAudioSource = Source("georgeAudioSource", manager);
        game.speach = Source("speach", manager);
        game.speachWellDone = Source("speachWellDone", manager);
        // The fade screen draws at order 100 on the interface layer, above every other sprite
        // built here. It is 18 by 10, wide enough to cover the 17.8 by 10 backgrounds, and it
        // starts hidden.
        game.fadeScreen = Make("fadeScreen", manager.transform, 0, 0, Blank("fade", 18, 10), "interface", 100);
        game.fadeScreen.GetComponent<SpriteRenderer>().color = Color.black;
        game.fadeScreen.SetActive(false);

        // The holder is created before the layouts so that BuildPlayground can put its prefabs
        // under it.
        GameObject prefabs = new GameObject("prefabs");
        prefabs.SetActive(false);

        // The list order must match Scenes (Splash, Menu, Playground), because GameManager indexes
        // it by the enum's value.
        game.layouts = new List<BaseController> { BuildSplash(), BuildMenu(), BuildPlayground(prefabs.transform) };
    }

    //******************************************************************************************
    // LAYOUTS
    //******************************************************************************************

    static BaseController BuildSplash()
    {
        GameObject root = Root("Splash");
        Make("splash", root.transform, 0, 0, Blank("splash", 17.8f, 10));
        return root.AddComponent<SplashController>();
    }

    static BaseController BuildMenu()
    {
        GameObject root = Root("Menu");
        Transform t = root.transform;
        // The controller is added first because the lines below fill its fields as each object is
        // built.
        MenuController menu = root.AddComponent<MenuController>();
        // At order -10 on Default, the background stays beneath every other sprite in the layout.
        Make("menuBackground", t, 0, 0, Blank("menuBackground", 17.8f, 10), "Default", -10);
        menu.peppaLogo = Make("peppaLogo", t, 0, 3, Blank("logo", 6, 3));
        menu.car = Make("car", t, 4, -3.2f, Blank("car", 4, 2));
        menu.bubblePop = Clip("bubblePop");
        menu.FamilyLaughingAudioclip = Clip("familyLaughing");
        menu.menuMusicAudioclip = Clip("menuMusic");

        // The panel has no sprite. It only groups the two switches so that one Alignment moves
        // both, 1.8 units past the left edge. soundsPannel holds the returned Alignment, not the
        // panel object.
        GameObject pannel = Make("soundsPannel", t, 0, -3.8f);
        menu.soundsPannel = Align(pannel, Alignment.Edge.Left, -1.8f);
        // Four sprites (on, on pressed, off, off pressed) make this a radio button, because Button
        // sets radio from the sprite count.
        menu.sounds_btn = Button("soundButton", pannel.transform, -0.7f, 0, ButtonController.Button.Sounds, "sounds_on", "sounds_on_pressed", "sounds_off", "sounds_off_pressed");
        menu.music_btn = Button("musicButton", pannel.transform, 0.7f, 0, ButtonController.Button.Music, "music_on", "music_on_pressed", "music_off", "music_off_pressed");
        // The same two buttons are kept twice: as controllers in sounds_btn and music_btn, and as
        // objects in soundButton and musicButton.
        menu.soundButton = menu.sounds_btn.gameObject;
        menu.musicButton = menu.music_btn.gameObject;

        menu.playButton = Button("playButton", t, 0, -1.5f, ButtonController.Button.Play, "play", "play_pressed").gameObject;
        menu.purchaseButton = Button("purchaseButton", t, -5, 2, ButtonController.Button.Purchase, "purchase", "purchase_pressed").gameObject;
        menu.rateButton = Button("rateButton", t, 3.5f, -1.5f, ButtonController.Button.Rate, "rate", "rate_pressed").gameObject;
        menu.moreGamesButton = Button("moreGamesButton", t, 6.5f, -3.8f, ButtonController.Button.MoreGames, "moreGames", "moreGames_pressed").gameObject;
        menu.ChooseLanguageButton = Button("ChooseLanguageButton", t, 7.5f, 4, ButtonController.Button.ChooseLanguage, "language", "language_pressed");

        // The flag panel is drawn over the menu at order 4 on the interface layer, and it and its
        // flags stay visible along with the menu.
        menu.flagPannel = Make("flagPannel", t, 0, 0, Blank("flagPannel", 10, 4), "interface", 4);
        for (int i = 0; i < languages.Length; i++)
        {
            // x is (i - 1) * 3, so the three flags sit at -3, 0 and 3 on the panel.
            ButtonController flag = Button(languages[i], menu.flagPannel.transform, (i - 1) * 3, 0, ButtonController.Button.Flag, "flag_" + languages[i], "flag_" + languages[i] + "_pressed");
            // Each flag starts with its collider switched off.
            flag.GetComponent<Collider2D>().enabled = false;
            menu.flags.Add(flag);
        }
        return menu;
    }

    static BaseController BuildPlayground(Transform prefabs)
    {
        GameObject root = Root("Playground");
        PlaygroundController play = root.AddComponent<PlaygroundController>();
        play.trolleeyHitAudioClip = Clip("trolleyHit");
        play.throwAwayAudioClip = Clip("throwAway");
        play.bubblePopAudioClip = Clip("bubblePop");
        play.checkOutBeepSound = Clip("scaleBeep");
        play.applauseAudioClip = Clip("applause");
        play.coinDropsAudioClips.Add(Clip("coinDrop"));
        play.billCountAudioClips.Add(Clip("billCount"));
        play.music.Add(Clip("shopMusic1"));
        play.music.Add(Clip("shopMusic2"));
        play.speaches.AddRange(speaches);
        // This picks the full-trolley behaviour for the playground.
        play.TrolleyControl = PlaygroundController.fullTrolleyAction.PopOutFirst;

        // BuildShop must run before BuildPaying, because BuildPaying takes the PayingController
        // from checkoutTranasform, which BuildShop sets.
        BuildPrefabs(play, prefabs);
        BuildShop(play, root.transform);
        BuildPaying(play, root.transform);

        // finalGui is built at y 11. Its Alignment puts it 6 units above the top edge once
        // SetAlignment runs, and x keeps its built value because a Top alignment changes only y.
        play.finalGui = Make("finalGui", root.transform, 0, 11, Blank("finalPanel", 6, 3), "interface", 30);
        Align(play.finalGui, Alignment.Edge.Top, -6);
        // This Menu button and the one in pauseGUI share the name MenuButton, so a lookup by name
        // returns whichever one it meets first.
        Button("MenuButton", play.finalGui.transform, 0, -0.5f, ButtonController.Button.Menu, "menu", "menu_pressed");
        return play;
    }

    static void BuildPrefabs(PlaygroundController play, Transform prefabs)
    {
        // The good prefab has a renderer at order 2 but no sprite yet, a box collider and a
        // GoodController. It sits under the inactive holder, so none of its components wake.
        GameObject good = Make("good", prefabs, 0, 0);
        good.AddComponent<SpriteRenderer>().sortingOrder = 2;
        good.AddComponent<BoxCollider2D>();
        good.AddComponent<GoodController>();
        play.goodPrefab = good;

        // The cast relies on ShelveTypes listing the kinds in the same order as goods, with one
        // value per row.
        for (int kind = 0; kind < goods.Length; kind++)
        {
            PlaygroundController.ShelveTypes type = (PlaygroundController.ShelveTypes)kind;
            // Each shelf object takes its enum value's name, for example Fruits, and its sprite is
            // named shelf_ followed by that name.
            GameObject shelf = Make(type.ToString(), prefabs, 0, 0, Blank("shelf_" + type, 6, 4.5f));
            ShelveController shelve = shelf.AddComponent<ShelveController>();
            shelve.type = type;
            shelve.placeholderGroup = Make("placeholders", shelf.transform, 0, 0);
            // The six shelf slots form two rows of three. x = (i % 3 - 1) * 1.2 gives -1.2, 0 and
            // 1.2, and y is 1 for i < 3 and -0.6 after, so i = 4 lands at (0, -0.6).
            for (int i = 0; i < 6; i++)
                Make("placeholder", shelve.placeholderGroup.transform, (i % 3 - 1) * 1.2f, i < 3 ? 1 : -0.6f);

            // Only Fruits, Vegetables and Bottles get heap sprites, which are larger 1.1 by 0.8
            // versions carrying the same names as the single goods. The other shelves leave
            // goodsHeapsSpritesList empty.
            bool heap = type == PlaygroundController.ShelveTypes.Fruits || type == PlaygroundController.ShelveTypes.Vegetables || type == PlaygroundController.ShelveTypes.Bottles;
            foreach (string name in goods[kind])
            {
                Sprite single = Blank(name, 0.7f, 0.7f);
                shelve.goodsSpritesList.Add(single);
                // allGoodsSpriteNames collects the single sprites of every shelf: 7 kinds of 4
                // goods, 28 in all.
                play.allGoodsSpriteNames.Add(single);
                if (heap)
                    shelve.goodsHeapsSpritesList.Add(Blank(name, 1.1f, 0.8f));
            }
            play.shelvesPrefabs.Add(shelf);
        }
    }

    static void BuildShop(PlaygroundController play, Transform root)
    {
        play.ShoppingGame = Make("ShoppingGame", root, 0, 0);
        Transform t = play.ShoppingGame.transform;
        Make("shopBackground", t, 0, 0, Blank("shopBackground", 17.8f, 10), "Default", -10);

        play.shop = Make("shop", t, 0, 0);
        play.shelvesGroup = Make("shelvesGroup", play.shop.transform, 0, 0);
        play.gameBounds = Make("gameBounds", play.shop.transform, 0, 0).transform;

        GameObject checkout = Make("checkout", play.shop.transform, 0, -1, Blank("checkoutDesk", 4, 2));
        play.checkoutTranasform = checkout.transform;
        // The PayingController lives on the checkout desk inside the shop, not under PayingGame.
        PayingController paying = checkout.AddComponent<PayingController>();
        paying.ConvayerLane = Make("ConvayerLane", checkout.transform, -5, -1, Blank("conveyor", 5, 0.5f)).AddComponent<Animator>();
        paying.bagsTransform = Make("bags", checkout.transform, -0.5f, -1.5f, Blank("bags", 1.5f, 1.5f)).transform;
        // The cashier stands 2.5 units left of the desk centre and 1.2 above it. The price screen
        // is built above the cashier at the same x.
        play.cashierController = Character("cashier", checkout.transform, -2.5f, 1.2f, CharactersAnimatorController.Character.Cashier);
        play.cashierController.CheckOutAudioclip = Clip("checkoutBeep");
        play.cashierController.GetComponent<Animator>().AddEvent("ButtonPress", 0.3f, "beep", "backToIdle");
        play.cashierController.GetComponent<Animator>().AddEvent("GetReady", 1, "plateOut");
        GameObject screen = Make("ScreenPriceMesh", checkout.transform, -2.5f, 3);
        play.ScreenPriceMesh = screen.AddComponent<TextMesh>();
        play.ScreenPriceRenderer = screen.AddComponent<MeshRenderer>();

        // The family stands in a row under players at y -3: mom at x -8.2, then dad, george and
        // peppa at -5.2. The trolley is built ahead of them at -3.
        GameObject players = Make("players", t, 0, -3);
        CharactersAnimatorController mom = Character("mom", players.transform, -8.2f, 0, CharactersAnimatorController.Character.Mom);
        play.dadController = Character("dad", players.transform, -7.3f, 0, CharactersAnimatorController.Character.Dad);
        play.georgeController = Character("george", players.transform, -6.3f, 0, CharactersAnimatorController.Character.George);
        play.peppaController = Character("peppa", players.transform, -5.2f, 0, CharactersAnimatorController.Character.Peppa);
        play.peppaController.thisWayAudioclip = Clip("thisWay");
        play.peppaController.GetComponent<Animator>().AddEvent("thisWay", 0.8f, "peppaThisWay");
        play.dadController.GetComponent<Animator>().AddEvent("isJumping", 0.8f, "randomObligatoryAction");
        play.georgeController.GetComponent<Animator>().AddEvent("isJumping", 0.8f, "randomObligatoryAction");
        // Only peppa, dad and george get the random-action and laughter hooks.
        foreach (CharactersAnimatorController c in new[] { play.peppaController, play.dadController, play.georgeController })
        {
            Animator animator = c.GetComponent<Animator>();
            animator.AddEvent(null, 4, "randomAction");
            animator.AddEvent("isLaughing", 0.3f, "laughter");
            play.playersAnimators.Add(animator);
        }
        // mom's animator is added last, so playersAnimators holds four animators with mom at index
        // 3.
        play.playersAnimators.Add(mom.GetComponent<Animator>());
        play.MomTransform = mom.transform;
        play.dadTranasform = play.dadController.transform;
        play.georgeTranasform = play.georgeController.transform;
        play.peppaTranasform = play.peppaController.transform;

        // At order 3 on Default, the trolley draws above goods (2) and below the characters (5).
        GameObject trolley = Make("trolley", players.transform, -3, 0, Blank("trolley", 2, 1.6f), "Default", 3);
        trolley.AddComponent<BoxCollider2D>();
        TrolleyController trolleyController = trolley.AddComponent<TrolleyController>();
        trolleyController.placeholdersGroup = Make("trolleyPlaceholders", trolley.transform, 0, 0.3f);
        // The trolley slots form two rows of three, with x at -0.6, 0 and 0.6 and rows at y 0 and
        // 0.35. These are the only slots tagged "placeholder"; the shelf, UI, task and paper slots
        // are not tagged.
        for (int i = 0; i < 6; i++)
            Make("placeholder", trolleyController.placeholdersGroup.transform, (i % 3 - 1) * 0.6f, i < 3 ? 0 : 0.35f).tag = "placeholder";
        // EXTRA is a spot 2 units above the trolley, outside the six slots.
        trolleyController.extraPlaceholder = Make("EXTRA", trolley.transform, 0, 2).transform;

        play.trolleyUIBackground = Make("trolleyUIBackground", t, 0, 0.5f, Blank("trolleyPanel", 14, 9), "interface", 1);
        play.CloseTrolleyButton = Button("CloseTrolleyButton", play.trolleyUIBackground.transform, 6, 3.8f, ButtonController.Button.CloseTrolleyUI, "close", "close_pressed").gameObject;
        // The UI slot group is a sibling of the trolley panel, not its child, so hiding the panel
        // leaves the slots active.
        trolleyController.trolleyUIPlaceholdersGroup = Make("trolleyUIPlaceholders", t, 0, 0.5f);
        // x = i * 2 - 5 places the six UI slots at -5, -3, -1, 1, 3 and 5.
        for (int i = 0; i < 6; i++)
            Make("placeholder", trolleyController.trolleyUIPlaceholdersGroup.transform, i * 2 - 5, 0);

        play.taskGUI = Make("taskGUI", t, 0, 4.2f);
        // taskGUI is built at y 4.2, but its Alignment puts it 0.8 below the top edge once
        // SetAlignment runs.
        Align(play.taskGUI, Alignment.Edge.Top, 0.8f);
        play.taskPlaceholderGroup = Make("taskPlaceholders", play.taskGUI.transform, 0, 0);
        // There are five task slots, each with a dash 0.6 below it, at x = i * 2 - 4 from -4 to 4.
        for (int i = 0; i < 5; i++)
        {
            Make("placeholder", play.taskPlaceholderGroup.transform, i * 2 - 4, 0);
            play.taskDashesList.Add(Make("dash", play.taskGUI.transform, i * 2 - 4, -0.6f, Blank("dash", 0.8f, 0.15f), "interface", 6));
        }

        play.scaleUIGameObject = Make("scaleUI", t, -6.25f, 3.2f, Blank("scale", 13, 0.3f), "interface", 2);
        play.GameScaleAnimator = play.scaleUIGameObject.AddComponent<Animator>();
        // The Peppa marker sits at the scale bar's local origin and draws one order above the bar.
        play.scalePeppa = Make("scalePeppa", play.scaleUIGameObject.transform, 0, 0, Blank("scalePeppa", 0.6f, 0.6f), "interface", 3);

        play.pauseGUI = Make("pauseGUI", t, 0, -5.5f);
        // The pause group is aligned 0.5 past the bottom edge, and its children are placed
        // relative to it.
        Align(play.pauseGUI, Alignment.Edge.Bottom, -0.5f);
        Transform pause = play.pauseGUI.transform;
        Make("pausePanel", pause, 0, -1.2f, Blank("pausePanel", 8, 3.6f), "interface", 10);
        // pausebutton and resumeButton share the same spot, (-8, 1.5), and the same order.
        play.pausebutton = Button("pausebutton", pause, -8, 1.5f, ButtonController.Button.Pause, "pause", "pause_pressed").gameObject;
        play.resumeButton = Button("resumeButton", pause, -8, 1.5f, ButtonController.Button.Resume, "resume", "resume_pressed").gameObject;
        Button("MenuButton", pause, 0, -0.5f, ButtonController.Button.Menu, "menu", "menu_pressed");
        // The pause menu's sound and music switches are radio buttons like the menu's. Here they
        // are stored as controllers.
        play.soundButton = Button("soundButton", pause, -1.5f, -1.8f, ButtonController.Button.Sounds, "sounds_on", "sounds_on_pressed", "sounds_off", "sounds_off_pressed");
        play.musicButton = Button("musicButton", pause, 1.5f, -1.8f, ButtonController.Button.Music, "music_on", "music_on_pressed", "music_off", "music_off_pressed");

        // The speed buttons use the same top alignment as taskGUI, 0.8 below the edge, which keeps
        // them level with the task list.
        play.speedUpButton = Button("speedUpButton", t, 7.9f, 4.2f, ButtonController.Button.SpeedUp, "speedUp", "speedUp_pressed").gameObject;
        Align(play.speedUpButton, Alignment.Edge.Top, 0.8f);
        play.speedDownButton = Button("speedDownButton", t, 6.6f, 4.2f, ButtonController.Button.SpeedDown, "speedDown", "speedDown_pressed").gameObject;
        Align(play.speedDownButton, Alignment.Edge.Top, 0.8f);
        // The checkout button is aligned 2 units past the right edge and gets its own Animator.
        play.GoToCheckOutbutton = Button("GoToCheckOutbutton", t, 10.9f, -1, ButtonController.Button.GoToCheckOut, "goToCheckOut", "goToCheckOut_pressed").gameObject;
        play.GoToCheckOutbutton.AddComponent<Animator>();
        Align(play.GoToCheckOutbutton, Alignment.Edge.Right, -2);

        play.fullGui = Make("fullGui", t, 0, 1, Blank("full", 4, 2), "interface", 20);

        // taskMom is an empty holder for the mom figure. The paper list is a separate sibling at
        // order 8, which draws it above the figure's 7.
        play.taskMomGameobject = Make("taskMom", t, 0, 0);
        Make("taskMomFigure", play.taskMomGameobject.transform, -5, -1, Blank("taskMom", 3, 6), "interface", 7);
        play.taskPaperListGameobject = Make("taskPaperList", t, 0, 0, Blank("paper", 6, 9.5f), "interface", 8);
        Transform paper = play.taskPaperListGameobject.transform;
        play.taskPapreListPlaceholderGroup = Make("paperListPlaceholders", paper, 0, 0);
        play.taskPapreListDashesGroup = Make("paperListDashes", paper, 0, 0);
        play.taskPapreListQuestionMarkGroup = Make("paperListQuestionMarks", paper, 0, 0);
        play.taskPapreListCrossesGroup = Make("paperListCrosses", paper, 0, 0);
        play.resultPapreListPlaceholderGroup = Make("resultPlaceholders", paper, 0, 0);
        // The rows sit at y = 3.4 - i * 1.5, from 3.4 down to -4.1; for example, i = 2 lands at
        // 0.4. Result slots and crosses get all six rows. The break at i == 5 stops before the
        // task slots, ticks, question marks and writings, so those get only five.
        for (int i = 0; i < 6; i++)
        {
            float y = 3.4f - i * 1.5f;
            Make("placeholder", play.resultPapreListPlaceholderGroup.transform, -1, y);
            Make("cross", play.taskPapreListCrossesGroup.transform, -1, y, Blank("cross", 1, 1), "interface", 10);
            if (i == 5)
                break;
            Make("placeholder", play.taskPapreListPlaceholderGroup.transform, -1, y);
            // The ticks go into the group stored as taskPapreListDashesGroup.
            Make("tick", play.taskPapreListDashesGroup.transform, -1, y, Blank("tick", 1, 1), "interface", 10);
            Make("questionMark", play.taskPapreListQuestionMarkGroup.transform, 1.8f, y, Blank("questionMark", 0.5f, 0.8f), "interface", 10);
            play.taskPapreListWritings.Add(Make("writing", paper, 1, y, Blank("writing", 1.5f, 0.4f), "interface", 9));
        }
    }

    static void BuildPaying(PlaygroundController play, Transform root)
    {
        play.PayingGame = Make("PayingGame", root, 0, 0);
        Transform t = play.PayingGame.transform;
        // This is the PayingController that BuildShop put on the checkout desk.
        PayingController paying = play.checkoutTranasform.GetComponent<PayingController>();
        Make("payingBackground", t, 0, 0, Blank("payingBackground", 17.8f, 10), "Default", -10);

        // The same background renderer is kept by both the playground and the PayingController.
        // The price, sign and paid texts sit in a row over it at y 3.3, at x -2, 0 and 2.
        play.payingPayedAndPriceBG = Make("payingPayedAndPriceBG", t, 0, 3.3f, Blank("payedAndPrice", 6, 1.5f), "interface", 1).GetComponent<SpriteRenderer>();
        paying.payingPayedAndPriceBG = play.payingPayedAndPriceBG;
        paying.payingGUIPriceMesh = Make("payingGUIPriceMesh", t, -2, 3.3f).AddComponent<TextMesh>();
        paying.payingSignMesh = Make("payingSignMesh", t, 0, 3.3f).AddComponent<TextMesh>();
        paying.payingGUIPayedMesh = Make("payingGUIPayedMesh", t, 2, 3.3f).AddComponent<TextMesh>();

        // The plate gets a box collider but no input component.
        play.payingPlate = Make("payingPlate", t, 0, 0.5f, Blank("plate", 5, 2.5f));
        play.payingPlate.AddComponent<BoxCollider2D>();

        // The money tray is built at y -6.5 and is aligned 1.5 past the bottom edge.
        paying.MoneyGUI = Make("MoneyGUI", t, 0, -6.5f, Blank("moneyTray", 16, 2.5f), "interface", 2);
        Align(paying.MoneyGUI, Alignment.Edge.Bottom, -1.5f);
        // There are ten pieces: two each of 1, 2 and 5, and four of 10.
        int[] values = { 1, 1, 2, 2, 5, 5, 10, 10, 10, 10 };
        for (int i = 0; i < values.Length; i++)
        {
            int value = values[i];
            // Values under 5 become coins and the rest bills. The suffix counts earlier pieces of
            // the same value, plus one. So the second 1 becomes Coin1_2, and the 10s at i = 6 to 9
            // become Bill10_1 to Bill10_4.
            string name = (value < 5 ? "Coin" : "Bill") + value + "_" + (values.Take(i).Count(v => v == value) + 1);
            // x = i * 1.4 - 6.3 spreads the ten pieces from -6.3 to 6.3, 1.4 apart.
            float x = i * 1.4f - 6.3f;
            GameObject money = Make(name, paying.MoneyGUI.transform, x, 0, value < 5 ? Blank("coin" + value, 0.8f, 0.8f) : Blank("bill" + value, 1.3f, 0.7f), "interface", 5);
            money.AddComponent<BoxCollider2D>();
            MoneyController controller = money.AddComponent<MoneyController>();
            controller.value = value;
            // Each piece gets an "origin" marker at its starting spot, made as a sibling under the
            // tray, so it stays put when the piece moves.
            controller.origin = Make("origin", paying.MoneyGUI.transform, x, 0).transform;
            paying.allMoney.Add(controller);
        }
    }

    //******************************************************************************************
    // HELPERS
    //******************************************************************************************

    static GameObject Root(string name)
    {
        // Roots start inactive, so components on them and their children don't run Awake until
        // GameManager shows the layout.
        GameObject root = new GameObject(name);
        root.SetActive(false);
        return root;
    }

    /// <summary>
    /// Objects without a sprite get only a transform and no SpriteRenderer. With a sprite, the
    /// layer defaults to Default and the order to 0.
    /// </summary>
    static GameObject Make(string name, Transform parent, float x, float y, Sprite sprite = null, string layer = "Default", int order = 0)
    {
        GameObject obj = new GameObject(name);
        // The parent is set before localPosition so that x and y are taken relative to the parent,
        // at z 0.
        obj.transform.parent = parent;
        obj.transform.localPosition = new Vector3(x, y, 0);
        if (sprite != null)
        {
            SpriteRenderer renderer = obj.AddComponent<SpriteRenderer>();
            renderer.sprite = sprite;
            renderer.sortingLayerName = layer;
            renderer.sortingOrder = order;
        }
        return obj;
    }

    static Alignment Align(GameObject obj, Alignment.Edge edge, float distance)
    {
        // This only stores the edge and distance. The object keeps its built position until
        // SetAlignment is called on it.
        Alignment alignment = obj.AddComponent<Alignment>();
        alignment.edge = edge;
        alignment.distance = distance;
        return alignment;
    }

    static ButtonController Button(string name, Transform parent, float x, float y, ButtonController.Button type, params string[] sprites)
    {
        // Every button sprite is 1.2 by 1.2. The first one is shown at the start, at order 5 on
        // the interface layer.
        Sprite[] images = sprites.Select(s => Blank(s, 1.2f, 1.2f)).ToArray();
        ButtonController button = Make(name, parent, x, y, images[0], "interface", 5).AddComponent<ButtonController>();
        button.gameObject.AddComponent<BoxCollider2D>();
        button.type = type;
        // Exactly four sprites make a radio button. Any other count, such as the usual two, makes
        // a plain one.
        button.radio = sprites.Length == 4;
        button.sprites = images;
        button.click_sound = click;
        return button;
    }

    static CharactersAnimatorController Character(string name, Transform parent, float x, float y, CharactersAnimatorController.Character type)
    {
        // Characters are 1.2 by 2.4 and draw at order 5 on Default. Each gets an Animator and a
        // laughter clip named after it, such as peppaLaughter.
        GameObject obj = Make(name, parent, x, y, Blank(name, 1.2f, 2.4f), "Default", 5);
        obj.AddComponent<Animator>();
        CharactersAnimatorController character = obj.AddComponent<CharactersAnimatorController>();
        character.characterType = type;
        character.laughterAudioclip = Clip(name + "Laughter");
        return character;
    }

    static AudioSource Source(string name, GameObject parent)
    {
        // Each audio source lives on its own child of GameManager, named after the field it fills.
        return Make(name, parent.transform, 0, 0).AddComponent<AudioSource>();
    }

    static Sprite Blank(string name, float width, float height)
    {
        // The texture is width and height times 100 pixels, shown at 100 pixels per unit with a
        // centre pivot, so the sprite spans width by height world units. For example, 6 by 4.5
        // gives a 600 by 450 texture.
        Sprite sprite = Sprite.Create(new Texture2D((int)(width * 100), (int)(height * 100)), new Rect(0, 0, width * 100, height * 100), new Vector2(0.5f, 0.5f), 100);
        sprite.name = name;
        return sprite;
    }

    static AudioClip Clip(string name)
    {
        // The clip holds one sample on one channel at 44100 Hz and is not streamed. Only its name
        // tells it apart from the others.
        return AudioClip.Create(name, 1, 1, 44100, false);
    }
}
