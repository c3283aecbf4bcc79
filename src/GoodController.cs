/*
 * Handles one good: picking its sprite from its shelf, reacting to taps, and tweening it between
 * shelf and trolley. init must run after parentShelve is set; it records the current parent as
 * originPlaceHolder and picks a random sprite when none is assigned. Tapping a heap spawns a
 * single-item copy under the heap and flies the copy, while a non-heap good leaves allGoodsList
 * and flies itself. Both paths check the task list, pop the task dash, count a first-time task
 * match and call checkIfTaskComplete. moveToFreePlacHolder adds the flying good to animatedObjects
 * and moveBackOnShelve removes it when the return tween ends.
 */
using UnityEngine;
using DG.Tweening;

public class GoodController : InputBase
{
	
	/// <summary>
	/// Must be set before init; when null, init leaves isHeap false and the sprite untouched.
	/// </summary>
	public ShelveController parentShelve { get; set; }
	public Transform originPlaceHolder { get; private set; }
	/// <summary>
	/// True for Fruits, Vegetables and Bottles shelves, where a tap spawns a copy instead of moving
	/// this object.
	/// </summary>
	public bool isHeap { get; private set; }
	public bool isShelvePiece;

	public SpriteRenderer spriteRenderer { get ; private set; }
	public BoxCollider2D boxCollder2d { get ; private set; }

	void Awake()
	{
		// Cached here so the renderer exists before init runs; init fetches it again and also
		// caches the collider.
		spriteRenderer = GetComponent <SpriteRenderer>();
	}

	public void init()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
		boxCollder2d = GetComponent<BoxCollider2D>();
		// moveBackOnShelve reparents the good to this transform when it returns.
		originPlaceHolder = transform.parent;

