using UnityEngine;

public class Alignment : MonoBehaviour
{
    public enum Edge { Left, Right, Top, Bottom }

    // The screen edge the object is placed against, and its distance inwards from it (negative
    // places it beyond the edge, off the screen).
    public Edge edge;
    public float distance;

    public void SetAlignment()
    {
        Camera camera = Camera.main;
        Vector3 position = transform.position;

        switch (edge)
        {
            case Edge.Left:
                position.x = GetScreen.left + distance;
                break;
            case Edge.Right:
                position.x = camera.ViewportToWorldPoint(new Vector3(1, 0, 0)).x - distance;
                break;
            case Edge.Top:
                position.y = camera.ViewportToWorldPoint(new Vector3(0, 1, 0)).y - distance;
                break;
            case Edge.Bottom:
                position.y = camera.ViewportToWorldPoint(new Vector3(0, 0, 0)).y + distance;
                break;
        }

        transform.position = position;
    }
}
