/*
 * Plays shopping rounds from the menu to the end panel: the shop layout, tapping goods into the
 * trolley, heaps versus single goods, the two full-trolley modes, the trolley panel, speed and
 * pause, the checkout, paying with money drags, and the ticks and crosses at the end. Listed reads
 * the task list's names; OnShelf finds an on-screen good that is not in the trolley; Pay drags
 * money toward an amount, largest first; UntilFull waits for six goods. Frame loops are capped at
 * 900, 1800 or 3000 frames, so a game that gets stuck fails an assertion instead of hanging the
 * run.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RoundTests : GameTest
{
    static string[] Listed() { return Play.taskGoodsList.Select(good => good.name).ToArray(); }

    // The first good on screen that a tap reaches, of those that are not in the trolley.
    static GoodController OnShelf(bool heap)
    {
        // A good counts as on screen when Program.Find finds its name. Goods that are null, or
        // whose name is already in the trolley, are skipped. First throws if no such good is
        // found.
        return Play.allGoodsList.Where(good => good != null && good.isHeap == heap && !InTrolley().Contains(good.name))
            .Select(good => Program.Find(good.name)).First(obj => obj != null).GetComponent<GoodController>();
    }

    static void Pay(int amount)
    {
        // The money is ordered by value before any drag, and each piece that still fits is
        // dragged. For example, with pieces worth 5, 2, 1 and 1 and an amount of 8: 5 leaves 3, 2
        // leaves 1, the first 1 leaves 0, and the last 1 is skipped. The sum is exact only if the
        // available pieces allow it.
        foreach (MoneyController money in PayingController.Instance.allMoney.OrderByDescending(m => m.value).ToList())
            if (money.value <= amount)
            {
                Do("drag " + money.name + " payingPlate");
                amount -= money.value;
            }
    }

    static void UntilFull()
    {
        // With no taps the trolley still fills, because the characters add goods as they pass. The
        // extra 1.5 seconds lets the last good land.
        for (int i = 0; i < 900 && InTrolley().Length < 6; i++)
            Host.Frame();
        Host.Run(1.5f);
    }

    [Fact]
    public void PlayLaysOutTheShopAndShowsAListOfFiveUntilATap()
    {
        ToMenu();
        Do("tap playButton");
        // Playing builds 20 shelves at once. The first 14 hold each shelf type exactly twice.
        Assert.Equal(20, Play.shelves.Count);
        foreach (PlaygroundController.ShelveTypes type in System.Enum.GetValues(typeof(PlaygroundController.ShelveTypes)))
            Assert.Equal(2, Play.shelves.Take(14).Count(shelf => shelf.type == type));
        Assert.All(Play.shelves, shelf => Assert.Equal(6, shelf.goodsOnShelve.Count));
        // The list holds five different names.
        Assert.Equal(5, Listed().Distinct().Count());
        Host.Run(3);
        Assert.True(Said("speachWellDone: We have 5 things on the list"));
        // After three seconds the listed goods are shown at scale 1.8, and the round waits in
        // ShowingTask until a tap.
        Assert.All(Play.taskGoodsList, good => Assert.Equal(1.8f, good.transform.localScale.x, 3));
        Assert.Equal(PlaygroundController.GameStates.ShowingTask, Play.gameState);
        Do("tap");
        Host.Run(1);
        Assert.Equal(PlaygroundController.GameStates.Playing, Play.gameState);
    }

    [Fact]
    public void ATappedListedGoodFliesIntoTheTrolleyAndIsPraised()
    {
        ToRound();
        float shop = Play.shop.transform.position.x;
        TapWhenShown(Listed()[1]);
        // The shop scrolls left while the round runs.
        Assert.True(Play.shop.transform.position.x < shop);
        Assert.Contains(Listed()[1], InTrolley());
        Assert.True(Said("[sound] speach: " + Listed()[1]) && Said("speachWellDone: Well Done") && Said("trolleyHit"));
        // Tapping the second listed good fills dash 1 to full scale and makes the listed count 1.
        Assert.Equal(Vector3.one, Play.taskDashesList[1].transform.localScale);
        Assert.Equal(1, Play.taskGoodsInTrolleyCount);
    }

    [Fact]
    public void AHeapGivesASingleCopyWhileASingleGoodLeavesItsShelf()
    {
        ToRound();
        GoodController heap = OnShelf(true);
        Do("tap " + heap.name);
        Host.Run(1.5f);
        // Tapping a heap leaves it on its shelf and in allGoodsList. What reaches the trolley is a
        // copy tagged "heap".
        Assert.Equal(heap.originPlaceHolder, heap.transform.parent);
        Assert.Contains(heap, Play.allGoodsList);
        Assert.Equal("heap", Trolley.goodsInTrolley.Last().tag);

        GoodController single = OnShelf(false);
        Do("tap " + single.name);
        Host.Run(1.5f);
        Assert.Contains(single, Trolley.goodsInTrolley);
        // A single good moves into the trolley and is removed from allGoodsList.
        Assert.DoesNotContain(single, Play.allGoodsList);
    }

    [Fact]
    public void AListedNameCountsOnceAndASecondCopyGoesBack()
    {
        ToRound();
        TapWhenShown(Listed()[0]);
        // The second tap waits for another copy of the same name to come on screen.
        TapWhenShown(Listed()[0]);
        Host.Run(1);
        // Only one copy stays in the trolley, and the listed count matches the names present.
        Assert.Single(InTrolley(), Listed()[0]);
        Assert.Equal(Listed().Count(name => InTrolley().Contains(name)), Play.taskGoodsInTrolleyCount);
        // The sent-back copy leaves no animated good parented to the trolley's extra placeholder.
        Assert.DoesNotContain(Play.animatedObjects, good => good != null && good.transform.parent == Trolley.extraPlaceholder);
    }

    [Fact]
    public void DadAndGeorgeTakeGoodsAsTheyPassAndTheScaleMoves()
    {
        ToRound();
        float scale = Play.scalePeppa.transform.localPosition.x;
        // Over fifteen seconds without taps, at least three goods reach the trolley, and the
        // scale's x position grows.
        Host.Run(15);
        Assert.True(InTrolley().Length >= 3);
        Assert.True(Said("[sound] dadAudioSource") || Said("[sound] georgeAudioSource") || Count("trolleyHit") >= 3);
        Assert.True(Play.scalePeppa.transform.localPosition.x > scale);
    }

    [Fact]
    public void ASeventhGoodPopsOutTheFirstOne()
    {
        ToRound();
        UntilFull();
        GameObject first = Trolley.goodsInTrolley[0].gameObject;
        GoodController seventh = OnShelf(false);
        Do("tap " + seventh.name);
        // In the default PopOutFirst mode, tapping a seventh good shows the full warning growing
        // from zero scale.
        Assert.True(Play.fullGui.activeSelf && Play.fullGui.transform.localScale.x > 0);
        Host.Run(1.5f);
        // The first good's object has been destroyed, so Unity's equality reports it as null.
        Assert.True(first == null);
        // The trolley stays at six goods, with the seventh among them.
        Assert.Equal(6, Trolley.goodsInTrolley.Count);
        Assert.Contains(seventh, Trolley.goodsInTrolley);
    }

    [Fact]
    public void WithPutBackASeventhGoodFliesBackToItsShelf()
    {
        // In PutBack mode a seventh good is refused.
        ToRound(PlaygroundController.fullTrolleyAction.PutBack);
        UntilFull();
        GoodController[] before = Trolley.goodsInTrolley.ToArray();
        GoodController seventh = OnShelf(false);
        Do("tap " + seventh.name);
        Host.Run(2.5f);
        // The trolley keeps the same goods in the same order. The seventh good returns to its own
        // placeholder and stays in allGoodsList.
        Assert.Equal(before, Trolley.goodsInTrolley);
        Assert.Equal(seventh.originPlaceHolder, seventh.transform.parent);
        Assert.Contains(seventh, Play.allGoodsList);
    }

    [Fact]
    public void TheTrolleyPanelThrowsAGoodAwayAndGivesTheRestBack()
    {
        ToRound();
        TapWhenShown(Listed()[0]);
        TapWhenShown(Listed()[1]);
        TapWhenShown(Listed()[2]);
        Do("tap trolley");
        Host.Run(1);
        Assert.True(Trolley.isUiOpened);
        // With the panel open, every trolley good is drawn on the "interface" sorting layer.
        Assert.All(Trolley.goodsInTrolley, good => Assert.Equal("interface", good.spriteRenderer.sortingLayerName));
        // Each good's parent is recorded so the close can be checked against it.
        var places = Trolley.goodsInTrolley.ToDictionary(good => good, good => good.transform.parent);
        int listed = Play.taskGoodsInTrolleyCount;
        Do("tap " + Listed()[1]);
        Host.Run(1);
        Assert.DoesNotContain(Listed()[1], InTrolley());
        // Throwing away a listed good resets its dash to zero and lowers the listed count by one.
        Assert.Equal(Vector3.zero, Play.taskDashesList[1].transform.localScale);
        Assert.Equal(listed - 1, Play.taskGoodsInTrolleyCount);
        Do("tap CloseTrolleyButton");
        Host.Run(1);
        Assert.False(Trolley.isUiOpened);
        // The goods left go back to their own places and stay among the animated goods.
        Assert.All(Trolley.goodsInTrolley, good => Assert.Same(places[good], good.transform.parent));
        Assert.All(Trolley.goodsInTrolley, good => Assert.Contains(good, Play.animatedObjects));
        // Closing the panel resumes play.
        Assert.Equal(PlaygroundController.GameStates.Playing, Play.gameState);
    }

    [Fact]
    public void TheSpeedButtonsStayBetweenOneAndNine()
    {
        ToRound();
        // Nine taps in each direction reach the limit from any starting speed; the checks show the
        // speed clamped at 9 and at 1.
        for (int i = 0; i < 9; i++)
            Do("tap speedUpButton");
        Assert.Equal(9, Play.gameSpeed);
        for (int i = 0; i < 9; i++)
            Do("tap speedDownButton");
        Assert.Equal(1, Play.gameSpeed);
    }

    [Fact]
    public void PauseStopsTheShopAndResumeMovesItOn()
    {
        ToRound();
        Do("tap pausebutton");
        // One second passes so the pause has taken hold before the position is sampled.
        Host.Run(1);
        float x = Play.shop.transform.position.x;
        Host.Run(1);
        Assert.Equal(PlaygroundController.GameStates.Paused, Play.gameState);
        // The shop does not move while paused.
        Assert.Equal(x, Play.shop.transform.position.x);
        Do("tap resumeButton");
        Host.Run(1);
        Assert.Equal(PlaygroundController.GameStates.Playing, Play.gameState);
        // After resuming, the shop moves left again.
        Assert.True(Play.shop.transform.position.x < x);
    }

    [Fact]
    public void TheCheckoutButtonComesWithFiveListedGoodsAndJumpsToTheCheckout()
    {
        ToRound(PlaygroundController.fullTrolleyAction.PutBack);
        TapListed(4);
        // Four listed goods are not enough for the checkout button.
        Assert.False(Play.isCheckOutButtonAppeared);
        TapListed(5);
        // The 0.6-second waits let the button's appearing and the jump finish.
        Host.Run(0.6f);
        Assert.True(Play.isCheckOutButtonAppeared);
        Do("tap GoToCheckOutbutton");
        Host.Run(0.6f);
        // Tapping the button moves the checkout to an x between 18 and 20, and the button is
        // hidden.
        Assert.InRange(Play.checkoutTranasform.position.x, 18, 20);
        Assert.False(Play.GoToCheckOutbutton.activeSelf);
    }

    [Fact]
    public void TheCheckoutButtonHidesWhenAListedGoodLeaves()
    {
        ToRound(PlaygroundController.fullTrolleyAction.PutBack);
        TapListed(5);
        Host.Run(0.6f);
        ThrowAway(Listed()[0]);
        // Losing one listed good takes the count back to 4 and removes the button, which
        // Program.Find no longer finds.
        Assert.False(Play.isCheckOutButtonAppeared);
        Assert.Equal(4, Play.taskGoodsInTrolleyCount);
        Assert.Null(Program.Find("GoToCheckOutbutton"));
    }

    [Fact]
    public void AtTheCheckoutEachGoodIsBeepedIntoTheBagsAndThePayingScreenAsks()
    {
        ToPaying();
        // Substring(24) removes the "[text] ScreenPriceMesh: " prefix, leaving each logged price.
        int[] prices = Host.lines.Where(line => line.StartsWith("[text] ScreenPriceMesh: ")).Select(line => int.Parse(line.Substring(24))).ToArray();
        // There is one price line per good, plus one more.
        Assert.Equal(InTrolley().Length + 1, prices.Length);
        // Each step between consecutive prices is between 3 and 9, so each good adds that much to
        // the total.
        Assert.All(prices.Zip(prices.Skip(1), (a, b) => b - a), step => Assert.InRange(step, 3, 9));
        // Each good in the trolley gets exactly one beep.
        Assert.Equal(InTrolley().Length, Count("[sound] environmentAudioSource: checkoutBeep"));
        Assert.Equal(Play.price.ToString(), PayingController.Instance.payingGUIPriceMesh.text);
        // The paying screen hides the banner, shows the interstitial and asks for the money.
        Assert.True(Said("[admob] HideBannerAd") && Said("[admob] ShowInterstitialAd") && Said("speachWellDone: Please pay the money"));
        Assert.True(Play.PayingGame.activeSelf && !Play.ShoppingGame.activeSelf);
    }

    [Fact]
    public void AtTheCheckoutThePauseAndSpeedButtonsAreGoneAndEachGoodIsBeepedOnce()
    {
        ToRound(PlaygroundController.fullTrolleyAction.PutBack);
        TapListed(5);
        Do("tap GoToCheckOutbutton");
        // The loop waits for the checkout animation state, then one more second.
        for (int i = 0; i < 900 && Play.gameState != PlaygroundController.GameStates.CheckOutAnimatoin; i++)
            Host.Frame();
        Host.Run(1);
        // For a button that is not on screen, Do returns a message instead of tapping.
        Assert.Equal("no pausebutton on screen to tap", Do("tap pausebutton"));
        Assert.Equal("no speedUpButton on screen to tap", Do("tap speedUpButton"));
        Assert.Equal("no speedDownButton on screen to tap", Do("tap speedDownButton"));
        for (int i = 0; i < 1800 && Play.gameState != PlaygroundController.GameStates.Paying; i++)
            Host.Frame();
        // The count is taken once the paying state is reached, so it shows one beep per good and
        // no repeats.
        Assert.Equal(InTrolley().Length, Count("[sound] environmentAudioSource: checkoutBeep"));
    }

    [Fact]
    public void DadPassesAGoodThePlayerTookAndTheFullTrolleyTakesTheNext()
    {
        // The full trolley pops out Cheese, which the player took and Dad has on his list, as it flies past him.
        ToMenu(8);
        // The seed of 8 and these timed taps and waits reproduce a set sequence of events.
        foreach (string line in "tap playButton|wait 3|tap|tap Flowerpot|wait 2.2|tap Potato|wait 1.5|tap Lemonade|wait 0.8|tap Carrot|wait 0.7|tap Carrot|wait 3|tap Cheese|wait 0.8|tap Juice|wait 0.7|tap Cereal|wait 3|tap Juice|wait 3|tap Teddy|wait 3.8|tap Boots|wait 3|tap Cabbage|wait 2.2|tap Bread|wait 1".Split('|'))
            Do(line);
        Assert.False(Said("[exception]"));
        Assert.Contains("Bread", InTrolley());
        for (int i = 0; i < 3000 && Play.gameState != PlaygroundController.GameStates.Paying; i++)
        {
            // No destroyed good is left in the trolley list at any frame up to the paying screen.
            Assert.DoesNotContain(Trolley.goodsInTrolley, good => good == null);
            Host.Frame();
        }
        Assert.Equal(PlaygroundController.GameStates.Paying, Play.gameState);
    }

    [Fact]
    public void ExactMoneyOnThePlatePaysAndGoesBackToTheShop()
    {
        ToPaying();
        Pay(Play.price);
        // Paying the exact price shows "=", turns the background green and plays applause.
        Assert.Equal("=", PayingController.Instance.payingSignMesh.text);
        Assert.Equal(Color.green, Play.payingPayedAndPriceBG.color);
        Assert.True(Said("peppaAudioSource: applause"));
        Host.Run(3);
        Assert.True(Play.ShoppingGame.activeSelf && !Play.PayingGame.activeSelf);
        // Three seconds later the round is back in the shop, showing the result.
        Assert.Equal(PlaygroundController.GameStates.ShowingResult, Play.gameState);
    }

    [Fact]
    public void TheSignAndColourFollowThePayedSumAsMoneyComesAndGoes()
    {
        ToPaying();
        // The piece named Coin1_1 adds 1. The task price is at least 15 (five goods at 3 or more
        // each), so the sum is below it: "<" on yellow.
        Do("drag Coin1_1 payingPlate");
        Assert.Equal(1, Play.payed);
        Assert.Equal("<", PayingController.Instance.payingSignMesh.text);
        Assert.Equal(Color.yellow, Play.payingPayedAndPriceBG.color);
        // Pay(50) brings the sum to 51. That is above any five-good price, which is at most 45 at
        // 9 each, so the sign is ">" on red.
        Pay(50);
        Assert.Equal(51, Play.payed);
        Assert.Equal(">", PayingController.Instance.payingSignMesh.text);
        Assert.Equal(Color.red, Play.payingPayedAndPriceBG.color);
        // Dragging money to MoneyGUI takes it back off the plate.
        Do("drag Coin1_1 MoneyGUI");
        Do("drag Coin2_1 MoneyGUI");
        Assert.Equal(50, Play.payed);
        // After the two drags the sum is 50, and the payed text shows it.
        Assert.Equal("50", PayingController.Instance.payingGUIPayedMesh.text);
    }

    [Fact]
    public void APerfectListIsTickedWithApplauseAndTheFinalPanel()
    {
        ToPaying();
        Pay(Play.price);
        int from = Host.lines.Count;
        // Twelve seconds after payment, the round reaches GameOver.
        Host.Run(12);
        Assert.Equal(PlaygroundController.GameStates.GameOver, Play.gameState);
        // Every dash is ticked at scale 2 and no cross is shown.
        Assert.All(Play.taskPapreListDashes, tick => Assert.Equal(2, tick.transform.localScale.x, 3));
        Assert.All(Play.taskPapreListCrosses, cross => Assert.Equal(0, cross.transform.localScale.x, 3));
        // Only lines printed after the payment are searched, so the payment's applause line, which
        // uses a different audio source, does not count.
        Assert.Contains("[sound] environmentAudioSource: applause", Host.lines.Skip(from));
        Assert.Equal(2.6f, Play.finalGui.transform.localPosition.y, 3);
        // The final panel settles at y 2.6 with its MenuButton on screen.
        Assert.NotNull(Program.Find("MenuButton"));
    }

    [Fact]
    public void AnExtraGoodIsCrossedAndThereIsNoApplause()
    {
        ToPaying(true);
        Pay(Play.price);
        Host.Run(12);
        // The extra good is added to the task list as a sixth entry, and its cross is shown at
        // scale 2.
        Assert.Equal(6, Play.taskGoodsList.Count);
        Assert.Equal(2, Play.taskPapreListCrosses[5].transform.localScale.x, 3);
        // With an extra good, the round ends with no environment applause.
        Assert.DoesNotContain("[sound] environmentAudioSource: applause", Host.lines);
    }

    [Fact]
    public void ARoundLeftAloneBeepsNearTheEndAndCrossesWhatIsMissing()
    {
        ToRound();
        for (int i = 0; i < 3000 && Play.gameState != PlaygroundController.GameStates.Paying; i++)
            Host.Frame();
        // Left alone, the round plays scaleBeep before the paying screen.
        Assert.True(Said("[sound] environmentAudioSource: scaleBeep"));
        Host.Run(3);
        Pay(Play.price);
        Host.Run(12);
        for (int i = 0; i < 5; i++)
            Assert.Equal(InTrolley().Contains(Listed()[i]) ? 0 : 2, Play.taskPapreListCrosses[i].transform.localScale.x, 3);
        // At least one listed good was added by the passing characters, so at least one cross
        // stays hidden.
        Assert.Contains(0, Enumerable.Range(0, 5).Select(i => Play.taskPapreListCrosses[i].transform.localScale.x));
    }

    [Fact]
    public void TheMenuButtonReleasesTheRoundAndPlayStartsAFreshOne()
    {
        ToRound();
        TapWhenShown(Listed()[0]);
        Do("tap pausebutton");
        Host.Run(1);
        Do("tap MenuButton");
        Assert.Equal(GameManager.Scenes.Menu, GameManager.Instance.scene);
        Host.Run(2.5f);
        // Going to the menu empties the shelf, goods and trolley lists.
        Assert.Empty(Play.shelves);
        Assert.Empty(Play.allGoodsList);
        Assert.Empty(Trolley.goodsInTrolley);
        // Exactly one GoodController object and seven ShelveController objects are still among the
        // host's objects.
        Assert.Single(Host.Objects, obj => obj.GetComponent<GoodController>() != null);
        Assert.Equal(7, Host.Objects.Count(obj => obj.GetComponent<ShelveController>() != null));

        Do("tap playButton");
        // A new play builds a new round: 20 shelves, five listed goods, a zero count and a zero
        // price, waiting in ShowingTask.
        Assert.Equal(20, Play.shelves.Count);
        Assert.Equal(5, Play.taskGoodsList.Count);
        Assert.Equal(0, Play.taskGoodsInTrolleyCount);
        Assert.Equal(0, Play.price);
        Assert.Equal(PlaygroundController.GameStates.ShowingTask, Play.gameState);
    }

    [Fact]
    public void TheBackKeyLeavesTheRoundForTheMenuAndTheMenuQuits()
    {
        ToRound();
        // Back in the round goes to the menu.
        Do("back");
        Assert.Equal(GameManager.Scenes.Menu, GameManager.Instance.scene);
        Do("back");
        // Back on the menu quits the host.
        Assert.True(Host.quit);
    }

    [Fact]
    public void TheAnimatorsSendTheirEventsToTheCharacters()
    {
        ToRound();
        Animator cashier = Play.cashierController.animator;
        // Setting these animator bools plays the clips whose events the characters handle.
        cashier.SetBool("GetReady", true);
        cashier.SetBool("ButtonPress", true);
        Play.peppaController.animator.SetBool("thisWay", true);
        Play.peppaController.animator.SetBool("isGrunting", true);
        Play.georgeController.animator.SetBool("isLaughing", true);
        Host.Run(1.1f);
        // The cashier's button press adds a price between 3 and 9 and shows it on the screen.
        Assert.InRange(Play.price, 3, 9);
        Assert.Equal(Play.price.ToString(), Play.ScreenPriceMesh.text);
        // The button press clears itself, and GetReady leads to PlateOut.
        Assert.False(cashier.GetBool("ButtonPress"));
        Assert.True(cashier.GetBool("PlateOut") && !cashier.GetBool("GetReady"));
        Assert.True(Said("peppaAudioSource: thisWay") && Said("georgeAudioSource: georgeLaughter"));
        Host.Run(3);
        // After three more seconds, the grunting flag has been cleared.
        Assert.False(Play.peppaController.animator.GetBool("isGrunting"));

        Play.peppaController.jump();
        Play.peppaController.randomObligatoryAction();
        // A random obligatory action right after a jump leaves isJumping false.
        Assert.False(Play.peppaController.animator.GetBool("isJumping"));
        Play.dadController.stand();
        // stand sets isStand on the animator.
        Assert.True(Play.dadController.animator.GetBool("isStand"));
    }
}
