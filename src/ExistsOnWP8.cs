/*
 * Runs on Start. On WP8, disableOnWP8 deactivates this object. enableOnWP8 then reactivates it
 * and, with moveOnWP8, sets its RectTransform local position, so enable wins when both are set.
 */
using UnityEngine;

public class ExistsOnWP8 : MonoBehaviour {

	public bool enableOnWP8 = false;
	public bool moveOnWP8 = false;
	
	public bool disableOnWP8 = true;
	public Vector3 movePosition = Vector3.zero;
	
	void Start () 
	{
		
		if(disableOnWP8 && Application.platform == RuntimePlatform.WP8Player)
		{
			gameObject.SetActive(false);
		}
		
		if(enableOnWP8 && Application.platform == RuntimePlatform.WP8Player)
		{
			gameObject.SetActive(true);

			if(moveOnWP8)
			{
				this.GetComponent<RectTransform>().localPosition = movePosition;		
			}
		}
	}
}
