/*
 * Runs on Start. On Android, disableOnAndroid deactivates this object. enableOnAndroid then
 * reactivates it and, with moveOnAndroid, sets its RectTransform local position, so enable wins
 * when both are set.
 */
using UnityEngine;

public class ExistsOnAndroid : MonoBehaviour {

	public bool enableOnAndroid = false;
	public bool moveOnAndroid = false;
	
	public bool disableOnAndroid = true;
	public Vector3 movePosition = Vector3.zero;
	
	void Start () 
	{
		
		if(disableOnAndroid && Application.platform == RuntimePlatform.Android)
		{
			gameObject.SetActive(false);
		}
		
		if(enableOnAndroid && Application.platform == RuntimePlatform.Android)
		{
			gameObject.SetActive(true);
			
			if(moveOnAndroid)
			{
				this.GetComponent<RectTransform>().localPosition = movePosition;		
			}
		}
	}
}
