/*
 * Sends the first touch of each frame to InputBase components, in world coordinates. When a touch
 * begins, it gathers every enabled InputBase whose Collider2D contains the point. It orders them
 * from the highest DrawOrder down and offers the touch to each in turn until one returns true.
 * Moves, the lift and a cancel go only to whatever was last passed to SetFocus, and nothing
 * receives them while the focus is empty.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class InputManager : MonoBehaviour
{
    public static InputManager Instance;

    private InputBase focused;
    private Vector2 touchPosition;

    //******************************************************************************************
    // MONOBEHAVIOUR
    //******************************************************************************************

    private void Awake()
    {
        Instance = this;
    }

    // A new touch goes to the objects under the finger, the one drawn on top first, until one
    // takes it; moves and the lift go to the object that holds the focus.
    private void Update()
    {
        if (Input.touchCount == 0)
            return;

        // Only the first touch is read, so any other fingers are ignored.
        Touch touch = Input.touches[0];
        touchPosition = Camera.main.ScreenToWorldPoint(touch.position);

        switch (touch.phase)
        {
            case TouchPhase.Began:
                // The inner break leaves only the foreach loop. An object that returns false lets
                // the one drawn beneath it try next.
                foreach (InputBase item in GetTouched(touchPosition))
                    if (item.OnTouchDown(touchPosition))
                        break;
                break;
            case TouchPhase.Moved:
                if (focused != null)
                    focused.OnTouchMove(touchPosition);
                break;
            case TouchPhase.Ended:
                if (focused != null)
                    focused.OnTouchUp(touchPosition);
                break;
            case TouchPhase.Canceled:
                if (focused != null)
                    focused.OnTouchExit(touchPosition);
                break;
        }
    }

    //******************************************************************************************
    // INTERFACE
    //******************************************************************************************

    public void SetFocus(InputBase item)
    {
        focused = item;
    }

    public void RemoveFocus(InputBase item)
    {
        // The holder is checked so that an object giving up focus late cannot clear a focus that
        // another object has taken since.
        if (focused == item)
            focused = null;
    }

    // The world point of the current touch, kept after the finger lifts.
    public Vector2 GetTouchPosition()
    {
        return touchPosition;
    }

    //******************************************************************************************
    // PRIVATE
    //******************************************************************************************

    private IEnumerable<InputBase> GetTouched(Vector2 point)
    {
        List<InputBase> touched = new List<InputBase>();
        foreach (InputBase item in FindObjectsOfType<InputBase>())
        {
            Collider2D collider = item.GetComponent<Collider2D>();
            if (item.enabled && collider != null && collider.OverlapPoint(point))
                touched.Add(item);
        }

        // OrderByDescending is a stable sort, so items with equal draw order keep the order in
        // which FindObjectsOfType returned them.
        return touched.OrderByDescending(DrawOrder);
    }

    private static int DrawOrder(InputBase item)
    {
        SpriteRenderer renderer = item.GetComponent<SpriteRenderer>();
        if (renderer == null)
            return 0;
        // The "interface" layer outranks every other layer while sorting orders stay below 100000.
        // For example, order 5 on interface scores 100005, which beats order 3 on Default, which
        // scores 3. Objects without a SpriteRenderer score 0.
        return (renderer.sortingLayerName == "interface" ? 100000 : 0) + renderer.sortingOrder;
    }
}
