/*
 * Holds the name, description, icon and status button of one achievement row.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AchievementWithButtonUI : MonoBehaviour
{
    public TextMeshProUGUI txtName;
    public TextMeshProUGUI txtDescription;
    public Image imgIcon;
    public Button btnStatus;
}
