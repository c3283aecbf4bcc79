/*
 * Runs one round of a shopping mini-game in three phases, and gameState decides which per-frame
 * method Process calls. Init builds the aisle: it places shelf prefabs in random order, picks one
 * task good per third shelf, clones extra shelves, places the checkout and picks goods for the dad
 * and george characters to jump at. The task list is then animated. During play the shop scrolls
 * left until gameBounds reaches the screen edge, and PayingController takes over. Money dropped on
 * the plate is summed against price; an exact match leads to the result screen, which checks
 * trolley goods against the task list by name. Release destroys what Init created, so the two must
 * alternate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;
using UnityEngine.SceneManagement;


public class PlaygroundController : BaseController
{
	
	/// <summary>
	/// Singleton handle assigned in Awake; PlaygroundController's own methods and other controllers
	/// reach shared state through it, and the last object to run Awake wins.
	/// </summary>
	public static PlaygroundController Instance;

	[Header("Display Settings")]
	public CharactersAnimatorController dadController;
	public CharactersAnimatorController cashierController;
	public CharactersAnimatorController georgeController;
	public CharactersAnimatorController peppaController;
	
	/// <summary>
	/// Enabled and disabled as a group by freezeWorld and defrostWorld; initPlayersAnimators and
	/// initResult also address index 3 directly, so the list needs at least four entries.
	/// </summary>
	public List<Animator> playersAnimators;

	[Header("AudioClips")]
	public AudioClip trolleeyHitAudioClip;
	public AudioClip peppaOhhhAudioClip;
	public AudioClip CheckoutBeepAudioClip;
	public AudioClip throwAwayAudioClip;
	public AudioClip bubblePopAudioClip;
	public AudioClip checkOutBeepSound;
	public AudioClip applauseAudioClip;
	/// <summary>
	/// For coins or bills of value 1 or 2, updateActiveBill plays one clip at random from this
	/// list; other values use billCountAudioClips.
	/// </summary>
	public List<AudioClip> coinDropsAudioClips;
	public List<AudioClip> billCountAudioClips;
	public List<AudioClip> wellDonePepppaAudioclips;
	public List<AudioClip> FamilyLaughingAudioclips;
	public List<AudioClip> music;

	[Header("AudioSources")]
	public AudioSource checkOutBeepSource;
	
	[Header("Characters Transforms")]
	public Transform dadTranasform;
	public Transform georgeTranasform;
	public Transform peppaTranasform;
	public Transform checkoutTranasform;
	public Transform MomTransform;

	[Header("GameObjects")]
	public GameObject ShoppingGame;
	public GameObject PayingGame;
	public GameObject payingPlate;
	public GameObject goodPrefab;
	public GameObject playerGUI;
	public GameObject taskGUI;
	public GameObject taskGUIBackground;
	public GameObject backGroundBound;
	public GameObject trolleyUIBackground;
	public GameObject shop;
	public GameObject CloseTrolleyButton;
	public GameObject speedUpButton;
	public GameObject speedDownButton;
	public GameObject playersGroup;
	public GameObject shelvesGroup;
	public GameObject taskPlaceholderGroup;
	public GameObject taskPapreListPlaceholderGroup;
	public GameObject resultPapreListPlaceholderGroup;
	public GameObject taskPapreListCrossesGroup;
	public GameObject taskPapreListDashesGroup;
	public GameObject taskPapreListQuestionMarkGroup;
	public GameObject taskPaperListGameobject;
	public GameObject taskMomGameobject;
	public GameObject resumeButton;
	public GameObject pausebutton;
	public GameObject GoToCheckOutbutton;
	public GameObject pauseGUI;
	public GameObject fullGui;
	public GameObject finalGui;
	public GameObject scaleUIGameObject;
	public GameObject scalePeppa;
	public GameObject plate;
	public GameObject moneyPrefab;

	//screenPrice
	[Header("Screen Objects")]
	public Animator GameScaleAnimator;
    public TextMesh ScreenPriceMesh;
    public MeshRenderer ScreenPriceRenderer;
	/// <summary>
	/// Amount the player must pay at checkout. This class resets it to 0 in initGUI and only reads
	/// it afterwards, in the comparisons inside updateCheckOutPayed.
	/// </summary>
	public int price;

	[Header("Boundings")]
	public Transform gameBounds;

	public ButtonController soundButton;
	public ButtonController musicButton;

	public List<string> speaches;
    public List<Sprite> allGoodsSpriteNames;

	public List<AudioClip> charactersAudioClips;

	/// <summary>
	/// Goods whose colliders are switched on and off together. addExtraShelves appends the goods of
	/// cloned shelves. Entries can turn null after their objects are destroyed, so every loop over
	/// this list null-checks.
	/// </summary>
	public List<GoodController> allGoodsList;
	/// <summary>
	/// Goods currently under a tween. freezeWorld pauses them, and defrostWorld sends them back to
	/// their shelf slot.
	/// </summary>
	public List<GoodController> animatedObjects;
	/// <summary>
	/// Display copies made by createTaskList, matched to real goods only by name. initResult may
	/// append one non-task trolley good as a sixth entry.
	/// </summary>
	public List<GoodController> taskGoodsList;	

	/// <summary>
	/// HUD slots gathered from taskPlaceholderGroup; slot i holds task good i during play.
	/// </summary>
	List<GameObject> taskGoodsPlaceholdersList = new List<GameObject>();

	//shelves

	public List<ShelveController> shelves;
	/// <summary>
	/// Running x coordinate where the next shelf goes. locateShelvesRandomly starts it at the left
	/// screen edge, and addExtraShelves and locateCheckOut continue from it, so the three must run
	/// in that order.
	/// </summary>
	private float lastShelvePosition;

	public List<GameObject> shelvesPrefabs;
	
	/// <summary>
	/// Money currently counted as paid; payed is kept equal to the sum of these values by
	/// updateActiveBill.
	/// </summary>
	public List<MoneyController> moneyOnThePlate;

	public List<GameObject> taskDashesList;
	public List<GameObject> taskPapreListPlaceholders;
	public List<GameObject> resultPapreListPlaceholders;
	public List<GameObject> taskPapreListCrosses;
	public List<GameObject> taskPapreListDashes;
	public List<GameObject> taskPapreListWritings;
	public List<GameObject> taskPapreListQuestionMarks;

	public fullTrolleyAction TrolleyControl;
	
	public enum fullTrolleyAction
	{
		PopOutFirst,
		PutBack
	}

	public enum ShelveTypes
	{
		Fruits = 0,
		Vegetables = 1,
		Garden = 2,
		Bottles = 3,
		Toys = 4,
		Shoes = 5,
		Other = 6,
	}

	/// <summary>
	/// Process only does per-frame work in Playing, ShowingTask, ShowingResult and Paying; the
	/// other states leave the frame idle.
	/// </summary>
	public enum GameStates
	{
		ShowingTask = 0,
		Playing = 1,
		PlayingOpenUi = 2,
		Paused = 3,
		GameOver = 4,
		CheckOut = 5,
		ShowingResult = 6,
		CheckOutAnimatoin = 7,
		Paying = 8,
	}


	/// <summary>
	/// Per-slot tallies written by showResult and reset in Init; applause plays only when goals are
	/// 5 and fails are 0.
	/// </summary>
	private int resultGoals;
	private int resultFails;



	//tasks
	public int taskGoodsInTrolleyCount { get; set; }

	/// <summary>
	/// Shelf indices the helpers take goods from. The largest index is 12, so shelves must hold at
	/// least 13 entries when createDadList runs, which is after addExtraShelves. Entry 1 (shelf 7)
	/// is one of the shelves createTaskList draws from, which createDadList relies on.
	/// </summary>
	int[] dadTaskIndex = {3,7,12};
	int[] georgeTaskIndex = {2,5,6,8,9};

	List<GoodController> dadTaskList = new List<GoodController>();
	List<GoodController> georgeTaskList = new List<GoodController>();
	
	

	/// <summary>
	/// The Started flags make showTask and showResult launch their tween chains once. The Completed
	/// flags are set at the end of each chain and unlock the next step. releaseTaskResultScene
	/// resets all four.
	/// </summary>
	bool isTaskStarted;
	bool isTaskCompleted;
	bool isResultStarted;
	bool isResultCompleted;

	/// <summary>
	/// Money object currently being dragged in the paying phase; updateActiveBill moves it with the
	/// touch and clears it when the drag ends.
	/// </summary>
	public MoneyController activeBill { get; set; }

	public int payed {get;set;}

	/// <summary>
	/// While false, updateActiveBill does nothing; it turns false when the touch ends or a second
	/// finger lands.
	/// </summary>
	public bool isBillCaptured { get; set; }

	public bool isTouchEnabled { get; set; }

	bool isCheckuotAllowed = false;

	/// <summary>
	/// Scroll speed in world units per second used by updateCameraMovement; at 2 and 60 fps the
	/// shop moves about 0.033 units per frame.
	/// </summary>
	public float gameSpeed { get; set; }

	//CheckOut
	float maxPeppaDist = 12.5f;
	/// <summary>
	/// Distance from the character to gameBounds, captured once in initGUI before any scrolling, so
	/// the ratio in updateGameScale starts at 1.
	/// </summary>
	float maxScaleDist;

	public SpriteRenderer payingPayedAndPriceBG;

	public GameStates gameState { get; set; }

	void Awake()
	{
		Instance = this;
	}


	public bool isCheckOutButtonAppeared { get; set; }
	public bool isCheckOutButtonPressed { get; set; }

	public bool isNewBillCreated { get; set; } 

	/// <summary>
	/// Preloads voice clips named after each good sprite and each speech string, so later
	/// GetSoundByName calls such as "Well Done" find them; null entries are skipped.
	/// </summary>
	public void LanguageAudioInit()
	{
		foreach (Sprite sprite in allGoodsSpriteNames)
		{
			if (sprite != null)
			{
				LanguageAudio.Instance.LoadSoundByName(sprite.name, true, string.Empty);
			}
		}

		foreach (string speach in speaches)
		{
			if (speach != null)
			{
				LanguageAudio.Instance.LoadSoundByName(speach, true, string.Empty);
			}
		}

	}

	private void locateGoods(GameObject shelve)
	{
		shelve.GetComponent<ShelveController>().locateGoods();
	}

	//TASKS

	private void createDadList()
	{
		int index = 0;
		for(int i = 0; i < dadTaskIndex.Length; i++)
		{
			ShelveController shelve = shelves[dadTaskIndex[i]].GetComponent<ShelveController>();
			// Positions 0 and 2 draw at random and redraw while the name matches a task good. The
			// check only runs once dadTaskList has an entry, so the first pick is taken as drawn.
			if(i!=1)
			{
				bool isRandomProceed;
				do
				{
					isRandomProceed = true;
					index = UnityEngine.Random.Range(0,shelve.goodsOnShelve.Count);
					if(dadTaskList.Count!=0)
					{
						foreach(GoodController item in taskGoodsList)
						{
							if(shelve.goodsOnShelve[index].name == item.name)
							{
								isRandomProceed = false;
							}
						}
					}

				}
				while(isRandomProceed == false);
			}
			else
			{
				// Position 1 takes the first good on the shelf whose name matches a task good.
				// Setting j to Count and breaking ends both loops; if nothing matches, index keeps
				// its value from the previous pick.
				for(int j = 0;j<shelve.goodsOnShelve.Count;j++)
				{
					foreach(GoodController item in taskGoodsList)
					{
							
						if(item.name == shelve.goodsOnShelve[j].name)
						{
							
							index = j;	
							j=shelve.goodsOnShelve.Count;
							break;
						}
						
					}
				}
			}

			dadTaskList.Add(shelve.goodsOnShelve[index]);
		}
	}

	/// <summary>
	/// Draws one random good from each shelf in georgeTaskIndex and redraws names already on the
	/// task list. The redraw test depends on dadTaskList being non-empty, which holds because Init
	/// calls createDadList first.
	/// </summary>
	private void createGeorgeList()
	{
		for(int i = 0; i < georgeTaskIndex.Length; i++)
		{
			ShelveController shelve = shelves[georgeTaskIndex[i]].GetComponent<ShelveController>();
			
			int index;
			bool isRandomProceed;
				
			do
			{
				isRandomProceed = true;
				index = UnityEngine.Random.Range(0,shelve.goodsOnShelve.Count);
				if(dadTaskList.Count!=0)
				{
					foreach(GoodController item in taskGoodsList)
					{
						if(shelve.goodsOnShelve[index].name == item.name)
						{
							isRandomProceed = false;
						}
					}
				}

			}
			while(isRandomProceed == false);


			georgeTaskList.Add(shelve.goodsOnShelve[index]);
		}
	}

	/// <summary>
	/// Called every Playing frame and handles only the head of dadTaskList. When that good is
	/// within 3 units horizontally, dad jumps, touches it and tweens up to its height in 0.4 s,
	/// then back to local y 0. Heads that were destroyed or left allGoodsList are dropped, one per
	/// frame.
	/// </summary>
	private void updateDad()
	{
		if(dadTaskList.Count > 0)
		{
			if(dadTaskList[0]!=null && allGoodsList.Contains(dadTaskList[0]))
			{
				if(Mathf.Abs(dadTaskList[0].transform.position.x - dadTranasform.position.x) < 3.0f)
				{
					dadController.jump();
					dadTaskList[0].GetComponent<GoodController>().touchAction();
					dadTranasform.DOMoveY(dadTaskList[0].transform.position.y,0.4f).OnComplete( () =>
					{					
						dadTranasform.DOLocalMoveY(0,0.4f);
					});
					
					dadTaskList.RemoveAt(0);
				}
			}
			else
			{
				dadTaskList.RemoveAt(0);
			}
		}
	}

	/// <summary>
	/// Same flow as updateDad with a 0.5 unit window. At gameSpeed 2 the good crosses that 1 unit
	/// wide window in about 0.5 s, which the per-frame check still catches.
	/// </summary>
	private void updateGeorge()
	{
		if(georgeTaskList.Count > 0)
		{
			if(georgeTaskList[0]!=null && allGoodsList.Contains(georgeTaskList[0]))
			{
				if(Mathf.Abs(georgeTaskList[0].transform.position.x - georgeTranasform.position.x) < 0.5f)
				{
					georgeController.jump();
					georgeTaskList[0].GetComponent<GoodController>().touchAction();
					georgeTranasform.DOMoveY(georgeTaskList[0].transform.position.y,0.4f).OnComplete( () =>
					{					
						georgeTranasform.DOLocalMoveY(0,0.4f);
					});
					georgeTaskList.RemoveAt(0);
				}
			}
			else
			{
				georgeTaskList.RemoveAt(0);
			}
			

		}
	}

	/// <summary>
	/// Appends six cloned shelves after the random row. Iterations 0 to 4 copy shelves 1, 4, 7, 10
	/// and 13 (shelveIndex steps by 3), and iteration 5 copies shelf 0. Every clone is placed at
	/// lastShelvePosition with shelf 0's y, z, rotation and scale.
	/// </summary>
	private void addExtraShelves()
	{
		int globalShelvesCount = shelves.Count;
		int shelveIndex = 1;
		
		for(int i = 0; i < 6; i++)
		{
			GameObject newShelve;
			if(i == 5)
			{
				 newShelve = Instantiate(shelves[0].gameObject,new Vector3(lastShelvePosition,shelves[0].transform.position.y,shelves[0].transform.position.z),shelves[0].transform.rotation);
			}
			else
			{
				 	newShelve = Instantiate(shelves[shelveIndex].gameObject,new Vector3(lastShelvePosition,shelves[0].transform.position.y,shelves[0].transform.position.z),shelves[0].transform.rotation);
			}
			 
			
			ShelveController shelveController = newShelve.GetComponent<ShelveController>();
			shelves.Add(shelveController);
			
			newShelve.transform.parent = shelvesGroup.transform;

			foreach(GoodController good in shelveController.goodsOnShelve)
			{
				allGoodsList.Add(good);
				// Goods sit three levels below the shelf root, so the owning ShelveController is
				// looked up three parents up before init runs.
				good.parentShelve = good.transform.parent.transform.parent.transform.parent.gameObject.GetComponent<ShelveController>();
				good.init();
			}
			
			newShelve.transform.localScale = shelves[0].transform.localScale;

			// Consecutive shelves overlap by 1.6 units; a sprite 5 units wide moves the next shelf
			// 3.4 units right.
			lastShelvePosition += newShelve.GetComponent<SpriteRenderer>().sprite.bounds.size.x - 1.6f;
			shelveIndex += 3;
		}

		// Marks the end of the aisle; updateCameraMovement scrolls until this point enters the
		// viewport.
		gameBounds.position = new Vector3(lastShelvePosition,0f,0f);
	}

	/// <summary>
	/// Builds the shopping list from shelves 1, 4, 7 and so on of the random row, taking one good
	/// per shelf whose name differs from earlier picks. With 10 shelves that gives indices 1, 4 and
	/// 7, or three goods; with 14 it gives five. It runs before addExtraShelves, so clones are not
	/// counted. taskPlaceholderGroup needs a child for every pick.
	/// </summary>
	private void createTaskList()
	{
		foreach(Transform placeholder in taskPlaceholderGroup.transform)
		{
			taskGoodsPlaceholdersList.Add(placeholder.gameObject);
			
		}

		foreach(GameObject item in taskDashesList)
		{
			item.transform.localScale = new Vector3(0.0f,0.0f,0.0f);
		}

		bool isRandomProceed = true;
		ShelveController shelveController;
		int goodIndex = UnityEngine.Random.Range(0,allGoodsList.Count);
		int shelveCount = 0;
		for(int i = 1; i < shelves.Count; i+=3)
		{
			shelveController = shelves[i].GetComponent<ShelveController>();

			do
			{
				isRandomProceed = true;
				goodIndex = UnityEngine.Random.Range(0,shelveController.goodsOnShelve.Count);
				if(taskGoodsList.Count!=0)
				{
					foreach(GoodController itemAccept in taskGoodsList)
					{
						if(shelveController.goodsOnShelve[goodIndex].name == itemAccept.name)
						{
							isRandomProceed = false;
						}
					}
				}

			}
			while(isRandomProceed == false);


			// Heap goods take their sprite from the goodsSpritesList entry with the same name, the
			// last match winning; other goods copy the shelf item's current sprite.
			if(shelveController.goodsOnShelve[goodIndex].isHeap)
			{
				taskGoodsList.Add(Instantiate(goodPrefab).GetComponent<GoodController>());
				taskGoodsList[shelveCount].transform.parent = taskGoodsPlaceholdersList[shelveCount].transform;
				taskGoodsList[shelveCount].transform.localPosition=new Vector3(0f,0f,0f);
				taskGoodsList[shelveCount].name = shelveController.goodsOnShelve[goodIndex].name;
				foreach( Sprite itemAccept  in shelveController.goodsSpritesList)
				{
					if(taskGoodsList[shelveCount].name == itemAccept.name)
					{
						taskGoodsList[shelveCount].spriteRenderer.sprite = itemAccept;
					}
				}
			}
			else
			{
				taskGoodsList.Add(Instantiate(goodPrefab).GetComponent<GoodController>());
				taskGoodsList[shelveCount].name = shelveController.goodsOnShelve[goodIndex].name;
				taskGoodsList[shelveCount].transform.parent = taskGoodsPlaceholdersList[shelveCount].transform;
				taskGoodsList[shelveCount].transform.localPosition=new Vector3(0f,0f,0f);
				taskGoodsList[shelveCount].spriteRenderer.sprite = shelveController.goodsOnShelve[goodIndex].spriteRenderer.sprite;
			}

			shelveCount++;
		}


		// Task copies are display-only: no collider, drawn on the "interface" sorting layer,
		// scaled to 1.4.
		foreach (GoodController good in taskGoodsList)
		{
			good.GetComponent<Collider2D>().enabled = false;
			good.spriteRenderer.sortingLayerName = "interface";
			good.transform.localScale = new Vector3(1.4f,1.4f,0f);
		}
	}
	//shelves
	public void removeObjectFromList(GoodController item,IList list)
	{
		for(int i = 0; i < list.Count; i++)
		{
			if(list[i].Equals(item) == true)
			{
				list.RemoveAt(i);
				break;
			}
		}
	}

	public void setGameState(GameStates state)
	{
		gameState = state;
	}

	/// <summary>
	/// Counterpart of initGoToCheckOutButton. It clears the flag and disables clicks, slides the
	/// button 4 units in 0.5 s, and then reapplies Alignment.
	/// </summary>
	public void hideGoToChekOutButton()
	{
		isCheckOutButtonAppeared = false;
		GoToCheckOutbutton.GetComponent<Collider2D>().enabled = false;
		GoToCheckOutbutton.transform.DOLocalMoveX(GoToCheckOutbutton.transform.position.x + 4f,0.5f).SetEase(Ease.OutBack).OnComplete(()=>
		{
			GoToCheckOutbutton.GetComponent<Alignment>().SetAlignment();
		});
	}

	/// <summary>
	/// Keeps the checkout button in step with taskGoodsInTrolleyCount. Reaching 5 slides it in;
	/// dropping to 4 slides it out. The Appeared flag stops each tween from restarting every call.
	/// </summary>
	public void checkIfTaskComplete()
	{
		if(taskGoodsInTrolleyCount == 5)
		{
			if(isCheckOutButtonAppeared == false)
			{
				initGoToCheckOutButton();
			}		
		}

		if(taskGoodsInTrolleyCount != 5)
		{
			if(isCheckOutButtonAppeared == true)
			{
				hideGoToChekOutButton();
			}
		}
	}

	/// <summary>
	/// Nothing happens once isCheckOutButtonPressed is set; initGUI and releaseGUI are where it is
	/// cleared.
	/// </summary>
	private void initGoToCheckOutButton()
	{
		if(!isCheckOutButtonPressed)
		{
			GoToCheckOutbutton.transform.DOLocalMoveX(GoToCheckOutbutton.transform.position.x - 4f,0.5f).SetEase(Ease.OutBack);
			GoToCheckOutbutton.GetComponent<Animator>().enabled = true;
			GoToCheckOutbutton.GetComponent<Collider2D>().enabled = true;
			GoToCheckOutbutton.SetActive(true);
			isCheckOutButtonAppeared = true;
					
		}

	}

	/// <summary>
	/// Shifts the shop by the checkout's offset so that, if checkoutTranasform moves with shop, it
	/// lands at world x 20. For example, shop at -30 with checkout at 50 gives shop -60 and
	/// checkout 20. Speed is reset to 2.
	/// </summary>
	public void GoToCheckOut()
	{
		scaleUIGameObject.SetActive(false);
		shop.transform.position = new Vector3(shop.transform.position.x-checkoutTranasform.position.x + 20f, shop.transform.position.y,shop.transform.position.z);
		
		gameSpeed = 2f;	
	}

	

	/// <summary>
	/// freezeWorld also hides the checkout button; resume relies on defrostWorld's final
	/// checkIfTaskComplete to bring it back.
	/// </summary>
	public void pause()
	{
		gameState = GameStates.Paused;
		freezeWorld();
		TrolleyController.Instance.freeze();
	}

	public void resume()
	{
		gameState = GameStates.Playing;
		defrostWorld();	
		TrolleyController.Instance.defrost();
	}

	/// <summary>
	/// Compares by name because task entries are copies, never the shelf instances the player picks
	/// up.
	/// </summary>
	public bool taskContainsItem(GoodController obj)
	{
		foreach(GoodController item in taskGoodsList)
		{
			if(item != null)
			{
				if(item.name == obj.name)
				{
					return true;
				}
			}
		
		}
		return false;
	}

	/// <summary>
	/// Walks backwards so RemoveAt never shifts an unvisited element. Destroyed Unity objects
	/// compare equal to null with ==, so destroyed goods are removed as well.
	/// </summary>
	public static void clearListGaps(List<GoodController> list)
	{
		if(list.Count > 0)
		{
			for(int i = list.Count-1;i>=0;i--)
			{
			if(list[i] == null)
			{
				list.RemoveAt(i);
			}		
			}
		}
	}



	/// <summary>
	/// Tweens on goods outside a "placeholder" parent are toggled paused. defrostWorld does not
	/// toggle them back; it sends those goods to their shelf instead. The parent lookup assumes
	/// every animated good has a parent.
	/// </summary>
	public void freezeWorld()
	{
		clearListGaps(animatedObjects);
		foreach(GoodController item in animatedObjects)
		{
			if(item!=null)
			{
				item.GetComponent<Collider2D>().enabled = false;
				if(item.transform.parent.tag != "placeholder")
				{
					item.transform.DOTogglePause();
				}
			}
		}

		foreach(Animator item in playersAnimators)
		{
			item.enabled = false; 
		}

		foreach(GoodController item in allGoodsList)
		{
			if(item!=null)
			{
				item.GetComponent<Collider2D>().enabled = false;
			}
		}

		hideGoToChekOutButton();

	}

	/// <summary>
	/// Reverses freezeWorld. Task goods scale back to 1 over 0.3 s, in-flight goods with a known
	/// originPlaceHolder return to the shelf, animators and colliders turn back on, and the
	/// checkout button is re-evaluated.
	/// </summary>
	public void defrostWorld()
	{
		clearListGaps(animatedObjects);
					
		foreach(GoodController item in Instance.taskGoodsList)
		{
			if(item != null)
			{
				item.transform.DOScale(new Vector3(1f,1f,1f),0.3f);
			}
		}

		foreach(GoodController item in animatedObjects)
		{
			if(item != null && item.transform.parent.tag != "placeholder" && item.originPlaceHolder != null)
			{
				item.moveBackOnShelve(item);
			}
		}

		foreach(Animator item in playersAnimators)
		{
			item.enabled = true; 
		}
		
		foreach(GoodController item in allGoodsList)
		{
			if(item!=null)
			{
				item.GetComponent<Collider2D>().enabled = true;
			}
		}

		checkIfTaskComplete();
	}

	
	/// <summary>
	/// Resets the paying counters, aligns and hides the HUD pieces, and puts the scale marker at x
	/// 0. It must follow addExtraShelves in Init because maxScaleDist is read from the final
	/// gameBounds position.
	/// </summary>
	private void initGUI()
	{
		
		//pay GUI
		price = 0;
        ScreenPriceMesh.text = "0";
        ScreenPriceRenderer.sortingOrder = 3;
		payed = 0;
		isCheckuotAllowed = true;
		
		isCheckOutButtonPressed = false;
		

		speedUpButton.GetComponent<Alignment>().SetAlignment();
		speedDownButton.GetComponent<Alignment>().SetAlignment();

		PayingController.Instance.MoneyGUI.GetComponent<Alignment>().SetAlignment();
		pauseGUI.GetComponent<Alignment>().SetAlignment();
		
		GoToCheckOutbutton.GetComponent<Alignment>().SetAlignment();
		
		

		speedUpButton.SetActive(false);
		speedDownButton.SetActive(false);
		GameScaleAnimator.enabled = false;
		pauseGUI.SetActive(false);
		isCheckOutButtonAppeared = false;
		scaleUIGameObject.SetActive(true);
		GoToCheckOutbutton.SetActive(true);
		GoToCheckOutbutton.GetComponent<Collider2D>().enabled = true;



		soundButton.Init();
		musicButton.Init();
		
		scalePeppa.transform.localPosition = new Vector3(0f, 0, -0.01f);

		// The negative x scale mirrors the marker horizontally.
		scalePeppa.transform.localScale = new Vector3(-0.7f,0.7f,1f);
		maxScaleDist = gameBounds.transform.position.x - peppaTranasform.position.x;

		

		///// INIT GUI

		finalGui.GetComponent<Alignment>().SetAlignment();


		trolleyUIBackground.transform.localScale = new Vector3(0,0,0);


		taskGUI.GetComponent<Alignment>().SetAlignment();
		foreach(GameObject item in taskDashesList)
		{
			item.transform.localScale = new Vector3(0f,0f,0f);
		}

		fullGui.transform.localScale = new Vector3(0,0,0);


		// The resume button is hidden by zero scale rather than SetActive, and the pause button is
		// shown at 0.7.
		PlaygroundController.Instance.resumeButton.transform.localScale = new Vector3(0f,0f,0f);
		PlaygroundController.Instance.pausebutton.transform.localScale = new Vector3(0.7f,0.7f,0f);
	}

	/// <summary>
	/// Resets only the HUD state that Release needs cleared before the next Init.
	/// </summary>
	private void releaseGUI()
	{
		isCheckOutButtonPressed = false;
		taskGUI.GetComponent<Alignment>().SetAlignment();
		trolleyUIBackground.transform.localScale = new Vector3(0,0,0);
		foreach(GameObject item in taskDashesList)
		{
			item.transform.localScale = new Vector3(0f,0f,0f);
		}
	}

	

	

	/// <summary>
	/// Places every prefab exactly twice in random order. The loop runs Count times 2, and the
	/// do-while redraws any prefab already used twice. With three prefabs this can give B A C A C
	/// B. Each shelf sits at y 0.75, and neighbours overlap by 1.65 units.
	/// </summary>
	private void locateShelvesRandomly()
	{
		lastShelvePosition = GetScreen.left;
		int index;
		
		int[] prefabsCounter = new int[shelvesPrefabs.Count];
		for(int i = 0; i < prefabsCounter.Length; i++)
		{
			prefabsCounter[i] = 0;
		}

		for(int i = 0; i < shelvesPrefabs.Count*2; i++)
		{
			do
			{
				index = UnityEngine.Random.Range(0,prefabsCounter.Length);
			}
			while(prefabsCounter[index] >= 2);

			prefabsCounter[index]+=1;

			GameObject newShelve = Instantiate(shelvesPrefabs[index]);
			
			
			ShelveController shelveController = newShelve.GetComponent<ShelveController>();
			shelves.Add(shelveController);

			newShelve.transform.position = new Vector3(lastShelvePosition,0.75f,0f);
			
			
			newShelve.transform.parent = Instance.shelvesGroup.transform;


			lastShelvePosition += newShelve.GetComponent<SpriteRenderer>().sprite.bounds.size.x - 1.65f;

			// Provisional end of the aisle, one unit before the next slot; addExtraShelves later
			// overwrites it.
			gameBounds.position = new Vector3(lastShelvePosition - 1.0f,0f,0f);
		

		}
	}

	/// <summary>
	/// locateGoods must fill goodsOnShelve here, before createTaskList and the helper lists read
	/// it; clones made by addExtraShelves skip this call.
	/// </summary>
	private void initShelves()
	{

		locateShelvesRandomly();

		foreach (ShelveController shelve in shelves)
		{			
			shelve.locateGoods();
		}
	
	}

	/// <summary>
	/// Puts the checkout right after the last cloned shelf, so it must follow addExtraShelves.
	/// </summary>
	private void locateCheckOut()
	{
		checkoutTranasform.transform.position = new Vector3(lastShelvePosition,checkoutTranasform.transform.position.y,checkoutTranasform.transform.position.z);
	}

	private void initPlayersAnimators()
	{
		
		dadController.animator.enabled = true;
		peppaController.animator.enabled = true;
		georgeController.animator.enabled = true;		
		playersAnimators[3].enabled = true;
	}

	private void releasePlayersAnimators()
	{
		dadController.animator.enabled = false;
		peppaController.animator.enabled = false;
		georgeController.animator.enabled = false;
		cashierController.animator.enabled = false;
	}

	

	/// <summary>
	/// While gameBounds is right of the viewport (x above 1), moves the shop left by gameSpeed
	/// times deltaTime. Once it is inside, the state switches to CheckOutAnimatoin, so this runs
	/// only once more and PayingController starts its scene.
	/// </summary>
	private void updateCameraMovement()
	{
		if(Camera.main.WorldToViewportPoint(gameBounds.transform.position).x > 1.0f)
		{
			shop.transform.position-=new Vector3(Time.deltaTime*gameSpeed,0, 0);
			
		}
		else
		{
			gameState = GameStates.CheckOutAnimatoin;
			PayingController.Instance.initCheckoutAnimationScene();
		}
	}

	/// <summary>
	/// Slides the speed buttons up 2 units and the pause GUI down 2 units over 0.3 s.
	/// </summary>
	public void hideGUI()
 	{
 		speedDownButton.transform.DOMoveY(speedDownButton.transform.position.y+2f,0.3f);
 		speedUpButton.transform.DOMoveY(speedUpButton.transform.position.y+2f,0.3f);
		pauseGUI.transform.DOMoveY(pauseGUI.transform.localPosition.y-2f,0.3f);
 	}

	/// <summary>
	/// Resets the task screen. Mom is parked 11 units right and the list 12 units down. Task goods
	/// move onto the paper list at zero scale, and shelf colliders go off. The marker groups are
	/// appended into lists, which releaseTaskResultScene clears between rounds. Finally showTask
	/// starts the reveal chain.
	/// </summary>
	private void initTaskScene()
	{		
		foreach(GameObject item in taskPapreListWritings)
		{
			item.transform.localScale = Vector3.zero;
		}

		MomTransform.gameObject.SetActive(true);
		taskMomGameobject.transform.localPosition = new Vector3(11f,0f,0f);
		taskPaperListGameobject.transform.localPosition = new Vector3(0f,-12f,0f);

		
		foreach(Transform placeholder in taskPapreListPlaceholderGroup.transform)
		{
			taskPapreListPlaceholders.Add(placeholder.gameObject);
		}


		for(int i = 0; i < taskGoodsList.Count; i++)
		{
			taskGoodsList[i].transform.parent = taskPapreListPlaceholders[i].transform;
			taskGoodsList[i].transform.localPosition = Vector3.zero;
			taskGoodsList[i].transform.Rotate(new Vector3(0f,0f,0f));
			taskGoodsList[i].transform.localScale = Vector3.zero;
		}

		isTaskCompleted = false;


		taskPaperListGameobject.transform.position = new Vector3(0f,0f,0f);

		foreach(GoodController item in allGoodsList)
		{
			if(item!=null)
			{
			item.GetComponent<Collider2D>().enabled = false;
			}
		}
		foreach(Transform item in taskPapreListDashesGroup.transform)
		{
			taskPapreListDashes.Add(item.gameObject);
		}

		foreach(Transform item in taskPapreListQuestionMarkGroup.transform)
		{
			taskPapreListQuestionMarks.Add(item.gameObject);
		}



		foreach(Transform item in taskPapreListCrossesGroup.transform)
		{
			taskPapreListCrosses.Add(item.gameObject);
		}

		foreach(GameObject item in taskPapreListDashes)
		{
			item.transform.localScale = new Vector3(0f,0f,0f);
		}
		
		foreach(GameObject item in taskPapreListQuestionMarks)
		{
			item.transform.localScale = new Vector3(0f,0f,0f);
		}

		foreach(GameObject item in taskPapreListCrosses)
		{
			item.transform.localScale = new Vector3(0f,0f,0f);
		}

		

		showTask();
	}


	/// <summary>
	/// The first call plays a chained reveal: each task good scales to 1.8 in 0.4 s with a pop, and
	/// its writing grows; the voice line plays after the second good if loaded. Indices 0 to 4
	/// require five task goods and writings. Later calls, made every ShowingTask frame, wait for
	/// the chain to end and a tap.
	/// </summary>
	private void showTask()
	{
		if(!isTaskStarted)
		{
			
			isTaskStarted=true;

			taskPaperListGameobject.transform.localPosition = new Vector3(0f,0f,0f);
			taskMomGameobject.transform.localPosition = new Vector3(0f,0f,0f);
			AudioController.PlayStream(GameManager.Instance.environmentAudioSource,bubblePopAudioClip);
			taskGoodsList[0].transform.DOScale(new Vector3(1.8f,1.8f,1.8f),0.4f).SetEase(Ease.OutBack).OnComplete(()=>
			{
				AudioController.PlayStream(GameManager.Instance.environmentAudioSource,bubblePopAudioClip);

				taskPapreListWritings[0].transform.DOScale(new Vector3(1.6f,1.6f,1f),0.2f);
					
					taskGoodsList[1].transform.DOScale(new Vector3(1.8f,1.8f,1.8f),0.4f).SetEase(Ease.OutBack).OnComplete(()=>
					{
						AudioController.PlayStream(GameManager.Instance.environmentAudioSource,bubblePopAudioClip);
							if(LanguageAudio.Instance.GetSoundByName("We have 5 things on the list",true)!=null)
							{
								AudioController.PlayStream(GameManager.Instance.speachWellDone,LanguageAudio.Instance.GetSoundByName("We have 5 things on the list",true));
							}

						
							taskPapreListWritings[1].transform.DOScale(new Vector3(1.6f,1.6f,1f),0.2f);
							
							taskGoodsList[2].transform.DOScale(new Vector3(1.8f,1.8f,1.8f),0.4f).SetEase(Ease.OutBack).OnComplete(()=>
							{
								AudioController.PlayStream(GameManager.Instance.environmentAudioSource,bubblePopAudioClip);

								taskPapreListWritings[2].transform.DOScale(new Vector3(1.6f,1.6f,1f),0.2f);
								
								taskGoodsList[3].transform.DOScale(new Vector3(1.8f,1.8f,1.8f),0.4f).SetEase(Ease.OutBack).OnComplete(()=>
								{
									AudioController.PlayStream(GameManager.Instance.environmentAudioSource,bubblePopAudioClip);

									taskPapreListWritings[3].transform.DOScale(new Vector3(1.6f,1.6f,1f),0.2f);
									taskGoodsList[4].transform.DOScale(new Vector3(1.8f,1.8f,1.8f),0.4f).SetEase(Ease.OutBack).OnComplete(()=>
									{
										
										taskPapreListWritings[4].transform.DOScale(new Vector3(1.6f,1.6f,1f),0.2f);
										isTaskCompleted = true;
										
									});							
								});							
							});						
					});				
			});
		}
		else
		{
			if(isTaskCompleted)
			{
				// && binds tighter than ||, so this is a mouse press, or at least one touch whose
				// first touch just began.
				if(Input.GetMouseButtonDown(0) || (Input.touchCount > 0) && (Input.touches[0].phase == TouchPhase.Began))
				{
						initPlayersAnimators();

						pauseGUI.SetActive(true);
						speedUpButton.SetActive(true);
						speedDownButton.SetActive(true);
						for(int i = 0; i < taskGoodsList.Count;i++)
						{
							taskGoodsList[i].transform.parent = taskGoodsPlaceholdersList[i].transform;
							taskGoodsList[i].transform.DOLocalMove(new Vector3(0f,0f,0f),0.5f);
							taskGoodsList[i].transform.DORotate(new Vector3(0f,0f,0f),0.5f);
							// Playing starts when these 0.5 s scale tweens finish, so Process
							// keeps calling showTask until then.
							taskGoodsList[i].transform.DOScale(new Vector3(1f,1f,1f),0.5f).OnComplete(()=>
							{													
								gameState = GameStates.Playing;
							});							
						}

						foreach (GoodController good in Instance.allGoodsList)
						{
							if (good!=null)
							{	
							good.GetComponent<Collider2D>().enabled = true;
							}
						}

						taskPaperListGameobject.transform.DOMoveY(-20f,0.3f);
						taskMomGameobject.transform.DOMoveY(-20f,0.3f);
				}
			}
		}
	}

	/// <summary>
	/// Puts the task goods on the result sheet at zero scale. Then it appends the first trolley
	/// good whose name matches no task good as a sixth entry; for example, four listed goods and a
	/// toy gives the toy a slot and a cross. Inputs, trolley and shelf colliders are disabled, and
	/// the sheet slides in.
	/// </summary>
	public void initResult()
	{
		foreach(Transform placeholder in resultPapreListPlaceholderGroup.transform)
		{
			resultPapreListPlaceholders.Add(placeholder.gameObject);
		}

		for(int i = 0; i < taskGoodsList.Count; i++)
		{
			taskGoodsList[i].transform.parent = resultPapreListPlaceholders[i].transform;
			taskGoodsList[i].transform.localPosition = new Vector3(0f,0f,0f);
			taskGoodsList[i].transform.Rotate(new Vector3(0f,0f,0f));
			taskGoodsList[i].transform.localScale = new Vector3(0f,0f,0f);
		}

		GoodController additionalobj;

		for(int i=0;i<TrolleyController.Instance.goodsInTrolley.Count;i++)
		{
			additionalobj = TrolleyController.Instance.goodsInTrolley[i];
			foreach(GoodController item in taskGoodsList)
			{
				if(item.name == TrolleyController.Instance.goodsInTrolley[i].name)
				{
					additionalobj = null;
					break;
				}
			}

			if(additionalobj != null)
			{
				taskGoodsList.Add(additionalobj);
				break;
			}
			
		}
		
		hideGoToChekOutButton();
		MomTransform.gameObject.SetActive(false);
		foreach(GameObject item in taskPapreListWritings)
		{
			item.transform.localScale = new Vector3(0f,0f,0f);
		}

		pauseGUI.SetActive(false);
		TrolleyController.Instance.GetComponent<Collider2D>().enabled = false;
			playersAnimators[3].enabled = false;

		foreach (GoodController good in allGoodsList)
		{
			if (good!=null)
			{	
			good.GetComponent<Collider2D>().enabled = false;
			}
		}
		
		taskPaperListGameobject.transform.DOLocalMove(new Vector3(0f,0f,0f),0.4f);
		taskMomGameobject.transform.DOLocalMove(new Vector3(0f,0f,0f),0.4f);
		// After the task GUI lifts, every trolley good is parked on a result placeholder at zero
		// scale on the interface layer; there must be as many placeholders as trolley goods.
		taskGUI.transform.DOMoveY(10,0.3f).OnComplete(() =>
		{

			for(int i = 0; i < TrolleyController.Instance.goodsInTrolley.Count;i++)
			{
				TrolleyController.Instance.goodsInTrolley[i].transform.parent = resultPapreListPlaceholders[i].transform;
					TrolleyController.Instance.goodsInTrolley[i].transform.localPosition = new Vector3(0f,0f,0f);
					TrolleyController.Instance.goodsInTrolley[i].transform.Rotate(0f,0f,0f);
					TrolleyController.Instance.goodsInTrolley[i].transform.localScale = new Vector3(0f,0f,0f);
					TrolleyController.Instance.goodsInTrolley[i].GetComponent<SpriteRenderer>().sortingLayerName = "interface";
					TrolleyController.Instance.goodsInTrolley[i].GetComponent<SpriteRenderer>().sortingOrder = 4;
			}
		});

		PayingController.Instance.MoneyGUI.transform.DOLocalMoveY(PayingController.Instance.MoneyGUI.transform.position.y-3f,0.8f).SetEase(Ease.OutBack);
        
		dadController.stand();
		peppaController.stand();
		georgeController.stand();

		speedUpButton.SetActive(false);
		speedDownButton.SetActive(false);
	}



	


	/// <summary>
	/// First call reveals slots 0 to 4 in a 0.4 s chain. Each slot gets a dash and a goal if the
	/// trolley has a good of that name, otherwise a cross and a fail. A sixth entry always adds a
	/// cross and a fail. Once complete, the next frame sets GameOver and slides in the final GUI.
	/// </summary>
	private void showResult()
	{
		if(!isResultStarted)
		{
			int count = taskGoodsInTrolleyCount;

			isResultStarted=true;

			finalGui.GetComponent<Alignment>().SetAlignment();

			AudioController.PlayStream(GameManager.Instance.environmentAudioSource,bubblePopAudioClip);
			taskGoodsList[0].transform.DOScale(new Vector3(1.8f,1.8f,1.8f),0.4f).SetEase(Ease.OutBack).OnComplete(()=>
			{
				AudioController.PlayStream(GameManager.Instance.environmentAudioSource,bubblePopAudioClip);
				if(isCompleteTask(0))
				{
					taskPapreListDashes[0].transform.DOScale(new Vector3(2f,2f,2f),0.3f);
					resultGoals++;
				}
				else
				{
					taskPapreListCrosses[0].transform.DOScale(new Vector3(2f,2f,2f),0.3f);
					resultFails++;

				}

				taskGoodsList[1].transform.DOScale(new Vector3(1.8f,1.8f,1.8f),0.4f).SetEase(Ease.OutBack).OnComplete(()=>
				{
					AudioController.PlayStream(GameManager.Instance.environmentAudioSource,bubblePopAudioClip);
					if(isCompleteTask(1))
					{
						taskPapreListDashes[1].transform.DOScale(new Vector3(2f,2f,2f),0.3f);
						resultGoals++;
					}
					else
					{
						
						taskPapreListCrosses[1].transform.DOScale(new Vector3(2f,2f,2f),0.3f);
						resultFails++;
					}

					taskGoodsList[2].transform.DOScale(new Vector3(1.8f,1.8f,1.8f),0.4f).SetEase(Ease.OutBack).OnComplete(()=>
					{
					AudioController.PlayStream(GameManager.Instance.environmentAudioSource,bubblePopAudioClip);
						if(isCompleteTask(2))
						{
							taskPapreListDashes[2].transform.DOScale(new Vector3(2f,2f,2f),0.3f);
							resultGoals++;
						}
						else					
						{							
							taskPapreListCrosses[2].transform.DOScale(new Vector3(2f,2f,2f),0.3f);
							resultFails++;
						}

						taskGoodsList[3].transform.DOScale(new Vector3(1.8f,1.8f,1.8f),0.4f).SetEase(Ease.OutBack).OnComplete(()=>
						{
						AudioController.PlayStream(GameManager.Instance.environmentAudioSource,bubblePopAudioClip);
							if(isCompleteTask(3))
							{
								taskPapreListDashes[3].transform.DOScale(new Vector3(2f,2f,2f),0.3f);
								resultGoals++;
							}
							else
							{
								taskPapreListCrosses[3].transform.DOScale(new Vector3(2f,2f,2f),0.3f);
								resultFails++;

							}

							taskGoodsList[4].transform.DOScale(new Vector3(1.8f,1.8f,1.8f),0.4f).SetEase(Ease.OutBack).OnComplete(()=>
							{
								if(isCompleteTask(4))
								{
									taskPapreListDashes[4].transform.DOScale(new Vector3(2f,2f,2f),0.3f);
									resultGoals++;
								}
								else
								{
									taskPapreListCrosses[4].transform.DOScale(new Vector3(2f,2f,2f),0.3f);
									resultFails++;

								}

								if(taskGoodsList.Count == 6)
								{
									if(taskGoodsList[5] != null)
									{
										taskGoodsList[5].transform.parent = resultPapreListPlaceholders[5].transform;
										taskGoodsList[5].transform.localPosition = new Vector3(0f,0f,0f);
										taskGoodsList[5].transform.localScale = new Vector3(0f,0f,0f);
										taskGoodsList[5].transform.Rotate(new Vector3(0f,0f,0f));
										taskGoodsList[5].transform.DOScale(new Vector3(1.8f,1.8f,1.8f),0.4f).SetEase(Ease.OutBack).OnComplete(()=>
										{
											taskPapreListCrosses[5].transform.DOScale(new Vector3(2f,2f,2f),0.3f).SetEase(Ease.OutBack).OnComplete(()=>
											{
												AudioController.PlayStream(GameManager.Instance.environmentAudioSource,bubblePopAudioClip);
											});
											resultFails++;
											isResultCompleted = true;
										});
									}	
								}
								else
								{
									isResultCompleted = true;
								}
							});
						});	
					});	
				});	
			});
		}
		else if (isResultCompleted)
		{	
			gameState = GameStates.GameOver;

			if(resultGoals == 5 && resultFails == 0)
			{
				AudioController.PlayStream(GameManager.Instance.environmentAudioSource,applauseAudioClip);
				AudioController.PlayStream(GameManager.Instance.speachWellDone,LanguageAudio.Instance.GetSoundByName("Well Done",true));				
			}
			
			finalGui.transform.DOLocalMoveY(2.6f,1f);
		}


	}


	//CheckOut
	float dist()
	{
		return gameBounds.transform.position.x-peppaTranasform.position.x;
	}

	/// <summary>
	/// Compares payed with price. Exact: money is locked, sounds play, the panel turns green with
	/// "=", and two chained fades swap the paying view for the shop view. One second after that,
	/// ShowingResult begins with initResult. Below the price the panel turns yellow with "&lt;",
	/// above it red with "&gt;".
	/// </summary>
	public void updateCheckOutPayed()
	{
		PayingController.Instance.payingGUIPayedMesh.text = payed.ToString();
		if(payed == price)
		{
			foreach(MoneyController item in PayingController.Instance.allMoney)
			{
				item.GetComponent<Collider2D>().enabled=false;
			}
			
			AudioController.PlayStream(GameManager.Instance.speachWellDone,LanguageAudio.Instance.GetSoundByName("Well Done",true));
			AudioController.PlayStream(GameManager.Instance.peppaAudioSource, applauseAudioClip);

			PayingController.Instance.payingPayedAndPriceBG.color = Color.green;
			PayingController.Instance.payingSignMesh.text = "=";

			GameManager.Instance.fadeScreen.SetActive(true);

			Callback peppaAppears = ()=>
			{
				ShoppingGame.SetActive(true);
				PayingGame.SetActive(false);
				finalGui.GetComponent<Alignment>().SetAlignment();
				AdmobManager.Instance.ShowBanner();
				Callback backgroundAppears = () =>
				{
					GameManager.Instance.fadeScreen.SetActive(false);
					DOVirtual.DelayedCall(1f,()=>
					{
						gameState = PlaygroundController.GameStates.ShowingResult;
						initResult();
					});
				};

				GEffects.Fade(GameManager.Instance.fadeScreen,1f,1f,0f,0f,null,backgroundAppears);
			};

			GEffects.Fade(GameManager.Instance.fadeScreen,1f,0f,1f,0f,null,peppaAppears);
		}
		else if(payed < price)
		{
			payingPayedAndPriceBG.color = Color.yellow;
			PayingController.Instance.payingSignMesh.text = "<";
		}
		else if(payed > price)
		{
			payingPayedAndPriceBG.color = Color.red;
			PayingController.Instance.payingSignMesh.text = ">";
		}

	}
	
	private void CheckOutScene()
	{
	}

	/// <summary>
	/// Matches by name against the trolley, since task entries are copies.
	/// </summary>
	private bool isCompleteTask(int taskIndex)
	{
		foreach(GoodController good in TrolleyController.Instance.goodsInTrolley)
		{
			if(taskGoodsList[taskIndex].name == good.name)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Marker x is 12.5 minus 12.5 times the remaining fraction. With maxScaleDist 100 and dist 40
	/// that is 12.5 - 5 = 7.5. Past 9, reached when under 28% of the distance remains, the scale
	/// animator starts; initGUI is where it is turned off again.
	/// </summary>
	private void updateGameScale()
	{

		scalePeppa.transform.localPosition = new Vector3(maxPeppaDist-(dist()/maxScaleDist)*maxPeppaDist, 0f, -0.01f);
		if(scalePeppa.transform.localPosition.x > 9f)
		{
			GameScaleAnimator.enabled = true;
		}


	}

	/// <summary>
	/// Clears the marker lists and flags so the next round's showTask and showResult start fresh
	/// chains.
	/// </summary>
	private void releaseTaskResultScene()
	{
		taskPapreListDashes.Clear();
		taskPapreListQuestionMarks.Clear();
		taskPapreListCrosses.Clear();

		isTaskCompleted = false;
		isTaskStarted = false;
		isResultCompleted = false;
		isResultStarted = false;
	}

	


	/// <summary>
	/// Calls playCheckoutBeep by name after 2 s and then every 2 s; Release cancels it by the same
	/// name, so each Init has one running repeat.
	/// </summary>
	private void createCheckOutBeep()
	{
		InvokeRepeating("playCheckoutBeep",2.0f,2.0f);
	}

    /// <summary>
    /// While a bill is held it follows the touch. The drag ends when no finger, or more than one,
    /// is down. Outside the plate the bill goes back and its value is subtracted if it was counted.
    /// On the plate a drop sound plays and the value is added once, so moving a bill within the
    /// plate does not double count. For example, price 7, 5 paid, a 2 dropped gives 7 and success.
    /// </summary>
    private void updateActiveBill()
    {
		
        
		if(isBillCaptured)
		{
			if(activeBill != null)
			{
				activeBill.gameObject.transform.position = new Vector3(InputManager.Instance.GetTouchPosition().x,InputManager.Instance.GetTouchPosition().y,0f);
			}			
			if(Input.touchCount == 0 || (Input.touchCount >1))
			{
				isBillCaptured = false;
				activeBill.GetComponent<Collider2D>().enabled = true;
				if(!payingPlate.GetComponent<Collider2D>().OverlapPoint(InputManager.Instance.GetTouchPosition()))
				{
					activeBill.moveBack();
					if(isBillOnThePlate(activeBill))
						{
							payed -= activeBill.value;
							PayingController.Instance.payingGUIPayedMesh.text = payed.ToString();
							moneyOnThePlate.Remove(activeBill);
						}
						activeBill= null;
				}
				else
				{
					if(activeBill.value == 1 || activeBill.value == 2)
					{
						AudioController.PlayStream(GameManager.Instance.environmentAudioSource,coinDropsAudioClips[UnityEngine.Random.Range(0,coinDropsAudioClips.Count)]);
					}
					else
					{
						AudioController.PlayStream(GameManager.Instance.environmentAudioSource,billCountAudioClips[UnityEngine.Random.Range(0,billCountAudioClips.Count)]);
					}
					if(!isBillOnThePlate(activeBill))
					{
						payed += activeBill.value;
						PayingController.Instance.payingGUIPayedMesh.text = payed.ToString();
						moneyOnThePlate.Add(activeBill);
					}
					activeBill = null;
				}
				updateCheckOutPayed();
			}
			
		}
    }

	/// <summary>
	/// Uses Equals, which for these objects is reference identity, so two bills of the same value
	/// still count separately.
	/// </summary>
	private bool isBillOnThePlate(MoneyController bill)
	{
		foreach(MoneyController item in moneyOnThePlate)
		{
			if(item.Equals(bill))
			{
				return true;
			}
		}
		return false;
	}
	

	/// <summary>
	/// Beeps only with sounds enabled, in Playing, and once the marker is past the same x of 9 that
	/// starts the scale animator.
	/// </summary>
	void playCheckoutBeep () 
	{
		if(AudioController.IsSoundsEnabled() == true)
		{
			if(scalePeppa.transform.localPosition.x > 9f && gameState == GameStates.Playing)
			{
				
			AudioController.PlayStream(GameManager.Instance.environmentAudioSource,checkOutBeepSound);
			}
		}
	}
	


	/////// BASECONTROLLER




	public override void Init()
		{
			

			// The previous language clips are released before LanguageAudioInit preloads this
			// game's good and speech clips.
			LanguageAudio.Instance.ReleaseLanguageSounds();
			LanguageAudio.Instance.Init();
			LanguageAudioInit();		

			

			ShoppingGame.SetActive(true);
			PayingGame.SetActive(false);
			isBillCaptured = false;
			moneyOnThePlate.Clear();
			
			gameSpeed = 2.0f;
			resultGoals = 0;
			resultFails = 0;
			taskGoodsInTrolleyCount = 0;

			// ShowingTask makes Process call showTask every frame; initTaskScene below makes the
			// first call, which starts the reveal.
			gameState = GameStates.ShowingTask;
			shop.transform.position = new Vector3(0,0,0);

			AudioController.SetMusicVolume(0.3f);
			TrolleyController.Instance.init();
			// Order matters: shelves and their goods first, then the task list from those shelves,
			// then the clones and checkout, then the helper lists, which index shelves up to 12.
			initShelves();

			createTaskList();
			addExtraShelves();
			locateCheckOut();
			createCheckOutBeep();
			
			createDadList();
			createGeorgeList();

			
			
			
			// initGUI measures maxScaleDist from the final gameBounds, so it comes after
			// addExtraShelves.
			initGUI();
			initTaskScene();

			AudioController.PlayMusic(GameManager.Instance.music,music[UnityEngine.Random.Range(0,music.Count)],true);

			
			cashierController.animator.SetBool("GameOver",false);
			cashierController.animator.enabled = true;

			AdmobManager.Instance.LoadInterstitial();
			AdmobManager.Instance.ShowBanner();
		}

		/// <summary>
		/// Undoes Init: stops the beep repeat, resets the HUD, destroys shelves, shelf goods and
		/// task copies, clears the lists and releases the trolley and task flags.
		/// </summary>
		public override void Release()
		{

			
			cashierController.animator.SetBool("GameOver",false);
			isCheckOutButtonAppeared = false;
			releaseGUI();
			// Without this, each new Init would add another two-second beep repeat.
			CancelInvoke("playCheckoutBeep");
			GoToCheckOutbutton.GetComponent<Animator>().enabled = false;
			
		

			print("release");

			shop.transform.position = new Vector3(0,0,0);

			

            //shelves
            foreach (ShelveController item in shelves)
            {
                Destroy(item.gameObject);
            }
            shelves.Clear();

            foreach (GoodController item in allGoodsList)
            {
				if(item!=null)
				{
					Destroy(item.gameObject);
				}
                
            }
            allGoodsList.Clear();

			foreach(GoodController item in taskGoodsList)
			{
				Destroy(item.gameObject);
			}

			animatedObjects.Clear();
			taskGoodsList.Clear();
			
			dadTaskList.Clear();
			georgeTaskList.Clear();
			releasePlayersAnimators();
			

			TrolleyController.Instance.release();
			releaseTaskResultScene();

		}

		public override void Process()
		{
			// A pending back request sends the game to the menu and skips state work for this
			// frame.
			if(GameManager.Instance.IsLayoutBack)
			{
				GameManager.Instance.IsLayoutBack = false;
				GameManager.Instance.LayoutTransition(GameManager.Scenes.Menu);
				return;
			}

            switch (gameState)
            {
                case GameStates.Playing:
                    updateCameraMovement();
					updateDad();
					updateGeorge();					
                    updateGameScale();
                    break;
                case GameStates.Paused:
                    break;               
                case GameStates.ShowingTask:
                    showTask();
                    break;

                case GameStates.ShowingResult:
                    showResult();
                    break;
                case GameStates.CheckOutAnimatoin:
                    break;
                case GameStates.GameOver:
                    break;
                case GameStates.Paying:
                    updateActiveBill();
                    break;
                default:
                    break;
            }
        }

}