		if (parentShelve != null)
		{
			switch (parentShelve.type)
			{
			case PlaygroundController.ShelveTypes.Fruits: 
			case PlaygroundController.ShelveTypes.Vegetables: 
				isHeap = true;
				if (spriteRenderer.sprite == null)
				{
					// The integer Range picks an index from 0 to Count-1, so the list must not be
					// empty.
					spriteRenderer.sprite = parentShelve.goodsHeapsSpritesList[UnityEngine.Random.Range(0,parentShelve.goodsHeapsSpritesList.Count)];
				}
				// Fruits and Vegetables heaps draw at sorting order 0; Bottles keep their existing
				// order.
				spriteRenderer.sortingOrder =0;
				break;
			case PlaygroundController.ShelveTypes.Bottles: 
				isHeap = true;
				if (spriteRenderer.sprite == null)
				{
					spriteRenderer.sprite = parentShelve.goodsHeapsSpritesList[UnityEngine.Random.Range(0,parentShelve.goodsHeapsSpritesList.Count)];
				}
				break;
			case PlaygroundController.ShelveTypes.Garden: 
			case PlaygroundController.ShelveTypes.Toys: 
			case PlaygroundController.ShelveTypes.Shoes:
			case PlaygroundController.ShelveTypes.Other:
			
				isHeap = false;
				if (spriteRenderer.sprite == null)
				{
					spriteRenderer.sprite = parentShelve.goodsSpritesList[UnityEngine.Random. Range(0,parentShelve.goodsSpritesList.Count)];
				}
				break;
			}
		}
	}

	public void freeze()
	{
		
		// DOPause, DOPlay and DOKill act on tweens targeting this transform, pausing, resuming or
		// ending a flight in progress.
		transform.DOPause();
	}

	public void defrost()
	{
		transform.DOPlay();

	}

	public void killTweens()
	{
		
		transform.DOKill();
	}

	public void desrtoy()
	{
		Destroy (gameObject);
	}

	//after sprite set up to a collider, collider adjust sprite size
	public void adjustColliderSize()
	{		
		// The box takes the sprite's bounds size and a zero offset, so it sits centred on the
		// object's origin.
		boxCollder2d.size = spriteRenderer.sprite.bounds.size;
		boxCollder2d.offset = Vector2.zero;

	}

	/// <summary>
	/// Acts on obj rather than on this; rotation and position both take half a second.
	/// </summary>
	public void moveBackOnShelve(GoodController obj)
	{

		if (obj != null)
		{
			obj.transform.parent =  obj.originPlaceHolder.transform;
			// An exception from DORotate is only printed, so the move below still runs.
			try {
				obj.transform.DORotate (Vector3.zero, 0.5f, RotateMode.Fast);
			}
				catch
			{
				print ("DoTween error!!!!");
			}
			// Copies spawned from a heap carry the "heap" tag and are destroyed on arrival, since
			// the heap itself stays on the shelf.
			if (obj.tag == "heap")
			{
				obj.transform.DOLocalMove(Vector3.zero,0.5f).OnComplete(()=>
				{
					// Removes the first matching entry, the one moveToFreePlacHolder added for
					// this flight.
					for (int i =0;i< PlaygroundController.Instance.animatedObjects.Count;i++)
					{
						if (PlaygroundController.Instance.animatedObjects[i].Equals(obj))
						{
							PlaygroundController.Instance.animatedObjects.RemoveAt (i);
							break;
						}
					}
					Destroy(obj.gameObject);
				});

			}
			else
			{				
				obj.transform.DOLocalMove(Vector3.zero,0.5f).OnComplete(()=>
				{
					for (int i =0;i< PlaygroundController.Instance.animatedObjects.Count;i++)
					{
						if (PlaygroundController.Instance.animatedObjects[i].Equals(obj))
						{
							PlaygroundController.Instance.animatedObjects.RemoveAt (i);
							break;
						}
					}
					// Sorting order and collider come back only after landing, so the good cannot
					// be tapped mid-flight.
					obj.spriteRenderer.sortingOrder = 2;
					obj.boxCollder2d.enabled = true;
				});
				// Rejoins allGoodsList at once, before the tween finishes.
				PlaygroundController.Instance.allGoodsList.Add (obj);
			}
		}
	}
	
	public void moveToFreePlacHolder(GoodController obj)
	{

		// Stays off for the flight; only moveBackOnShelve turns it on again.
		obj.boxCollder2d.enabled = false;

		Transform place = TrolleyController.Instance.getFreePlaceHolder (obj).transform;

		obj.transform.parent = place.transform;

		// A holder named "EXTRA" is not a real slot: the good is not added to the trolley and
		// flies back after landing.
		if (place.name!="EXTRA")
		{
			TrolleyController.Instance.addToTrolley(obj);

		}

		PlaygroundController.Instance.animatedObjects.Add (obj);
		
		// Random spin from -180 to 179 degrees over one second.
		obj.transform.DORotate(new Vector3(0,0,UnityEngine.Random.Range(-180,180)),1);
		//location and rotation
		obj.transform.position = new Vector3 (obj.transform.position.x, obj.transform.position.y, place.transform.position.z);

				obj.transform.DOMoveX (place.position.x,1);

				// Arc: rises one unit above this object's position (the heap when a copy flies) in
				// 0.5s, then falls with InBack over 0.5s while x moves over the full second.
				obj.transform.DOMoveY (transform.position.y + 1, 0.5f).OnComplete (()=> {
						obj.transform.DOMoveY(place.position.y,0.5f).SetEase(Ease.InBack).OnComplete(()=>
						{

							// On landing the trolley dips 0.1 and returns in 0.04s each, with the
							// hit sound between.
							TrolleyController.Instance.transform.DOLocalMoveY (-0.1f,0.04f).OnComplete(()=>
							{
								AudioController.PlaySound(PlaygroundController.Instance.trolleeyHitAudioClip);
								TrolleyController.Instance.transform.DOLocalMoveY (0f,0.04f).OnComplete(()=>
								{
									if (obj.transform.parent.gameObject.name == "EXTRA" )
									{
										moveBackOnShelve (obj);
									}
								});

							});

						});
				});

		// Order 4 keeps the flying good drawn above shelf goods at order 0 or 2.
		obj.GetComponent<SpriteRenderer>().sortingOrder = 4;
	}


	


	public override bool OnTouchDown (Vector2 point)
	{
		// The good's name is the sound key; speech plays only for goods not already in the
		// trolley.
		bool isAlreadyInTrolley = false;
		foreach (GoodController itemInTrolley in TrolleyController.Instance.goodsInTrolley)
		{
			if (this.Equals(itemInTrolley))
			{
				isAlreadyInTrolley = true;
				break;
			}
		}

		if (!isAlreadyInTrolley)
		{
			AudioController.PlayStream(GameManager.Instance.speach,LanguageAudio.Instance.GetSoundByName(name));
		}
		if ((PlaygroundController.Instance.gameState == PlaygroundController.GameStates.Playing)
		    || (PlaygroundController.Instance.gameState == PlaygroundController.GameStates.PlayingOpenUi))
		{
			if (PlaygroundController.Instance.isTouchEnabled)
			{
				touchAction();
			}
		}

		// Returns true in every case, whether or not the tap moved anything.
		return true;
	}

	public void touchAction()
	{

		// The full popup scales to 1.5 in 0.2s, then back to 0 after a 0.3s delay; execution
		// continues afterwards.
		if (!TrolleyController.Instance.isHasRoom()&&(!TrolleyController.Instance.isUiOpened))
		{
			PlaygroundController.Instance.fullGui.SetActive(true);

			PlaygroundController.Instance.fullGui.transform.DOScale(new Vector3(1.5f,1.5f,1),0.2f).SetEase (Ease.OutBack).OnComplete(()=>{
				PlaygroundController.Instance.fullGui.transform.DOScale(new Vector3(0,0,1),0.2f).SetDelay(0.3f);
			});
		}

		//if in trolley
		if (TrolleyController.Instance.isUiOpened)
		{
			// With the trolley UI open, a tap only frees this good's slot and plays the throw-away
			// sound.
			TrolleyController.Instance.freePlaceHolder(this);
			AudioController.PlayStream( GameManager.Instance.environmentAudioSource ,
			                           PlaygroundController.Instance.throwAwayAudioClip);
			return;
		}

		if (TrolleyController.Instance.goodsInTrolley.Count == 0 )
		{
			// The trolley's collider is turned on 0.4s after its first good is sent.
			DOVirtual.DelayedCall(0.4f, () =>
			                      {
				TrolleyController.Instance.GetComponent<Collider2D>().enabled = true;
			});
		}

		//if good is heap
		if ( isHeap)
		{
			//spawn new item
			GameObject obj =  Instantiate(PlaygroundController.Instance.goodPrefab,transform.position,transform.rotation);
			GoodController goodContStart = obj.GetComponent<GoodController>();
			// Parented to the heap, so init records the heap as the copy's originPlaceHolder and
			// moveBackOnShelve returns it there.
			obj.transform.parent = this.gameObject.transform;

			             goodContStart.init();
			//if sprite from heap sprites 
			//get sprite from shelve
			foreach ( Sprite s in parentShelve.GetComponent<ShelveController>().goodsSpritesList)
			{
				// The single-item sprite is found by matching the heap sprite's name; if nothing
				// matches, the copy stays under the heap and does not fly.
				if( spriteRenderer.sprite.name == s.name)
				{
					goodContStart.spriteRenderer.sprite = s;
			

					goodContStart.adjustColliderSize();
					//sprite item is added to trolley
					obj.name = goodContStart.spriteRenderer.sprite.name;
					obj.tag = "heap";
		
					for (int i =0;i <PlaygroundController.Instance.taskGoodsList.Count;i++)
					{
						
						if (obj.name==PlaygroundController.Instance.taskGoodsList[i].name)
						{
							Vector3 temp = new Vector3(1,1,0);
							// The dash pop, praise and count happen only while the trolley has
							// room.
							if (TrolleyController.Instance.isHasRoom())
							{

								bool isAlreadyInTrolley = false;
								PlaygroundController.Instance.taskDashesList[i].transform.DOScale(Vector3.one,0.4f).SetEase(Ease.OutBack);

								// This runs before the copy is added to the trolley, so a name
								// already there means no praise or count and each task good counts
								// once.
								foreach (GoodController item in TrolleyController.Instance.goodsInTrolley)
								{
									if (item != null)
									{
										if (obj.name == item.name)
										{
											isAlreadyInTrolley = true;
											
										}
									}
								}
								if (!isAlreadyInTrolley)
								{
									DOVirtual.DelayedCall(1,()=>
									                      {
										AudioController.PlayStream(GameManager.Instance.speachWellDone,LanguageAudio.Instance.GetSoundByName("Well Done"));
									});
									// The count rises once per task entry with this name.
									foreach (GoodController item in PlaygroundController.Instance.taskGoodsList)
									{
										if (item != null)
										{
											if (item.name == obj.name)
											{
												PlaygroundController.Instance.taskGoodsInTrolleyCount++;
												
												PlaygroundController.Instance.checkIfTaskComplete();
											}
										}
									}
								}
							}
							// The task icon grows to 3 over 0.5s and returns to (1,1,0); i still
							// holds the matching index because the loop breaks right after.
							PlaygroundController.Instance.taskGoodsList[i].transform.DOScale(new Vector3(3,3,0),0.5f).OnComplete(()=>
							                                                                                                    {
								PlaygroundController.Instance.taskGoodsList[i].transform.DOScale (temp,0.5f);
							});
							break;
						}
					}

					
					moveToFreePlacHolder(goodContStart);
					return;
				}
			}
		}
				//else item is in supermarket				 
		else
		{
			for (int i =0;i <PlaygroundController.Instance.taskGoodsList.Count;i++)
			{
				if (gameObject.name==PlaygroundController.Instance.taskGoodsList[i].name)
				{
					Vector3 temp = new Vector3(1,1,0);
					if (TrolleyController.Instance.isHasRoom())
					{
						bool isAlreadyInTrolley = false;
						PlaygroundController.Instance.taskDashesList[i].transform.DOScale(Vector3.one,0.4f).SetEase(Ease.OutBack);
						foreach (GoodController item in TrolleyController.Instance.goodsInTrolley)
						{
							if (item != null)
							{
								if (gameObject.name == item.name)
								{
									isAlreadyInTrolley = true;
									break;
								}
							}
						}
						if (!isAlreadyInTrolley)
						{
							DOVirtual.DelayedCall(1,()=>
							                      {
								AudioController.PlayStream(GameManager.Instance.speachWellDone,LanguageAudio.Instance.GetSoundByName("Well Done"));
							});
							foreach (GoodController item in PlaygroundController.Instance.taskGoodsList)
							{
								if (item.name == this.name)
								{
									PlaygroundController.Instance.taskGoodsInTrolleyCount ++;
									PlaygroundController.Instance.checkIfTaskComplete();
								}
							}
						}
					}
					
					PlaygroundController.Instance.taskGoodsList[i].transform.DOScale(new Vector3(3,3,0),0.5f).OnComplete(()=>
					                                                                                                    {
						PlaygroundController.Instance.taskGoodsList[i].transform.DOScale (temp,0.5f);
					});
					break;
				}
			}
			// Single goods leave allGoodsList before flying; moveBackOnShelve adds them back.
			PlaygroundController.Instance.removeObjectFromList(this,PlaygroundController.Instance.allGoodsList);

			moveToFreePlacHolder(this);
			return;
		}

	}

}
