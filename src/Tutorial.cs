/*
 * Drives a horizontally sliding tutorial pager whose pages are the children of one panel. Awake
 * collects the pages, the first Update sizes each page to the panel's parent, and OnEnable resets
 * to page one. The arrow buttons or a drag step one page through ShowPage, which sets a target
 * position that Update interpolates towards over slideTime. Pressing right on the last page
 * records the tutorial as finished and hides the pager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class Tutorial : MonoBehaviour, IBeginDragHandler
{
    public RectTransform pnlTutorialPagesParent;
    public TextMeshProUGUI txtPage;

    /// <summary>
    /// Zero-based index of the current page; it is -1 only until OnEnable first runs.
    /// </summary>
    private int shownIndex = -1;

    public Button btnLeft, btnRight;
    public float slideTime = 0.25f;

    private List<RectTransform> tutorialPagesList = new List<RectTransform>();

    /// <summary>
    /// sliding, timer, startPos and endPos describe the single slide in progress; a new ShowPage
    /// restarts it from the panel's current position.
    /// </summary>
    private bool sliding = false;
    private float timer = 0;
    private Vector2 startPos, endPos;

    private bool initialized = false;

    private void OnEnable()
    {
        shownIndex = 0;
        txtPage.text = string.Format("Page {0}/{1}", shownIndex + 1, tutorialPagesList.Count);
        pnlTutorialPagesParent.anchoredPosition = Vector2.zero;
        btnLeft.gameObject.SetActive(false);
        btnRight.interactable = true;
        sliding = false;
    }


    public void OnBeginDrag(PointerEventData eventData)
    {
        if (sliding)
        {
            return;
        }
        // A rightward drag goes back a page. A leftward or zero drag advances only before the last
        // page, so dragging never finishes the tutorial.
        if (eventData.delta.x > 0)
        {
            btnLeft_OnPointerDown();
        }
        else
        {
            if (shownIndex < tutorialPagesList.Count - 1)
            {
                btnRight_OnPointerDown();
            }
        }
    }

    void Awake()
    {
        for (int i = 0; i < pnlTutorialPagesParent.childCount; i++)
        {
            tutorialPagesList.Add(pnlTutorialPagesParent.GetChild(i).GetComponent<RectTransform>());
        }
    }
	
    void Initialize()
    {
        // Each page's preferred size is set to the parent's rect, so that exactly one page fills
        // the view.
        var parentRect = pnlTutorialPagesParent.parent.GetComponent<RectTransform>();
        for (int i = 0; i < pnlTutorialPagesParent.childCount; i++)
        {
            var layoutElement = pnlTutorialPagesParent.GetChild(i).GetComponent<LayoutElement>();
            layoutElement.preferredWidth = parentRect.rect.width;
            layoutElement.preferredHeight = parentRect.rect.height;
        }
        initialized = true;
    }

	// Update is called once per frame
	void Update ()
    {
        if (!initialized)
        {
            Initialize();
        }

        if (sliding)
        {
            timer += Time.deltaTime;
            // t is the fraction of slideTime elapsed; for example, 0.1 seconds into a 0.25-second
            // slide gives 0.4.
            var t = timer / slideTime;
            if (t >= 1)
            {
                pnlTutorialPagesParent.anchoredPosition = endPos;
                sliding = false;
                timer = 0;
            }
            else { pnlTutorialPagesParent.anchoredPosition = Vector2.Lerp(startPos, endPos, t); }
        }
	}

    void ShowPage(int direction)
    {
        shownIndex += direction;
        txtPage.text = string.Format("Page {0}/{1}", shownIndex + 1, tutorialPagesList.Count);

        if (shownIndex == 0)
        {
            btnLeft.gameObject.SetActive(false);
        }
        else
        {
            btnLeft.gameObject.SetActive(true);
        }
        if (shownIndex == tutorialPagesList.Count - 1)
        {
            btnRight.interactable = false;
        }
        else {
            btnRight.interactable = true;
        }

        // Starting from the current position lets a press during a slide continue smoothly from
        // where the panel is.
        startPos = pnlTutorialPagesParent.anchoredPosition;
        // The target offset assumes every page shares the first page's width; for example, width
        // 800 at index 2 gives x = -1600.
        endPos = new Vector2(-tutorialPagesList[0].rect.width * shownIndex, 0);
        sliding = true;
        timer = 0;


    }

    public void btnLeft_OnPointerDown()
    {
        if (shownIndex == 0)
            return;
        ShowPage(-1);
    }

    public void btnRight_OnPointerDown()
    {
        if (shownIndex == tutorialPagesList.Count - 1)
        {
            // On the last page the right button finishes the tutorial instead of sliding.
            GameLogic.Instance.profile.SaveTutorialFinished();
            gameObject.SetActive(false);
            return;
        }

        ShowPage(1);
    }
}
