using UnityEngine;

public class ExitOnEscape : MonoBehaviour {

	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Saves the profile only when both the game logic and the profile exist, then quits
			// regardless.
			if(GameLogic.Instance && GameLogic.Instance.profile)
			{
				GameLogic.Instance.profile.SaveProfile();
			}
			Application.Quit();
		}
	}
}
