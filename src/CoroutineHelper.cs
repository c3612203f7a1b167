/*
 * Finds the scene object named CoroutineHelper on first access and caches its component; without
 * that object the access throws.
 */
using UnityEngine; 

public class CoroutineHelper : MonoBehaviour 
{
	private static CoroutineHelper instance; 

	public static CoroutineHelper Instance
	{
		get
		{ 
			if (instance == null)
			{  
                // find object & cache coroutine helper component
                instance = GameObject.Find("CoroutineHelper").GetComponent<CoroutineHelper>(); 
			}

			return instance; 
		}
	}
} 
