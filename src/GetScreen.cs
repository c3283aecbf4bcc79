using UnityEngine;

public static class GetScreen
{
    // The world x of the screen's left edge.
    public static float left
    {
        get { return Camera.main.ViewportToWorldPoint(new Vector3(0, 0, 0)).x; }
    }
}
