/*
 * Drives a tutorial arrow toward one target, either a building in the world or an NGUI widget, and
 * passes game and UI events on to subclasses. Start attaches the internal handlers to the panel,
 * building, research, units and view-switch sources and then empties the protected events, so a
 * subclass must add its own handlers after calling base.Start. Each UpdateAdvisor call turns the
 * current target into a viewport rectangle, rotates the arrow toward it and shows the unbordered
 * advisor screen there. Stop detaches every source, clears the targets and switches to the empty
 * tutorial screen.
 */
#region

using System.Collections.Generic;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

#endregion

public class Advisor : IAdvisor
{
    /// <summary>
    /// When true, UpdateAdvisor returns at once, so the advisor screen and arrow stay where they
    /// were.
    /// </summary>
    protected bool forceStopUpdate;
    /// <summary>
    /// When true, UpdateArrowDirection leaves ArrowDirection untouched, so a value set directly
    /// stays fixed.
    /// </summary>
    protected bool isForceArrowDirection;
    /// <summary>
    /// Optional scroll whose vertical bounds limit the y of a widget target in UpdateAdvisor; Start
    /// and Stop reset it to null.
    /// </summary>
    protected Scroll boundingScroll;
    protected BuildingView _targetView;
    /// <summary>
    /// Depth of the arrow sprite's widget, as read in Start.
    /// </summary>
    protected int _cachedDepth;
    protected UIWidget _targetWidget;

    /// <summary>
    /// A vector of positive infinities marks the direction as unset. Its sqrMagnitude is infinite,
    /// which is what the checks test for, and the next update then snaps to 0 or 180 instead of
    /// turning gradually.
    /// </summary>
    private Vector3 _arrowDirection = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
    /// <summary>
    /// A z rotation of 180 degrees, used when the target sits in the upper half of the viewport.
    /// </summary>
    private Vector3 _downDirection = new Vector3(0, 0, 180);

    /// <summary>
    /// Last vertical bounds read from boundingScroll, with the lower limit in x and the upper limit
    /// in y, as they are passed to Mathf.Clamp.
    /// </summary>
    protected Vector2 scrollBounds = Vector2.zero;

    #region Events

    /// <summary>
    /// These protected events re-raise the shared source events for subclass handlers; ClearEvents
    /// empties all of them on Start and Stop.
    /// </summary>
    protected event ParameterHandler<DynamicControl> PanelOpened;

    protected event ParameterHandler<DynamicControl> PanelClosed;

    protected event EmptyHandler BackPressed;

    protected event Parameter3Handler<UpdateTypes, int, System.Collections.Generic.List<string>> BuildQueueChanged;
    protected event Parameter3Handler<UpdateTypes, int, System.Collections.Generic.List<string>> BuildingManagerChanged;
    protected event Parameter2Handler<UpdateTypes, System.Collections.Generic.List<string>> ResearchQueueChanged;
    protected event Parameter2Handler<UpdateTypes, System.Collections.Generic.List<Braredex.Vikings.Server.API.Dictionary.ResearchType>> ResearchChanged;
    protected event Parameter3Handler<UpdateTypes, int, System.Collections.Generic.List<Braredex.Vikings.Server.API.Dictionary.UnitId>> UnitsManagerChanged;
    protected event Parameter3Handler<UpdateTypes, int, System.Collections.Generic.List<string>> UnitsQueueChanged;

    protected event EmptyHandler ViewChanged;

    #endregion

    /// <summary>
    /// Setting a new building target resets ArrowDirection to the unset marker, so the arrow snaps
    /// to the new target's side instead of turning from the old angle.
    /// </summary>
    protected BuildingView TargetView
    {
        get { return _targetView; }

        set
        {
            _targetView = value;

            if (!float.IsPositiveInfinity(ArrowDirection.sqrMagnitude))
            {
                ArrowDirection = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
            }
        }
    }

    /// <summary>
    /// Same reset as TargetView; a widget target is used only when TargetView is absent.
    /// </summary>
    protected UIWidget TargetWidget
    {
        get { return _targetWidget; }

        set
        {
            _targetWidget = value;

            if (!float.IsPositiveInfinity(ArrowDirection.sqrMagnitude))
            {
                ArrowDirection = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
            }
        }
    }


