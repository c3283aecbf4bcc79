/*
 * Resizes the BoxCollider2D to match the sprite's bounds and centres it on the object, when
 * adjustColliderSize is called.
 */
using UnityEngine;

public class AdjustCollider : MonoBehaviour {

    public void adjustColliderSize()
    {
        Vector2 spriteSize = gameObject.GetComponent<SpriteRenderer>().sprite.bounds.size;
        gameObject.GetComponent<BoxCollider2D>().size = spriteSize;
        gameObject.GetComponent<BoxCollider2D>().offset = new Vector2(0, 0);
        
    }
}
