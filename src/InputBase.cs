using UnityEngine;

public class InputBase : MonoBehaviour
{
    // True while this object holds the touch that went down on it.
    public bool focus;

    public virtual bool OnTouchDown(Vector2 point)
    {
        return false;
    }

    public virtual bool OnTouchUp(Vector2 point)
    {
        return false;
    }

    public virtual bool OnTouchMove(Vector2 point)
    {
        return false;
    }

    public virtual bool OnTouchExit(Vector2 point)
    {
        return false;
    }
}