    #region Event handlers

    /// <summary>
    /// Each Internal handler is attached to one game or UI source in PrepareEvents and forwards its
    /// arguments unchanged to the matching protected event; the null test skips the call when no
    /// subclass handler is attached.
    /// </summary>
    protected virtual void InternalPanelOpenedHandler(DynamicControl panel)
    {
        if (PanelOpened != null)
        {
            PanelOpened(panel);
        }
    }

    protected virtual void InternalBackPressedHandler()
    {
        if (BackPressed != null)
        {
            BackPressed();
        }
    }

    protected virtual void InternalPanelClosedHandler(DynamicControl panel)
    {
        if (PanelClosed != null)
        {
            PanelClosed(panel);
        }
    }

    protected virtual void InternalBuildQueueChangedHandler(UpdateTypes type, int cityId, System.Collections.Generic.List<string> list)
    {
        if (BuildQueueChanged != null)
        {
            BuildQueueChanged(type, cityId, list);
        }
    }

    protected virtual void InternalBuildingManagerChangedHandler(UpdateTypes type, int cityId, List<string> list)
    {
        if (BuildingManagerChanged != null)
        {
            BuildingManagerChanged(type, cityId, list);
        }
    }

    protected virtual void InternalUnitsQueueChangedHandler(UpdateTypes type, int cityId, System.Collections.Generic.List<string> list)
    {
        if (UnitsQueueChanged != null)
        {
            UnitsQueueChanged(type, cityId, list);
        }
    }

    protected virtual void InternalUnitsManagerChangedHandler(UpdateTypes type, int cityId, List<UnitId> list)
    {
        if (UnitsManagerChanged != null)
        {
            UnitsManagerChanged(type, cityId, list);
        }
    }

    protected virtual void InternalResearchQueueChangedHandler(UpdateTypes v1, List<string> v2)
    {
        if (ResearchQueueChanged != null)
        {
            ResearchQueueChanged(v1, v2);
        }
    }

    protected virtual void InternalResearchChangedHandler(UpdateTypes v1, List<ResearchType> v2)
    {
        if (ResearchChanged != null)
        {
            ResearchChanged(v1, v2);
        }
    }

    protected virtual void InternalViewChangedHandler()
    {
        if (ViewChanged != null)
        {
            ViewChanged();
        }
    }

    #endregion

    /// <summary>
    /// Subscribing comes first because PrepareEvents ends with ClearEvents, so only subclass
    /// handlers added after base.Start survive. The method then resets both flags and the scroll
    /// bounds, caches the arrow depth, clears both targets and marks the arrow direction unset.
    /// </summary>
    public virtual void Start()
    {
        PrepareEvents();

        forceStopUpdate = false;
        isForceArrowDirection = false;

        boundingScroll = null;
        scrollBounds = Vector2.zero;

        // The input blocker's arrow sprite must have a UIWidget among its children, otherwise
        // reading depth throws.
        _cachedDepth = Ngui.gui.InputBlockerPanel.ArrowSpriteGameObject.GetComponentInChildren<UIWidget>().depth;
        TargetView = null;
        TargetWidget = null;
        ArrowDirection = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
    }

    protected Vector3 ArrowDirection
    {
        get { return _arrowDirection; }

        set
        {
            _arrowDirection = value;
        }

    }

