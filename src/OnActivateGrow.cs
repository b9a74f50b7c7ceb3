/*
 * Grows an object from zero scale toward its recorded resting scale each frame. On request it
 * shrinks the object back toward zero, optionally sliding it toward slideToPosition, and
 * deactivates it once it is small enough. When a RectTransform is present its anchoredPosition is
 * used; otherwise the transform's localPosition is.
 */
using UnityEngine;

public class OnActivateGrow : MonoBehaviour {

	public float speed = 1f;
	public bool slide;
	public Vector3 slideToPosition;
	private Vector3 startPosition;
	private Vector3 startScale;
	private RectTransform rt;
	private bool deactivating;

	// Use this for initialization
	void Awake () {
		// Recorded before Start zeroes the scale, so these hold the authored size as the grow
		// target.
		rt = GetComponent<RectTransform>();
		if (rt) {
			startPosition = rt.anchoredPosition;
			startScale = rt.localScale;
		} else {
			startPosition = transform.localPosition;
			startScale = transform.localScale;
		}
	}

	void Start(){
		deactivating = false;
		if (rt) {
			rt.localScale = Vector3.zero;
		} else {
			transform.localScale = Vector3.zero;
		}
	}
	
	void OnDisable(){
		if (rt) {
			// Zeroing here makes the next enable grow from nothing again.
			rt.localScale = Vector3.zero;
		} else {
			transform.localScale = Vector3.zero;
		}
		deactivating = false;
	}

	void OnEnable(){
		deactivating = false;
	}

	public void DeactivateSlowly(){
		deactivating = true;
	}

	public static void Deactivate(GameObject g){
		if (!g) {
			return;
		}
		OnActivateGrow growScript = g.GetComponent<OnActivateGrow>();
		if (growScript) {
			growScript.DeactivateSlowly();
		} else {
			g.SetActive (false);
		}
	}

	void Update () {
		Vector3 targetScale = startScale;
		Vector3 targetPosition = startPosition;
		if (deactivating) {
			targetScale = Vector3.zero;
			if (rt) {
				// Lerp never reaches zero, so a squared-magnitude cutoff ends the shrink; scale
				// (0.2,0.2,0.2) gives 0.12, so the object stays active.
				if (rt.localScale.sqrMagnitude < 0.1f) {
					gameObject.SetActive(false);
				}
			}
			if (!rt) {
				if(transform.localScale.sqrMagnitude < 0.1f){
					gameObject.SetActive(false);
				}
			}
			if (slide) {
				targetPosition = slideToPosition;
			}
		}
		if (rt) {
			// Each frame closes a deltaTime*speed fraction of the remaining gap, which eases out;
			// at speed 1 and 60 fps that is about 1.7% per frame.
			rt.localScale = Vector3.Lerp(rt.localScale, targetScale, Time.deltaTime * speed);
		} else {
			transform.localScale = Vector3.Lerp(transform.localScale, targetScale, Time.deltaTime * speed);
		}
		if (slide) {
			if (rt) {
				rt.anchoredPosition = Vector3.Lerp(rt.anchoredPosition, targetPosition, Time.deltaTime * speed);
			} else {
				transform.localPosition = Vector3.Lerp(transform.localPosition, targetPosition, Time.deltaTime * speed);
			}
		}
	}
}
