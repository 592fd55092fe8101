using UnityEngine;
using BRIREREL.Foundations;

/// <summary>
/// Empty component with no state or behaviour.
/// </summary>
public class SystemChallenger : MonoBehaviour 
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
