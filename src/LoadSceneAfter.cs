/*
 * On Start, a coroutine waits timeToWaitBeforeLoad seconds, five by default, and then loads the
 * scene named sceneNameToLoad through Application.LoadLevel.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LoadSceneAfter : MonoBehaviour {

	[SerializeField]
	string sceneNameToLoad= string.Empty;
	[SerializeField]
	float timeToWaitBeforeLoad = 5f;

	void Start () 
	{
		StartCoroutine(LoadScene(timeToWaitBeforeLoad, sceneNameToLoad));
	}

	IEnumerator LoadScene(float delay, string sceneName)
	{
		yield return new WaitForSeconds(delay);
		Application.LoadLevel(sceneName);
	}
}
