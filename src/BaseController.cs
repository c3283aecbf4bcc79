using UnityEngine;

public class BaseController : MonoBehaviour
{
    // The layout's root object: GameManager shows it while the layout runs.
    public GameObject self { get { return gameObject; } }

    //******************************************************************************************
    // INTERFACE
    //******************************************************************************************

    public virtual void Init()
    {
    }

    public virtual void Release()
    {
    }

    public virtual void Process()
    {
    }
}