    /// <summary>
    /// Receives the target's viewport position; the Vector4 rectangle passed in is narrowed
    /// implicitly, and only y matters. From the unset state it snaps: y above 0.5 gives 180,
    /// anything else gives 0. Otherwise it turns z toward that goal at 500 degrees per second and
    /// clamps the result to 0–180. For example, z 100 with y 0.7 and a 0.02 s frame gives 110, and
    /// z 175 with the same frame gives 185, clamped to 180.
    /// </summary>
    private void UpdateArrowDirection(Vector3 viewportPos)
    {
        if (isForceArrowDirection)
        {
            return;
        }

        if (float.IsPositiveInfinity(ArrowDirection.sqrMagnitude))
        {
            if (viewportPos.y > 0.5f)
            {
                ArrowDirection = _downDirection;
            }
            else
            {
                ArrowDirection = Vector3.zero;
            }

        }
        else
        {
            float rotValue = ArrowDirection.z;

            if (viewportPos.y > 0.5f && rotValue < 180)
            {
                rotValue += 500f * Time.deltaTime;
            }

            if (viewportPos.y <= 0.5f && rotValue > 0)
            {
                rotValue -= 500f * Time.deltaTime;
            }

            rotValue = Mathf.Clamp(rotValue, 0, 180);

            ArrowDirection = new Vector3(0, 0, rotValue);
        }

    }

    /// <summary>
    /// Positions the advisor for one frame. A building target needs the main camera, a sprite and
    /// the advisor screen, otherwise the frame is skipped with nothing changed. A widget target
    /// uses its viewport rectangle, optionally clamped to a scroll. With no target, the arrow goes
    /// back to unset so the next target snaps.
    /// </summary>
    public virtual void UpdateAdvisor()
    {
        if (forceStopUpdate)
        {
            return;
        }

        if (TargetView)
        {
            if (!Camera.main)
            {
                return;
            }

            if (!TargetView.SpriteRndr || !TargetView.SpriteRndr.sprite)
            {
                return;
            }

            if (TutorialScreenManager.AdvisorUnborderedScreen == null)
            {
                return;
            }

            // Viewport coordinates run from 0 to 1 starting at the bottom-left, so the 0.5 test in
            // UpdateArrowDirection splits the screen into upper and lower halves.
            Vector3 viewportPos = Camera.main.WorldToViewportPoint(TargetView.transform.position);

            float width = TargetView.SpriteRndr.sprite.bounds.size.x;
            float height = TargetView.SpriteRndr.sprite.bounds.size.y;

            // Projects the corner offset by the full sprite size and halves the difference to get
            // half-extents in viewport units: a centre of (0.4, 0.6) and a corner of (0.5, 0.8)
            // give a half-width of 0.05 and a half-height of 0.1.
            Vector3 newViewportPos = Camera.main.WorldToViewportPoint(TargetView.transform.position + new Vector3(width, height, 0));

            width = Mathf.Abs(newViewportPos.x - viewportPos.x) / 2;
            height = Mathf.Abs(newViewportPos.y - viewportPos.y) / 2;

            // Packed as centre x, centre y, half-width and half-height.
            Vector4 viewportRect = new Vector4(viewportPos.x, viewportPos.y, width, height);

            UpdateArrowDirection(viewportRect);

            TutorialScreenManager.AdvisorUnborderedScreen.UpdatePosition(viewportRect);
            TutorialScreenManager.AdvisorUnborderedScreen.ForceArrowRotation(ArrowDirection);

            TutorialScreenManager.Show(TutorialScreenManager.AdvisorUnborderedScreen);
        }
        else if (TargetWidget)
        {
            var tmp = TutorialHelper.GetViewportPosFromWidget(TargetWidget);

            if (boundingScroll != null)
            {
                scrollBounds = TutorialHelper.GetVerticalBoundsPositions(boundingScroll.UIWidget);

                // Only y is clamped, so a widget scrolled outside the list keeps the advisor at
                // the scroll's top or bottom edge.
                tmp = new Vector4(tmp.x, Mathf.Clamp(tmp.y, scrollBounds.x, scrollBounds.y), tmp.z, tmp.w);
            }

            // Unlike the building branch, the arrow direction is updated here even when the
            // advisor screen is missing.
            UpdateArrowDirection(tmp);

            if (TutorialScreenManager.AdvisorUnborderedScreen == null)
            {
                return;
            }

            TutorialScreenManager.AdvisorUnborderedScreen.UpdatePosition(tmp);
            TutorialScreenManager.AdvisorUnborderedScreen.ForceArrowRotation(ArrowDirection);

            TutorialScreenManager.Show(TutorialScreenManager.AdvisorUnborderedScreen);

        }
        else
        {
            if (!float.IsPositiveInfinity(ArrowDirection.sqrMagnitude))
            {
                ArrowDirection = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
            }
        }

    }

