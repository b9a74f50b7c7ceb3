/*
 * Runs on Start. On iOS, disableOnIOS deactivates this object. enableOnIOS then reactivates it
 * and, with moveOnIOS, sets its RectTransform local position, so enable wins when both are set.
 */
using UnityEngine;

public class ExistsOnIOS : MonoBehaviour {

	public bool enableOnIOS = false;
	public bool moveOnIOS = false;
	
	public bool disableOnIOS = true;
	public Vector3 movePosition = Vector3.zero;
	
	void Start () 
	{
		
		if(disableOnIOS && Application.platform == RuntimePlatform.IPhonePlayer)
		{
			gameObject.SetActive(false);
		}
		
		if(enableOnIOS && Application.platform == RuntimePlatform.IPhonePlayer)
		{
			gameObject.SetActive(true);
			
			if(moveOnIOS)
			{
				this.GetComponent<RectTransform>().localPosition = movePosition;		
			}
		}
	}
}
