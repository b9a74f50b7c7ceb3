/*
 * Manages the list of skin tiles and the sheep's body and belt renderers. Initialize sets up each
 * tile with its index and saved unlock flag, then selects the saved skin. SelectedSkin keeps one
 * tile selected and puts its material on the sheep. SetBurnedSkin and SetSkinToMaterial override
 * both renderers until ResetSheepSkin restores the selected skin and the game's belt material.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkinsUI : MonoBehaviour {
    public Material burnedSheepMaterial;

    public GameObject imgArrowLeftObject;
    public GameObject imgArrowRightObject;

    public List<SkinPackUI> sheepSkinsList = new List<SkinPackUI>();

    public SkinnedMeshRenderer sheepSkin;
    public SkinnedMeshRenderer sheepBelt;

    private SkinPackUI selectedSkin;

    public SkinPackUI SelectedSkin
    {
        get { return selectedSkin; }
        set
        {
            //If someone else is selected, deselect him.
            if (selectedSkin != null)
            {
                selectedSkin.Selected = false;
            }
            selectedSkin = value;
            // The value must not be null, since its material is read at once.
            sheepSkin.material = selectedSkin.skinMat;
        }
    }

    public void Initialize()
    {
        for (int i = 0; i < sheepSkinsList.Count; i++)
        {
            sheepSkinsList[i].Initialize(i, GameLogic.Instance.profile.UnlockedSkins[i]);
        }
        SelectedSkin = sheepSkinsList[GameLogic.Instance.profile.SelectedSkin];
        // Selecting the saved skin calls SaveNewSelectedSkin with the same id, so no file is
        // written.
        selectedSkin.Selected = true;
    }

    public void ResetSheepSkin()
    {
        sheepSkin.material = selectedSkin.skinMat;
        sheepBelt.material = GameLogic.Instance.gameUI.beltMat;
    }

    public void SetBurnedSkin()
    {
        sheepSkin.material = burnedSheepMaterial;
        sheepBelt.material = burnedSheepMaterial;
    }

    public void SetSkinToMaterial(Material m)
    {
        sheepSkin.material = m;
        sheepBelt.material = m;
    }

    public void scrollRect_OnValueChanged(Vector2 normalizedPosition)
    {

        // The arrows hide near either end: at 0.05 the left arrow hides and the right one shows,
        // and above 0.1 and below 0.9 both show.
        if (normalizedPosition.x <= 0.1f)
        {
            imgArrowLeftObject.SetActive(false);
        }
        else
        {
            imgArrowLeftObject.SetActive(true);
        }

        if (normalizedPosition.x >= 0.9f)
        {
            imgArrowRightObject.SetActive(false);
        }
        else
        {
            imgArrowRightObject.SetActive(true);
        }
    }
}