    /// <summary>
    /// Empties the subclass events first, then detaches each source handler so no further source
    /// event reaches this advisor. It then clears the active advisor, shows the empty screen and
    /// drops the targets, which also resets the arrow to unset. Subclasses call it from their own
    /// handlers to end the flow.
    /// </summary>
    public virtual void Stop()
    {
        ClearEvents();

        PanelManager.Instance.PanelOpened -= InternalPanelOpenedHandler;
        PanelManager.Instance.PanelClosed -= InternalPanelClosedHandler;
        PanelManager.Instance.BackPressed -= InternalBackPressedHandler;
        CoreBase.Game.BuildingManager.QueueChanged -= InternalBuildQueueChangedHandler;
        CoreBase.Game.BuildingManager.Changed -= InternalBuildingManagerChangedHandler;
        CoreBase.Game.ResearchManager.QueueChanged -= InternalResearchQueueChangedHandler;
        CoreBase.Game.ResearchManager.Changed -= InternalResearchChangedHandler;
        CoreBase.Game.UnitsManager.Changed -= InternalUnitsManagerChangedHandler;
        CoreBase.Game.UnitsManager.QueueChanged -= InternalUnitsQueueChangedHandler;
        ViewSwitcher.Instance.Changed -= InternalViewChangedHandler;

        TutorialManager.Instance.SetActiveAdvisor(null);
        TutorialScreenManager.Show(TutorialScreenManager.EmptyTutorialScreen);

        TargetView = null;
        TargetWidget = null;
        boundingScroll = null;
    }

    /// <summary>
    /// Each handler is removed before it is added, so running Start again does not double the
    /// subscriptions; the final ClearEvents drops subclass handlers left from an earlier run.
    /// </summary>
    private void PrepareEvents()
    {
        PanelManager.Instance.PanelOpened -= InternalPanelOpenedHandler;
        PanelManager.Instance.PanelOpened += InternalPanelOpenedHandler;

        PanelManager.Instance.PanelClosed -= InternalPanelClosedHandler;
        PanelManager.Instance.PanelClosed += InternalPanelClosedHandler;

        PanelManager.Instance.BackPressed -= InternalBackPressedHandler;
        PanelManager.Instance.BackPressed += InternalBackPressedHandler;

        CoreBase.Game.BuildingManager.QueueChanged -= InternalBuildQueueChangedHandler;
        CoreBase.Game.BuildingManager.QueueChanged += InternalBuildQueueChangedHandler;

        CoreBase.Game.BuildingManager.Changed -= InternalBuildingManagerChangedHandler;
        CoreBase.Game.BuildingManager.Changed += InternalBuildingManagerChangedHandler;

        CoreBase.Game.ResearchManager.QueueChanged -= InternalResearchQueueChangedHandler;
        CoreBase.Game.ResearchManager.QueueChanged += InternalResearchQueueChangedHandler;

        CoreBase.Game.ResearchManager.Changed -= InternalResearchChangedHandler;
        CoreBase.Game.ResearchManager.Changed += InternalResearchChangedHandler;

        CoreBase.Game.UnitsManager.Changed -= InternalUnitsManagerChangedHandler;
        CoreBase.Game.UnitsManager.Changed += InternalUnitsManagerChangedHandler;

        CoreBase.Game.UnitsManager.QueueChanged -= InternalUnitsQueueChangedHandler;
        CoreBase.Game.UnitsManager.QueueChanged += InternalUnitsQueueChangedHandler;

        ViewSwitcher.Instance.Changed -= InternalViewChangedHandler;
        ViewSwitcher.Instance.Changed += InternalViewChangedHandler;

        ClearEvents();
    }

    private void ClearEvents()
    {
        PanelOpened = null;
        PanelClosed = null;
        BuildQueueChanged = null;
        BuildingManagerChanged = null;
        ResearchQueueChanged = null;
        BackPressed = null;
        ResearchChanged = null;
        UnitsManagerChanged = null;
        UnitsQueueChanged = null;
        ViewChanged = null;
    }
}
