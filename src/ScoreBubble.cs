/*
 * Animates a "+points" bubble that flies into the score panel before its points are added. Update
 * first waits, then moves the bubble from its start position to a corner of the score panel while
 * it shrinks to nothing. On arrival it adds its points through gameUI.AddScoreDirect and resets
 * itself hidden. Both the wait and the flight get shorter as gameUI's BubbleQueue grows.
 */
using UnityEngine;
using TMPro;

public class ScoreBubble : MonoBehaviour {

    public TextMeshProUGUI txtPoints;

    public RectTransform scorePanelTransform;
    public RectTransform rectTransform;

    private float maxBubbleWaitTime = 0.5f;
    private float maxBubbleMoveInTime = 0.5f;
    private int myPoints;

    private Vector2 bubbleTarget;
    private Vector2 bubbleStartPos;

    private float timeWaited = 0.0f;

    private bool moveIn = false;

    public int MyPoints
    {
        get { return myPoints; }
    }

    void Awake()
    {
        SetStartPos();
        gameObject.SetActive(false);
    }

    void Update()
    {
        // Pausing freezes both phases because the timer does not advance.
        if (GameLogic.Instance.GetGameState == GameLogic.GameState.Pause)
            return;

        if (moveIn)
        {
            timeWaited += Time.deltaTime;
            float lerpValue = timeWaited / maxBubbleMoveInTime;

            if (timeWaited >= maxBubbleMoveInTime)
            {
                GameLogic.Instance.gameUI.AddScoreDirect(myPoints);
                ResetBubble();
            }
            else
            {
                rectTransform.anchoredPosition = bubbleStartPos + lerpValue * (bubbleTarget - bubbleStartPos);
                // Scale falls linearly from 2 at the start to 0 on arrival.
                rectTransform.localScale = new Vector3(2.0f - 2 * lerpValue, 2.0f - 2 * lerpValue, 1.0f);
            }
        }
        else
        {
            WaitAWhile();
        }
    }

    public void SetStartPos()
    {
        // The target is offset from the panel's anchored position by half its scaled width to the
        // right and half its scaled height downward: a panel at (100, -50) sized (200, 40) at
        // scale 1 gives (200, -70).
        float scorePanelX = scorePanelTransform.anchoredPosition.x + 0.5f * scorePanelTransform.sizeDelta.x * scorePanelTransform.localScale.x;
        float scorePanelY = scorePanelTransform.anchoredPosition.y - 0.5f * scorePanelTransform.sizeDelta.y * scorePanelTransform.localScale.y;
        bubbleTarget = new Vector2(scorePanelX, scorePanelY);

        bubbleStartPos = gameObject.GetComponent<RectTransform>().anchoredPosition;
    }

    public void WaitAWhile()
    {
        timeWaited += Time.deltaTime;

        // With the 0.5 second base and four bubbles queued, the wait and the flight both last 0.1
        // seconds.
        if (timeWaited > maxBubbleWaitTime / (GameLogic.Instance.gameUI.BubbleQueue.Count + 1.0f))
        {
            timeWaited = 0.0f;
            maxBubbleMoveInTime = maxBubbleWaitTime / (GameLogic.Instance.gameUI.BubbleQueue.Count + 1);
            moveIn = true;
        }
    }

    public void SetPointsText(int points)
    {
        myPoints = points;
        txtPoints.text = string.Format("+{0}", myPoints);
    }

    public void ResetBubble()
    {
        rectTransform.localScale = new Vector3(2.0f, 2.0f, 1.0f);
        rectTransform.anchoredPosition = bubbleStartPos;
        timeWaited = 0.0f;
        moveIn = false;
        gameObject.SetActive(false);
    }
}
