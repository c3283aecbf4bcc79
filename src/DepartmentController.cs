/*
 * An empty MonoBehaviour: Start and Update have no body, so nothing runs.
 */
using UnityEngine;


public class DepartmentController : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
