/*
 * Moves the game from shopping to paying. initCheckoutAnimationScene locks input and sends each
 * good in the trolley along the conveyor into the bags, one second apart. When the last good
 * lands, it schedules initPayingScene. That method enables the money colliders, resets the price
 * display and hides the switch from the shopping scene to the paying scene behind the fade screen.
 * Most shared state is read from the PlaygroundController, TrolleyController and GameManager
 * singletons.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using System;

public class PayingController : MonoBehaviour {

	/// <summary>
	/// Assigned in Awake, so other scripts can reach this controller only after that runs.
	/// </summary>
	public static PayingController Instance;
	public SpriteRenderer payingPayedAndPriceBG;
	public TextMesh payingGUIPayedMesh;
	public TextMesh payingGUIPriceMesh;
	public TextMesh payingSignMesh;
	public GameObject MoneyGUI;
	public Animator ConvayerLane;
	public Transform bagsTransform;


	/// <summary>
	/// These are re-enabled for dragging in initPayingScene and put back at their origins by
	/// release.
	/// </summary>
	public List<MoneyController> allMoney;

	void Awake(){
		Instance = this;
	}

	void beep(){
		
		// Runs once per good, 1.3 seconds after that good reaches its raised point above this
		// object.
		PlaygroundController.Instance.cashierController.animator.SetBool("ButtonPress", true);
	}

	private void initPayingScene(){
		
		foreach (MoneyController money in allMoney) {
			money.GetComponent<Collider2D>().enabled = true;
		}

		AdmobManager.Instance.HideBanner();


		PlaygroundController.Instance.setGameState (PlaygroundController.GameStates.Paying);
		payingPayedAndPriceBG.color = Color.yellow;
		payingGUIPayedMesh.text = 0.ToString();
		payingGUIPriceMesh.text = PlaygroundController.Instance.price.ToString();
		payingSignMesh.text = "<";
		TrolleyController.Instance.GetComponent<Collider2D>().enabled = false;
		ConvayerLane.GetComponent<Animator>().enabled = false;

		PlaygroundController.Instance.cashierController.animator.SetBool ("PlateOut", true);

		GameManager.Instance.fadeScreen.SetActive(true);


		PlaygroundController.Instance.isCheckOutButtonPressed = true;
		PlaygroundController.Instance.GoToCheckOutbutton.SetActive(false);
		// The first fade's completion swaps ShoppingGame for PayingGame, and the nested second
		// fade's completion hides the fade screen again.
		DOVirtual.DelayedCall (1f, () => {
			GEffects.Fade(GameManager.Instance.fadeScreen, 0.5f, 0f, 1f, 0f, null, ()=>{
				PlaygroundController.Instance.ShoppingGame.SetActive(false);
				PlaygroundController.Instance.PayingGame.SetActive(true);

				PlaygroundController.Instance.finalGui.transform.DOLocalMoveY(2.6f, 1f, false);

				PlaygroundController.Instance.peppaController.animator.SetBool("isStand", true);
			PlaygroundController.Instance.dadController.animator.SetBool("isStand", true);
			
			AdmobManager.Instance.ShowInterstitial();

				// MoneyGUI rises by 3 units, and the prompt plays only if the current language has
				// a clip with that name.
				MoneyGUI.transform.DOMoveY(MoneyGUI.transform.position.y + 3f, 0.5f, false).SetEase(Ease.OutBack).OnComplete(()=>{
						if(LanguageAudio.Instance.GetSoundByName("Please pay the money") != null)
							AudioController.PlayStream(GameManager.Instance.speachWellDone, LanguageAudio.Instance.GetSoundByName("Please pay the money"));

				});

				GEffects.Fade(GameManager.Instance.fadeScreen, 0.5f, 1f, 0f, 0f, null, ()=>{
					
					GameManager.Instance.fadeScreen.SetActive(false);
					// Only the cashier is left animating after the paying scene is shown.
					PlaygroundController.Instance.cashierController.animator.enabled = true;
					PlaygroundController.Instance.peppaController.animator.enabled = false;
					PlaygroundController.Instance.dadController.animator.enabled = false;
				});

			});

		});

}

	public void initCheckoutAnimationScene(){
		

		PlaygroundController.Instance.hideGoToChekOutButton ();
		Instance.release();
		PlaygroundController.Instance.hideGUI ();
		ConvayerLane.enabled = true;

		TrolleyController.Instance.GetComponent<Collider2D>().enabled = false;
		PlaygroundController.Instance.isCheckOutButtonAppeared = true;

		foreach (GoodController good in PlaygroundController.Instance.animatedObjects) {
			if (good != null) {
				good.GetComponent<Collider2D>().enabled = false;
			}
		}

		foreach (GoodController good in PlaygroundController.Instance.allGoodsList) {
			if (good != null) {
				good.GetComponent<Collider2D>().enabled = false;
			}
		}
		PlaygroundController.Instance.dadController.stand ();
		PlaygroundController.Instance.peppaController.stand ();
		PlaygroundController.Instance.playersAnimators [3].GetComponent<Animator>().enabled = false;

		PlaygroundController.Instance.taskGUI.transform.DOMoveY (10f, 0.3f);

		PlaygroundController.Instance.cashierController.animator.SetBool("GetReady", true);
		float tweenDelay = 0.5f;

		// With an empty trolley the loop below does nothing, so initPayingScene is never scheduled
		// and the game goes straight to the result.
		if (TrolleyController.Instance.goodsInTrolley.Count == 0) {
			PlaygroundController.Instance.setGameState (PlaygroundController.GameStates.ShowingResult);
			PlaygroundController.Instance.initResult ();
		}

		// This counter is shared by every good's closure and goes up only when a good lands in the
		// bag.
		int count = 0;
		foreach (GoodController NewGood in TrolleyController.Instance.goodsInTrolley) {

			// Setting the good's z to the lane's z keeps it at the conveyor's depth while it
			// moves.
			NewGood.transform.position = new Vector3 (NewGood.transform.position.x, NewGood.transform.position.y, ConvayerLane.transform.position.z);
			NewGood.transform.DORotate (new Vector3 (0f, 0f, 0f), 1f).SetDelay (tweenDelay);
			NewGood.transform.DOMoveX (ConvayerLane.transform.position.x - 3f, 1f).SetDelay (tweenDelay);
			// Each good rises to 2 units above this object, drops onto the lane lifted by 30% of
			// its sprite height, slides 7 units right over 1.8 s, then arcs into the bags.
			NewGood.transform.DOMoveY (this.transform.position.y + 2f, 0.5f)
				.SetDelay (tweenDelay)
				.OnComplete (() => {
					DOVirtual.DelayedCall (1.3f, () => {
						beep ();
					});
					NewGood.transform.DOMoveY (ConvayerLane.transform.position.y + NewGood.spriteRenderer.sprite.bounds.size.y * 0.3f, 0.5f)
					.SetEase (Ease.InBack)
						.OnComplete (() => {
						NewGood.transform.DOMoveX (NewGood.transform.position.x + 7f, 1.8f)
							.SetEase (Ease.Linear)
							.OnComplete (() => {

							NewGood.transform.DOMoveX (bagsTransform.transform.position.x, 0.5f);
							NewGood.transform.DOMoveY (bagsTransform.transform.position.y + 4f, 0.25f)
									.SetEase (Ease.InBack)
									.OnComplete (() => {
										NewGood.transform.DOMoveY (bagsTransform.transform.position.y, 0.25f).SetEase(Ease.InBack);
									// This checks the count at the moment each good lands; with 3
									// goods, the third landing makes count 3 and starts the paying
									// scene 1 s later.
									if (++count == TrolleyController.Instance.goodsInTrolley.Count) {
										DOVirtual.DelayedCall (1f, () => {
											print("is going to init PayingScene");

												initPayingScene();
											});
										}
										
								});
								});
							});
					});
						// The goods start one after another at 0.5, 1.5, 2.5 seconds and so on.
						tweenDelay += 1;
		}

	}

	public void release()
	{
		foreach (MoneyController money in allMoney) {
			
			money.transform.position = money.origin.position;
			
		}
	}
}
