/*
 * Lets the player pick a start speed on a slider, labels it with a skill category and pushes the
 * chosen value to GameLogic and the profile.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SpeedSelector : MonoBehaviour {

    public TextMeshProUGUI txtSpeed;
    public TextMeshProUGUI txtCategory;

    public Slider speedSlider;

    private int speedLevel = 6;

    public string[] categories = { "Noob", "Beginner", "Normal", "Expert", "Master", "Bionic", "Not human", "You wish!!!" };
    public int[] categoryLevels = { 2, 5, 9, 14, 19, 24, 29, 31 };

    public int SpeedLevel
    {
        get { return speedLevel; }
    }

    void Start()
    {
        speedSlider.value = GameLogic.Instance.profile.StartSpeed;
        SetNewSpeedText();
    }
	
	public void SetNewSpeedText()
    {
        txtSpeed.text = string.Format("Start speed:\n{0}", speedSlider.value);

        for (int i = 0; i < categoryLevels.Length; i++)
        {
            // The first threshold at or above the value picks the name: a speed of 10 passes 9 and
            // stops at 14, showing "Expert". Above 31 the label keeps its previous text.
            if (speedSlider.value <= categoryLevels[i])
            {
                txtCategory.text = categories[i];
                break;
            }
        }
    }

    public void SetNewSpeedValue()
    {
        // The slider value is truncated to an int, and setting the profile's StartSpeed does not
        // save the file by itself.
        speedLevel = (int)speedSlider.value;
        GameLogic.Instance.SetStartSpeedFactor(speedLevel);
        GameLogic.Instance.profile.StartSpeed = speedLevel;
    }
}
