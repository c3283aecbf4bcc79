/*
 * Fills a shelf with goods. Awake collects the children of placeholderGroup, and each call to
 * locateGoods spawns one good from the playground's shared prefab for every collected placeholder.
 * Each good is parented under its placeholder, initialised and then registered in both this
 * shelf's list and the playground's list of all goods. Awake must run before locateGoods;
 * otherwise the placeholder list is empty and nothing is spawned.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShelveController : MonoBehaviour
{
    public List<Sprite> goodsSpritesList;
    public List<Sprite> goodsHeapsSpritesList;
    public List<GoodController> goodsOnShelve;
    public GameObject placeholderGroup;
    public PlaygroundController.ShelveTypes type;
    public SpriteRenderer spriteRederer;
    /// <summary>
    /// Holds the direct children of placeholderGroup in hierarchy order, and each one receives one
    /// good per locateGoods call.
    /// </summary>
    private List<GameObject> goodsPlaceHoldersList = new List<GameObject>();

    //******************************************************************************************
    // MONOBEHAVIOUR
    //******************************************************************************************
    private void Awake()
    {
        foreach (Transform obj in placeholderGroup.transform)
        {
            goodsPlaceHoldersList.Add(obj.gameObject);
        }
    }

    //******************************************************************************************
    // PUBLIC
    //******************************************************************************************

    public void locateGoods()
    {
        foreach (GameObject item in goodsPlaceHoldersList)
        {
            GameObject shelveGood = Instantiate(PlaygroundController.Instance.goodPrefab, transform.position, transform.rotation);

            var shelveGoodController = shelveGood.GetComponent<GoodController>();

            goodsOnShelve.Add(shelveGoodController);

            shelveGoodController.transform.parent = item.transform;

            // parentShelve is assigned before init runs, so init can already read this shelf.
            shelveGoodController.parentShelve = this;
            shelveGoodController.init();

            if (shelveGoodController.isHeap)
            {
                shelveGoodController.isShelvePiece = true;
            }

            // Vector3.back is (0, 0, -1), so the good sits on its placeholder, shifted one unit
            // toward negative z.
            shelveGoodController.transform.localPosition = Vector3.back;
            // The name comes from the sprite that init chose, and goods are later matched by this
            // name.
            shelveGoodController.name = shelveGoodController.spriteRenderer.sprite.name;

            shelveGoodController.adjustColliderSize();
            PlaygroundController.Instance.allGoodsList.Add(shelveGoodController);
        }
    }

}
