/*
 * Manages the shopping trolley. Goods placed in it are parented to randomly chosen slot objects,
 * and a touch on the trolley toggles a UI view in which the goods fly to fixed UI slots while the
 * world is frozen. Slots move between freePlaceHolders and filledPlaceHolders as goods arrive and
 * leave, and removing a good also lowers the playground's task counter. init must run first
 * because it builds every slot list from the two placeholder groups, and release destroys the
 * goods and empties those lists. All motion uses DOTween, so tweens are paused or killed before
 * goods are moved again.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class TrolleyController : InputBase 
{
    public static TrolleyController Instance;

    public List<GoodController> goodsInTrolley;
    public GameObject placeholdersGroup;
    public GameObject trolleyUIPlaceholdersGroup;
    public List<GameObject> trolleyUIPlaceholders;

    public Transform extraPlaceholder;
    

    /// <summary>
    /// freePlaceHolders holds trolley slots without a good and filledPlaceHolders holds the taken
    /// ones, while TrolleyPlaceHolders keeps the full set from init and is used to rebuild the
    /// other two.
    /// </summary>
    private List<GameObject> freePlaceHolders = new List<GameObject>();
    private List<GameObject> filledPlaceHolders = new List<GameObject>();
    private List<GameObject> TrolleyPlaceHolders = new List<GameObject>();

    public bool isNoRoomInTrolley { get; set; }

    public bool isUiOpened { get; private set; }

    /// <summary>
    /// isHasRoom compares against this value, so with six goods inside, the next good goes through
    /// the full-trolley branch of getFreePlaceHolder.
    /// </summary>
    private int maxCapacity = 6;

    //******************************************************************************************
    // MONOBEHAVIOUR
    //******************************************************************************************
    void Awake()
    {
        Instance = this;
    }

    //******************************************************************************************
    // PUBLIC
    //******************************************************************************************

    public void freeze()
    {
        // DOPause keeps each tween so it can resume later. defrost instead kills tweens without
        // completing them, leaving goods where they stopped, and then sends them back to their
        // slots.
        foreach (GoodController item in goodsInTrolley)
        {
            if (item != null)
                item.transform.DOPause();
        }
    }

    public void defrost()
    {
        foreach (GoodController item in goodsInTrolley)
        {
            if (item != null)
                item.transform.DOKill(false);
        }

        moveGoodsFromUIToTrolley();
    }

    /// <summary>
    /// Takes one good out of the trolley. It drops the good from goodsInTrolley, returns its slot
    /// to the free pool, flies it off and destroys it, then lowers the task count for the first
    /// task with the same name. It calls toggleUI once the trolley is empty.
    /// </summary>
    public void freePlaceHolder(GoodController item)
    {
        if (item == null)
            return;

        for (int i = 0; i < goodsInTrolley.Count; i++)
        {
            if (i < goodsInTrolley.Count && goodsInTrolley[i] != null && goodsInTrolley[i].Equals(item))
            {
                goodsInTrolley.RemoveAt(i);
            }
        }

        // The slot is read before reparenting to the playground root, because afterwards it can no
        // longer be reached through the item.
        GameObject placeHolder = item.transform.parent.gameObject;
        item.transform.parent = PlaygroundController.Instance.self.transform;
       
        // Remove returns false for extraPlaceholder or for any slot that is not filled, so only
        // real trolley slots go back to the free pool.
        if (filledPlaceHolders.Remove(placeHolder))
        {
            freePlaceHolders.Add(placeHolder);
        }
       
        

        item.transform.DOLocalMoveX(-10, 0.1f);
        item.transform.DOLocalMoveY(10, 0.1f).OnComplete(() =>
        {
             if (item != null)
                    Destroy(item.gameObject);

             item.boxCollder2d.enabled = true;
        });

        for (int i = 0; i < PlaygroundController.Instance.taskGoodsList.Count; i++)
        {
            // Goods and tasks are matched by name, and the break means only the first matching
            // task entry is updated.
            if (PlaygroundController.Instance.taskGoodsList[i].name == item.name)
            {
                // A zero scale hides this task's dash.
                PlaygroundController.Instance.taskDashesList[i].transform.localScale = new Vector3(0, 0, 0);

                PlaygroundController.Instance.taskGoodsInTrolleyCount -= 1;
                PlaygroundController.Instance.checkIfTaskComplete();
                break;
            }
        }

        if (goodsInTrolley.Count == 0)
        {
            toggleUI();
        }
    }

    /// <summary>
    /// Chooses where a new good goes. If the trolley is full, PopOutFirst evicts the oldest good
    /// and reuses its slot, while PutBack and any other setting return extraPlaceholder. If there
    /// is room but a good with the same name is already inside, extraPlaceholder is returned as
    /// well, so a duplicate never takes a slot.
    /// </summary>
    public GameObject getFreePlaceHolder(GoodController similar)
    {
        if (!isHasRoom())
        {
            switch (PlaygroundController.Instance.TrolleyControl)
            {
                case PlaygroundController.fullTrolleyAction.PopOutFirst:
                    {
                        // The evicted good's slot is handed straight to the newcomer, so it stays
                        // in filledPlaceHolders.
                        GameObject _placeHolder = goodsInTrolley[0].transform.parent.gameObject;
                        goodsInTrolley[0].transform.parent = transform;
                        GoodController temp = goodsInTrolley[0];

                        temp.transform.DOMoveX(-5, 0.5f);
                        temp.transform.DOMoveY(10, 0.5f).OnComplete(() =>
                        {
                            Destroy(temp.gameObject);
                        });
                        goodsInTrolley.RemoveAt(0);
                        return _placeHolder;
                    }
                case PlaygroundController.fullTrolleyAction.PutBack: 
                    {
                        return extraPlaceholder.gameObject;
                    }
                default: 
                    {
                        return extraPlaceholder.gameObject;
                    }
            }

        }

        foreach (GoodController item in goodsInTrolley)
        {
            if (item != null)
            {
                if (similar.name == item.name)
                {
                    return extraPlaceholder.gameObject;
                }
            }
        }

        // The int overload of Random.Range excludes the upper bound: with three free slots, id is
        // 0, 1 or 2.
        int id = Random.Range(0, freePlaceHolders.Count);
        filledPlaceHolders.Add(freePlaceHolders[id]);
        GameObject placeHolder = freePlaceHolders[id];
        freePlaceHolders.RemoveAt(id);
        return placeHolder;
    }

    /// <summary>
    /// A good offered while the trolley holds maxCapacity goods is not recorded.
    /// </summary>
    public void addToTrolley(GoodController obj)
    {
        if (isHasRoom())
        {
            goodsInTrolley.Add(obj);
        }
    }

    public bool isHasRoom()
    {
        return (goodsInTrolley.Count < maxCapacity);
    }

    /// <summary>
    /// Running tweens are killed first so they do not compete with the new moves. Good i flies to
    /// trolleyUIPlaceholders[i] at z = 0, and the interface sorting layer draws it over the UI
    /// background.
    /// </summary>
    public void moveGoodsFromTrolleyToUI()
    {
        foreach (GoodController item in goodsInTrolley)
        {
            if (item != null)
                item.transform.DOKill(false);
        }

        for (int i = 0; i < goodsInTrolley.Count; i++)
        {
            if (goodsInTrolley[i] != null)
            {
                (goodsInTrolley[i].GetComponent<SpriteRenderer>()).sortingLayerName = "interface";

                goodsInTrolley[i].transform.DORotate(Vector3.zero, 0.3f);
                goodsInTrolley[i].transform.DOMove(new Vector3(trolleyUIPlaceholders[i].transform.position.x, trolleyUIPlaceholders[i].transform.position.y, 0), 0.3f);
                PlaygroundController.Instance.CloseTrolleyButton.GetComponent<Collider2D>().enabled = true;
            }
        }
    }

    /// <summary>
    /// Goods are paired with filledPlaceHolders by index, not by the slot each one came from. Goods
    /// beyond filledPlaceHolders.Count stay where they are, and the tilt is an integer from 0 to 69
    /// degrees.
    /// </summary>
    public void moveGoodsFromUIToTrolley()
    {
        for (int i = 0; i < goodsInTrolley.Count; i++)
        {
            if (goodsInTrolley[i] != null)
            {
                if(i < filledPlaceHolders.Count)
                    if (i < goodsInTrolley.Count)
                    if (filledPlaceHolders[i] != null)
                    {
                        goodsInTrolley[i].transform.parent = filledPlaceHolders[i].transform;
                        goodsInTrolley[i].transform.DOLocalMove(Vector3.zero, 0.3f);
                        goodsInTrolley[i].transform.DORotate(new Vector3(0, 0, Random.Range(0, 70)), 0.3f);
                        (goodsInTrolley[i].GetComponent<SpriteRenderer>()).sortingLayerName = "Default";
                    }
            }
        }
    }

    public void setTouchGoodsInTrolley(bool state)
    {
        foreach (GoodController item in goodsInTrolley)
        {
            if (item != null)
                item.GetComponent<Collider2D>().enabled = state;
        }
    }

    /// <summary>
    /// Toggles collision for every good in the playground, whether it is on a shelf or in the
    /// trolley.
    /// </summary>
    public void setTouchAllGoods(bool state)
    {
        foreach (GoodController item in PlaygroundController.Instance.allGoodsList)
        {
            if (item != null)
                item.GetComponent<Collider2D>().enabled = state;
        }
    }

    //******************************************************************************************
    // PRIVATE
    //******************************************************************************************

    private void updateAnimatedList()
    {
        // Walking backwards lets RemoveAt run without shifting entries that have not been visited
        // yet. Only animated objects still in the trolley are kept.
        for (int i = PlaygroundController.Instance.animatedObjects.Count - 1; i >= 0; i--)
        {
            if (!goodsInTrolley.Contains(PlaygroundController.Instance.animatedObjects[i]))
            {
                PlaygroundController.Instance.animatedObjects.RemoveAt(i);
            }
        }
    }

    private void updateTaskList()
    {

        // Dashes are hidden only when the trolley is empty; otherwise they are left as they are.
        if (goodsInTrolley.Count == 0)
        {
            foreach (GameObject obj in PlaygroundController.Instance.taskDashesList)
            {
                obj.transform.localScale = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// Resyncs slot bookkeeping. Filled slots that have no child go back to the free list. If the
    /// good count still differs from the filled count, every list is rebuilt from
    /// TrolleyPlaceHolders, with good i placed in slot i.
    /// </summary>
    private void CheckIfGoodsCountNotEqualPlacehldrs()
    {

        for (int i = 0; i < filledPlaceHolders.Count; i++)
        {
            if (filledPlaceHolders[i].transform.childCount == 0)
            {
                freePlaceHolders.Add(filledPlaceHolders[i]);
                filledPlaceHolders.RemoveAt(i);
            }
        }

        if (goodsInTrolley.Count != filledPlaceHolders.Count)
        {
            filledPlaceHolders.Clear();
            freePlaceHolders.Clear();

            foreach (GameObject item in TrolleyPlaceHolders)
            {
                freePlaceHolders.Add(item);
            }


            for (int i = 0; i < goodsInTrolley.Count; i++)
            {
                print("i=" + i);

                if (goodsInTrolley[i] != null)
                {
                    goodsInTrolley[i].transform.parent = TrolleyPlaceHolders[i].transform;
                    goodsInTrolley[i].transform.DOLocalMove(new Vector3(0, 0, 0), 0.3f);
                    goodsInTrolley[i].transform.DORotate(new Vector3(0, 0, Random.Range(0, 70)), 0.3f);
                    (goodsInTrolley[i].GetComponent<SpriteRenderer>()).sortingLayerName = "Default";
                    // freePlaceHolders was just refilled in TrolleyPlaceHolders order and nothing
                    // has been removed yet, so index i is the same slot the good was parented to.
                    filledPlaceHolders.Add(freePlaceHolders[i]);


                    // At the last good, the first i+1 free entries are removed: with three goods,
                    // slots 0 to 2 leave the free list and the rest stay free.
                    if (i == goodsInTrolley.Count - 1)
                    {
                        for (int j = 0; j <= i; j++)
                        {
                            if (freePlaceHolders.Count > 0)
                                freePlaceHolders.RemoveAt(0);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Opens the trolley UI if it is closed and closes it if it is open. Opening hides the GUIs,
    /// disables touch on all goods, flies the trolley goods to the UI slots, pops the background to
    /// (0.9, 0.7) and freezes the world. Closing reverses this, resyncs the slots, rechecks the
    /// task and returns to the Playing state.
    /// </summary>
    public void toggleUI()
    {
        // The trolley collider is off while the UI animates, so taps cannot toggle it again. The
        // delayed calls re-enable it only if goods remain.
        GetComponent<Collider2D>().enabled = false;
        PlaygroundController.Instance.fullGui.transform.localScale = new Vector3(0, 0, 0);



        // Goods already destroyed compare equal to null in Unity, and this loop prunes them before
        // the counts are used.
        for (int i = 0; i < goodsInTrolley.Count; i++)
        {
            if (goodsInTrolley[i] == null)
            {
                goodsInTrolley.RemoveAt(i);
            }
        }

        if (!isUiOpened)
        {

            PlaygroundController.Instance.isTouchEnabled = false;

            
            // The 0.4 s delay outlasts the 0.3 s scale tween, so input resumes only after the pop
            // animation ends.
            DOVirtual.DelayedCall(0.4f, () =>
            {
                if (goodsInTrolley.Count != 0)
                {
                    isUiOpened = true;
                    GetComponent<Collider2D>().enabled = true;
                    PlaygroundController.Instance.isTouchEnabled = true;
                }

                setTouchGoodsInTrolley(true);
            });



            PlaygroundController.Instance.fullGui.SetActive(false);
            PlaygroundController.Instance.pauseGUI.SetActive(false);
            setTouchAllGoods(false);

            updateTaskList();
            moveGoodsFromTrolleyToUI();

            AudioController.PlayStream(GameManager.Instance.environmentAudioSource, MenuController.Instance.bubblePop, false);

            PlaygroundController.Instance.trolleyUIBackground.transform.DOScale(new Vector3(0.9f, 0.7f, 0), 0.3f).SetEase(Ease.OutBack).OnComplete(() =>
            {
                PlaygroundController.Instance.CloseTrolleyButton.GetComponent<Collider2D>().enabled = true;  

                setTouchGoodsInTrolley(true);

            });
            PlaygroundController.Instance.setGameState(PlaygroundController.GameStates.PlayingOpenUi);
            PlaygroundController.Instance.freezeWorld();
            PlaygroundController.Instance.hideGoToChekOutButton();
        }
        else if (isUiOpened == true)
        {
            isUiOpened = false;
            PlaygroundController.Instance.isTouchEnabled = false;
            DOVirtual.DelayedCall(0.4f, () =>
            {
                if (goodsInTrolley.Count != 0)
                {
                    GetComponent<Collider2D>().enabled = true;
                }
                PlaygroundController.Instance.isTouchEnabled = true;
            });
            // This runs at 0.35 s, just after the 0.3 s tweens that send goods back to the
            // trolley.
            DOVirtual.DelayedCall(0.35f, () =>
            {
                updateAnimatedList();
            });
            setTouchGoodsInTrolley(false);

            PlaygroundController.Instance.pauseGUI.SetActive(true);

            PlaygroundController.Instance.defrostWorld();

            moveGoodsFromUIToTrolley();

            // This must follow moveGoodsFromUIToTrolley, because it checks the slots' children
            // after the goods have been reparented.
            CheckIfGoodsCountNotEqualPlacehldrs();

            updateTaskList();

            PlaygroundController.Instance.CloseTrolleyButton.GetComponent<Collider2D>().enabled = false;
            PlaygroundController.Instance.checkIfTaskComplete();
            PlaygroundController.Instance.CloseTrolleyButton.GetComponent<Collider2D>().enabled = false;
            PlaygroundController.Instance.trolleyUIBackground.transform.DOScale(new Vector3(0, 0, 0), 0.3f).OnComplete(() => 
            {
                PlaygroundController.Instance.fullGui.SetActive(false);
                setTouchAllGoods(true);
            });
            // An exception from moving the two character transforms is only printed, so the state
            // change below still happens.
            try
            {
                PlaygroundController.Instance.dadTranasform.DOLocalMoveY(0, 0.2f);
                PlaygroundController.Instance.georgeTranasform.DOLocalMoveY(0, 0.2f);
            }
            catch
            {
                print("dad and George transforms Motherfuckerss!!");
            }

            PlaygroundController.Instance.setGameState(PlaygroundController.GameStates.Playing);
        }


    }

    /// <summary>
    /// A touch on an empty trolley does nothing but still reports the touch as handled.
    /// </summary>
    public override bool OnTouchDown(Vector2 point)
    {
        if (goodsInTrolley.Count > 0)
        {
            toggleUI();
        }

        return true;
    }

    //******************************************************************************************
    // INTERFACE
    //******************************************************************************************

    public void init()
    {
        foreach (Transform obj in trolleyUIPlaceholdersGroup.transform)
        {
            trolleyUIPlaceholders.Add(obj.gameObject);
        }

        foreach (Transform obj in placeholdersGroup.transform)
        {
            freePlaceHolders.Add(obj.gameObject);
            TrolleyPlaceHolders.Add(obj.gameObject);
        }

        GetComponent<Collider2D>().enabled = false;
        isUiOpened = false;
        isNoRoomInTrolley = false;

        PlaygroundController.Instance.isTouchEnabled = true;
    }

    /// <summary>
    /// Destroys every good in the trolley and every object parented under extraPlaceholder, then
    /// empties the trolley's good and slot lists.
    /// </summary>
    public void release()
    {
        foreach (GoodController item in goodsInTrolley)
        {
            Destroy(item.gameObject);
        }

        foreach (Transform item in extraPlaceholder.gameObject.transform)
        {
            Destroy(item.gameObject);
        }

        goodsInTrolley.Clear();
        freePlaceHolders.Clear();
        filledPlaceHolders.Clear();
        TrolleyPlaceHolders.Clear();
    }
}
