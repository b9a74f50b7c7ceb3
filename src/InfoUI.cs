/*
 * Modal message panel: Show turns on the store's shared dark fader and sets the text, and
 * disabling the panel turns the fader off again.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class InfoUI : MonoBehaviour {

    public TextMeshProUGUI txtInfo;

    public void Show(string info)
    {
        gameObject.SetActive(true);
        GameLogic.Instance.store.darkFader.SetActive(true);
        txtInfo.text = info;
    }

    private void OnDisable()
    {
        GameLogic.Instance.store.darkFader.SetActive(false);
    }
}
