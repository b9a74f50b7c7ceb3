/*
 * Holds one achievement row's name, description, icon, progress slider and progress text.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AchievementWithSliderUI : MonoBehaviour
{
    public TextMeshProUGUI txtName;
    public TextMeshProUGUI txtDescription;
    public Image imgIcon;
    public Slider sliProgress;
    public TextMeshProUGUI txtProgress;
}
