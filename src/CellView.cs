/*
 * Shows an empty building placement cell. On Start it finds optional "animation", "clickAnimation"
 * and "clickAnimationSmall" children, shows the idle animation only for enabled placements in the
 * building manager's cell-animation mode, and hides both click animations. Clicks on enabled
 * placements are passed to CityManager.PlacementClicked.
 */
using System.Collections.Generic;
using DictionaryInfo;
using UnityEngine;

public class CellView : InteractiveMapObject
{
    public GameObject Animation;
    private GameObject ClickAnimation;
    private GameObject ClickAnimationSmall;
    /// <summary>
    /// Stays -1 unless assigned from outside.
    /// </summary>
    public int CityId = -1;

    /// <summary>
    /// Key into the BuildingsPlacement dictionary; it must be set before Start runs.
    /// </summary>
    public int PlacementId;

    protected void Start()
    {
        BuildingPlacement placementById = CoreBase.Game.Dictionary.BuildingsPlacement[PlacementId];

        Transform trans_animation = this.transform.Find("animation");
        if (trans_animation)
        {
            Animation = trans_animation.gameObject;
        }
        trans_animation = this.transform.Find("clickAnimation");
        if (trans_animation)
        {
            ClickAnimation = trans_animation.gameObject;
        }
        trans_animation = this.transform.Find("clickAnimationSmall");
        if (trans_animation)
        {
            ClickAnimationSmall = trans_animation.gameObject;
        }
        if (Animation)
        {
            // All four conditions must hold; otherwise the idle animation is hidden.
            Animation.SetActive(placementById.Enabled && CoreBase.Game != null && CoreBase.Game.BuildingManager != null && CoreBase.Game.BuildingManager.ShowCellsAnimationMode);
        }
        if (ClickAnimation)
        {
            ClickAnimation.SetActive(false);
        }
        if (ClickAnimationSmall)
        {
            ClickAnimationSmall.SetActive(false);
        }
        if (CoreBase.Params.ShowPlacements)
        {
            this.CreatePlacementLabel();
        }
    }

    /// <summary>
    /// Ignores the click when the game or dictionary is missing or the placement is disabled.
    /// </summary>
    public override void OnClick()
    {
        if (CoreBase.Game == null || CoreBase.Game.Dictionary == null)
        {
            return;
        }
        DictionaryInfo.BuildingPlacement placementById = CoreBase.Game.Dictionary.BuildingsPlacement[this.PlacementId];
        if (!placementById.Enabled)
        {
            return;
        }
        CoreBase.Game.CityManager.PlacementClicked(this);
    }

    /// <summary>
    /// Toggles only the large click animation; nothing here turns the small one back on after
    /// Start.
    /// </summary>
    public void StartClickAnimation()
    {
        if (ClickAnimation)
        {
            this.ClickAnimation.SetActive(true);
        }
    }

    public void StopClickAnimation()
    {
        if (ClickAnimation)
        {
            this.ClickAnimation.SetActive(false);
        }
    }

    public override void OnHover(bool hover)
    {
    }

    /// <summary>
    /// Debug label at local (50, -60, 0) showing PlacementId.
    /// </summary>
    private void CreatePlacementLabel()
    {
        GameObject go;
        GameObject prefab = Resources.Load("ViewPrefabs/ViewLabel/ViewLabel") as GameObject;
        go = Instantiate(prefab) as GameObject;
        if (go == null)
        {
            return;
        }
        go.name = "placementLabel";
        go.transform.parent = transform;
        go.transform.localPosition = new Vector3(50, -60, 0);
        ViewLabel label = go.GetComponent<ViewLabel>();

        label.Init(PlacementId, false);
    }
}
