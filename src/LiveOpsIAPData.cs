/*
 * A component whose Start and Update are both empty.
 */
using UnityEngine;

public class LiveOpsIAPData : MonoBehaviour 
{
	void Start () 
	{
	
	}

	void Update () 
	{
	
	}
}
