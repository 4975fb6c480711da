/*
 * Drives the spotlight steps of a guided tutorial. Each Focus method finds one UI widget or city
 * object, darkens the screen with the shaded tutorial screen, turns the target's bounds into a
 * viewport rectangle, and passes that rectangle and the target object to a spotlight screen before
 * showing it. Quest list and quest panel targets are reached by scrolling first. The spotlight is
 * then drawn in a one-shot ScrollPositionChanged handler, which reads its target from the shared
 * static _targetWidget. City targets are measured inside the TutorialShowPlacement callback, and
 * some steps retry over several frames until the game or panel is ready. Any missing element goes
 * to ErrorHandler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

using CastleView = CityView_v2;

public static class TutorialHelper
{
	/// <summary>
	/// Target shared between FocusOnQuestListItemAfterPanelCreation and
	/// FocusOnQuestListScrollPositionChangedHandler across the scroll. Each sets it back to null
	/// once the spotlight is shown, so a later call never sees a stale widget.
	/// </summary>
	private static UIWidget _targetWidget;

	/// <summary>
	/// Common failure path. It logs the reason, switches to the empty tutorial screen so no shade
	/// or spotlight stays over the UI, then raises the game's tutorial error code. Callers return
	/// right after calling it.
	/// </summary>
	public static void ErrorHandler(string error)
	{
		CoreBase.LogWarning("Error in tutorial. : <" + error + ">");
		TutorialScreenManager.Show(TutorialScreenManager.EmptyTutorialScreen);
		CoreBase.Game.GameError(LanguageDefaults.Common.TutorialErrorCode);
	}

	#region vector calculations

	/// <summary>
	/// Packs a widget's screen rectangle as x,y = centre and z,w = width,height, all in viewport
	/// units. NGUI's worldCorners[0] is the bottom-left corner and [2] is the top-right. Example:
	/// corners at (0.1,0.2) and (0.5,0.4) give (0.3,0.3,0.4,0.2). Every UpdatePosition call on a
	/// spotlight screen here takes this format.
	/// </summary>
	public static Vector4 GetViewportPosFromWidget(UIWidget widget)
	{
		Vector3 bottomLeft = Ngui.Camera.WorldToViewportPoint(widget.worldCorners[0]);
		Vector3 topRight = Ngui.Camera.WorldToViewportPoint(widget.worldCorners[2]);
		float height = topRight.y - bottomLeft.y;
		float width = topRight.x - bottomLeft.x;
		return new Vector4((bottomLeft.x + topRight.x)/2, (topRight.y + bottomLeft.y)/2, width, height);
	}

	/// <summary>
	/// Returns only the bottom and top viewport y of the widget as (bottom, top), using the same
	/// corner projection as GetViewportPosFromWidget.
	/// </summary>
	public static Vector2 GetVerticalBoundsPositions(UIWidget widget)
	{
		Vector3 bottomLeft = Ngui.Camera.WorldToViewportPoint(widget.worldCorners[0]);
		Vector3 topRight = Ngui.Camera.WorldToViewportPoint(widget.worldCorners[2]);
		return new Vector2(bottomLeft.y, topRight.y);
	}

	#endregion

	#region focus on quest

	/// <summary>
	/// Closes all panels before measuring, so the left panel's quest button is read in its final,
	/// uncovered position. It then shows the round-border spotlight on that button.
	/// </summary>
	public static void FocusOnQuestButton()
	{
		TutorialScreenManager.Show(TutorialScreenManager.ShadedTutorialScreen);
		PanelManager.CloseAll();
		UIWidget widget = Ngui.gui.LeftPanel.QuestButtonGameObject.GetComponent<UIWidget>();
		Vector4 pos = GetViewportPosFromWidget(widget);
		TutorialScreenManager.SpotRoundBorderScreen.UpdatePosition(pos);
		TutorialScreenManager.SpotRoundBorderScreen.UpdateTargetGameObject(widget.gameObject);
		TutorialScreenManager.Show(TutorialScreenManager.SpotRoundBorderScreen);
	}



	#endregion

	#region focus on resource building

	/// <summary>
	/// Blinks the child texture that uses one of the two click-effect shaders, toggling it once a
	/// second while the input blocker still targets this object. If several textures match, the
	/// last one found wins. With no match, a destroyed target, or focus moved elsewhere, the loop
	/// ends.
	/// </summary>
	static IEnumerator AnimationRoutine(GameObject target)
	{
		if(target == null)
			yield break;

		var textures = target.GetComponentsInChildren<UITexture>(true);
		GameObject effect = null;
		foreach (var tex in textures)
		{
			// Textures without a material or shader are skipped, so the shader name check below
			// cannot throw.
			if(tex.material == null || tex.material.shader == null)
				continue;
			if(tex.material.shader.name.Equals("Custom/GUIEffects/ClickEffectShader") || tex.material.shader.name.Equals("Custom/GUIEffects/ClickEffectWithMaskShader"))
				effect = tex.gameObject;
		}

		while (effect != null && target != null && Ngui.gui.InputBlockerPanel.TargetObject == target)
		{
			effect.SetActive(!effect.activeSelf);
			yield return new WaitForSeconds(1.0f);
			
		}
		
		yield break;
	}


	/// <summary>
	/// Walks BuildingPanel, BuildingContent, CommonBuildingContent, Scroll and BuildingImproveBlock
	/// in that order. The shared method below then checks that the block exists and is visible.
	/// </summary>
	public static void FocusOnBuildForResourcesButton(DynamicControl panel)
	{
		TutorialScreenManager.Show(TutorialScreenManager.ShadedTutorialScreen);
		var building = panel as BuildingPanel;
		if (building == null)
		{
			ErrorHandler("panel is not building panel");
			return;
		}
		var content = building.FindChild<BuildingContent>();
		var commonContent = content.FindChild<CommonBuildingContent>();
		var mainScroll = commonContent.FindChild<Scroll>();
		var improveBlock = mainScroll.FindChild<BuildingImproveBlock>();

		FocusOnStartForResourcesBtnInImproveBlock(improveBlock);
	}

	/// <summary>
	/// Same lookup for a barracks UnitPanel, ending at a BarrackTrainBlock that is passed on as an
	/// ImproveBlock. The block's slider is moved to its maximum before the button is spotlit.
	/// </summary>
	public static void FocusOnTrainForResourcesButton(DynamicControl panel, int numberOfUnits)
	{
		var barrack = panel as UnitPanel;
		if (barrack == null)
		{
			ErrorHandler("panel is not building panel");
			return;
		}
		var content = barrack.FindChild<CommonUnitContent>();
		var mainScroll = content.FindChild<Scroll>();
		var improveBlock = mainScroll.FindChild<BarrackTrainBlock>();
		improveBlock.Slider.SetMaxSliderValue();

		FocusOnStartForResourcesBtnInImproveBlock(improveBlock);
	}

	/// <summary>
	/// Shared by the build and train paths. It shades the screen, requires a visible block, then
	/// spotlights the first UIButton under the block's improve button object using the rect
	/// spotlight that forces the arrow direction.
	/// </summary>
	public static void FocusOnStartForResourcesBtnInImproveBlock(ImproveBlock improveBlock)
	{
		TutorialScreenManager.Show(TutorialScreenManager.ShadedTutorialScreen);

		if (improveBlock == null || !improveBlock.Visible)
		{
			ErrorHandler("improve Block not exist or not visible");
			return;
		}

		var blockObj = improveBlock.ImproveButtonGameObject.GetComponent<UIWidget>();
		var button = blockObj.GetComponentInChildren<UIButton>();
		var widget = button.GetComponent<UIWidget>();
		Vector4 pos = GetViewportPosFromWidget(widget);
		TutorialScreenManager.SpotRectBorderForceArrowDirectionScreen.UpdatePosition(pos);
		TutorialScreenManager.SpotRectBorderForceArrowDirectionScreen.UpdateTargetGameObject(widget.gameObject);
		TutorialScreenManager.Show(TutorialScreenManager.SpotRectBorderForceArrowDirectionScreen);
	}

	#endregion
	#region focus on quest list elements

	/// <summary>
	/// Quest id waiting to be focused. It is carried from FocusOnQuestListItem to the
	/// after-creation step, which may run later from the Created event or a frame delay. It is
	/// reset to -1 once the item's tutorial rect is found.
	/// </summary>
	private static int _questId = -1;
	/// <summary>
	/// Entry point for spotlighting one quest in the quest list. A wrong panel type is only logged
	/// here and closes all panels, instead of going through ErrorHandler.
	/// </summary>
	public static void FocusOnQuestListItem(DynamicControl panel, int questId)
	{
		var questListPanel = panel as QuestListPanel;

		if (questListPanel == null)
		{
			CoreBase.Log("ERROR: panel is not quest list panel");
			PanelManager.CloseAll();
			return;
		}

		TutorialScreenManager.Show(TutorialScreenManager.ShadedTutorialScreen);

		_questId = questId;
		attemptsToFocusOnQuestListItem = 0;


		if (questListPanel.IsUpdateLocked) // if not update locked then panel maybe already creared and event handler will be never called
		{
			questListPanel.Created += FocusOnQuestListItemAfterPanelCreation;
		}
		else
		{
			FocusOnQuestListItemAfterPanelCreation();
		}
	}

	/// <summary>
	/// Retry counter for the case where the matching item has no TutorialRectGameObject yet.
	/// </summary>
	private static int attemptsToFocusOnQuestListItem = 0;
	/// <summary>
	/// Reads the panel from PanelManager's active panel rather than an argument, because it can run
	/// from an event or a delayed frame. There are two paths. If the QuestListItem returned by
	/// FindChild already has the wanted id, its tutorial rect is spotlit at once. Otherwise the
	/// scroll is moved to the item and the spotlight is drawn in the scroll handler.
	/// </summary>
	public static void FocusOnQuestListItemAfterPanelCreation()
	{
		var questListPanel = PanelManager.Instance.ActivePanel as QuestListPanel;

		if (questListPanel == null)
		{
			CoreBase.Log("ERROR: panel is not quest list panel");
			PanelManager.CloseAll();
			return;
		}
		// Copied locally because the field is reset to -1 on the direct path.
		var questId = _questId;
		// Removing the handler here makes the Created subscription one-shot. In C#, removing a
		// handler that was never added does nothing.
		questListPanel.Created -= FocusOnQuestListItemAfterPanelCreation;
		var bgControl = questListPanel.FindChild<BackgroundControl>();
		var questListItem = bgControl.FindChild<QuestListItem>();
		// Cleared so the null check after the scroll search reflects only this run.
		_targetWidget = null;
		if (questListItem != null && questListItem.Quest.Id == questId)
		{
			var questBackground = questListItem.TutorialRectGameObject;
			if (questBackground == null)
			{
				// The counter goes from 0 to 11 over 11 retries, each 20 frames apart. The twelfth
				// call that still finds no rect reports an error.
				if (attemptsToFocusOnQuestListItem > 10)
				{
					ErrorHandler("no background on quest item in quest list");
					return;
				}
				CoreBase.Log("Warning no background on quest item in quest list. Wait 10 frames attempt: " + attemptsToFocusOnQuestListItem);
				attemptsToFocusOnQuestListItem++;
				Helper.WaitFrame(20, FocusOnQuestListItemAfterPanelCreation);
				return;
			}
			_questId = -1;

			var bgWidget = questBackground.GetComponent<UIWidget>();
			if (bgWidget == null)
			{
				ErrorHandler("no widget on background object on quest item in quest list");
				return;
			}
			var pos = GetViewportPosFromWidget(bgWidget);
			// The spotlight position comes from the tutorial rect, while the target object passed
			// is the list item's own widget.
			_targetWidget = questListItem.UIWidget;
			TutorialScreenManager.SpotRectBorderScreen.UpdatePosition(pos);
			TutorialScreenManager.SpotRectBorderScreen.UpdateTargetGameObject(_targetWidget.gameObject);
			TutorialScreenManager.Show(TutorialScreenManager.SpotRectBorderScreen);

			// Viewport size times screen size gives the click effect size in pixels. Example: a
			// rect 0.4 wide on a 1920-pixel screen gives 768.
			Ngui.gui.InputBlockerPanel.AnimationEffectWidth = (int)(Screen.width * pos.z);
			Ngui.gui.InputBlockerPanel.AnimationEffectHeight = (int)(Screen.height * pos.w);

			_targetWidget = null;
			return;
		}
		else
		{
			// Slow path. It sums the heights of all scroll children, and separately the heights
			// above the wanted item, to find how far down to scroll.
			var scroll = bgControl.FindChild<Scroll>();
			int totalSize = 0;
			int questBackgroundUpperBound = 0;
			bool found = false;

			var childs = scroll.GetChilds<DynamicControl>();
			foreach (var child in childs)
			{
				// Children without a UIWidget fall back to their UIPanel height.
				int size = child.UIWidget != null ? child.UIWidget.height : (int)child.UIPanel.height;
				totalSize += size;
				if (!found && child is QuestListItem && (child as QuestListItem).Quest.Id == questId)
				{
					found = true;
					_targetWidget = child.UIWidget;
				}
				// Heights are added to the upper bound only until the item is found, so it counts
				// only items above it. Example: heights 100, 100, 150, 150 with the target third
				// give an upper bound of 200 and a total of 500.
				if (!found)
					questBackgroundUpperBound += size;
			}

			if (_targetWidget == null)
			{
				ErrorHandler(string.Format("quest list item for questId <{0}> not found", questId));
				return;
			}

			// With the example above, 200 / 500 = 0.4 is passed as the vertical scroll position.
			float scrollPercentage = (float)questBackgroundUpperBound/totalSize;

			// Subscribed before ResetPosition, so the spotlight is drawn when the resulting
			// position change is raised.
			scroll.ScrollPositionChanged += FocusOnQuestListScrollPositionChangedHandler;
			scroll.ResetPosition(new Vector2(0.0f, scrollPercentage));
		}
	}

	/// <summary>
	/// One-shot handler that removes itself, then measures _targetWidget at its scrolled position
	/// and shows the rect spotlight on it. It relies on the slow path of
	/// FocusOnQuestListItemAfterPanelCreation having set _targetWidget.
	/// </summary>
	private static void FocusOnQuestListScrollPositionChangedHandler(bool byUser, ListBox listBox)
	{
		var scroll = listBox as Scroll;
		scroll.ScrollPositionChanged -= FocusOnQuestListScrollPositionChangedHandler;

		Vector4 pos = GetViewportPosFromWidget(_targetWidget);
		TutorialScreenManager.SpotRectBorderScreen.UpdatePosition(pos);
		TutorialScreenManager.SpotRectBorderScreen.UpdateTargetGameObject(_targetWidget.gameObject);
		TutorialScreenManager.Show(TutorialScreenManager.SpotRectBorderScreen);

		_targetWidget = null;
	}

	#endregion



	#region quest panel focus

	/// <summary>
	/// Scrolls the quest panel's scroll to y = 1 and spotlights the take-quest button once the
	/// position change arrives.
	/// </summary>
	public static void FocusOnStartQuestButton(DynamicControl panel)
	{
		TutorialScreenManager.Show(TutorialScreenManager.ShadedTutorialScreen);

		var questPanel = panel as QuestPanel;

		if (questPanel == null)
		{
			ErrorHandler("panel is not quest panel");
			return;
		}

		var bgControl = questPanel.FindChild<BackgroundControl>();
		var scroll = bgControl.FindChild<Scroll>();
		// The scroll is updated and one frame passes before it is reset. The handler is attached
		// inside the delay, so only position changes after that frame trigger it.
		scroll.Update();
		Helper.WaitFrame(1, () =>
		{
			scroll.ScrollPositionChanged += ScrollPositionChangedHandler;
			scroll.ResetPosition(new Vector2(0.0f, 1.0f));

		});
	}

	/// <summary>
	/// One-shot handler for FocusOnStartQuestButton. It unsubscribes, finds the QuestAwardBlock
	/// inside the scroll and spotlights its take-quest button.
	/// </summary>
	private static void ScrollPositionChangedHandler(bool byUser, ListBox listBox)
	{
		var scroll = listBox as Scroll;

		scroll.ScrollPositionChanged -= ScrollPositionChangedHandler;

		var awardBlock = scroll.FindChild<QuestAwardBlock>();
		var widget = awardBlock.TakeQuestButtonGameObject.GetComponent<UIWidget>();
		Vector4 pos = GetViewportPosFromWidget(widget);
		TutorialScreenManager.SpotRectBorderScreen.UpdatePosition(pos);
		TutorialScreenManager.SpotRectBorderScreen.UpdateTargetGameObject(widget.gameObject);
		TutorialScreenManager.Show(TutorialScreenManager.SpotRectBorderScreen);
	}

	#endregion



	#region quest panel resources

	/// <summary>
	/// Scans the scroll's QuestListItem children, stopping at the first one with the given quest
	/// id, and spotlights its award button. It fails through ErrorHandler when no item matches or
	/// the button widget is not visible. No scrolling is done here.
	/// </summary>
	public static void FocusOnTakeRewardButton(DynamicControl panel, int questId)
	{
		TutorialScreenManager.Show(TutorialScreenManager.ShadedTutorialScreen);

		var questListPanel = panel as QuestListPanel;

		if (questListPanel == null)
		{
			ErrorHandler("panel is not quest panel");
			return;
		}

		var bgControl = questListPanel.FindChild<BackgroundControl>();
		var scroll = bgControl.FindChild<Scroll>();
		var items = scroll.GetChilds<QuestListItem>();
		UIWidget buttonWidget = null;
		foreach (var questListItem in items)
		{
			if (questListItem.Quest.Id == questId)
			{
				buttonWidget = questListItem.AwardButtonGameObject.GetComponent<UIWidget>();
				break;
			}
		}

		if (buttonWidget == null)
		{
			ErrorHandler(string.Format("quest item for questId <{0}> not found", questId));
			return;
		}
		if (!buttonWidget.isVisible)
		{
			ErrorHandler(string.Format("take reward button on quest item with questId <{0}> not visible", questId));
			return;
		}
		Vector4 pos = GetViewportPosFromWidget(buttonWidget);
		TutorialScreenManager.SpotRectBorderScreen.UpdatePosition(pos);
		TutorialScreenManager.SpotRectBorderScreen.UpdateTargetGameObject(buttonWidget.gameObject);
		TutorialScreenManager.Show(TutorialScreenManager.SpotRectBorderScreen);
	}

	#endregion

	#region none panel focus

	/// <summary>
	/// Retry counter for FocusOnEmptyBuildingSlotOfType.
	/// </summary>
	private static int attemptsFocusOnEmptyBuilding;

	/// <summary>
	/// Waits until the game is ready and a free cell of the requested placement type exists,
	/// retrying every 10 frames up to 10 times. After that it falls through to the error path for a
	/// missing cell. The spotlight is drawn in the TutorialShowPlacement callback and sized from
	/// the cell's circle collider.
	/// </summary>
	public static void FocusOnEmptyBuildingSlotOfType(DictionaryInfo.PlacementType type)
	{
		if (!CoreBase.Game.IsReady || CastleView.Instance.GetRandomCellViewOfType(type) == null)
		{
			if (attemptsFocusOnEmptyBuilding < 10)
			{
				attemptsFocusOnEmptyBuilding++;
				Helper.WaitFrame(10, () =>
				{
					FocusOnEmptyBuildingSlotOfType(type);
				});
				return;
			}
		}
		attemptsFocusOnEmptyBuilding = 0;
		TutorialScreenManager.Show(TutorialScreenManager.ShadedTutorialScreen);

		// GetRandomCellViewOfType is called again here, so the focused cell may differ from the
		// one seen during the readiness check.
		var cellView = CastleView.Instance.GetRandomCellViewOfType(type);
		if (cellView == null)
		{
			ErrorHandler(string.Format("no empty cell of type <{0}> for building", type));
			return;
		}

		var collider = cellView.GetComponent<CircleCollider2D>();
		if (collider != null)
		{
			CastleView.Instance.TutorialShowPlacement(cellView.PlacementId, () =>
			{
				// Unity's null check is also true for a destroyed object, so a cell removed before
				// the callback runs goes to the error path.
				if (cellView == null)
				{
					ErrorHandler(string.Format("no empty cell of type <{0}> for building", type));
					return;
			}

			var cameraCellPos = Camera.main.WorldToViewportPoint(cellView.transform.position);

			// The collider radius is projected by offsetting the centre along world x. Twice the
			// viewport distance becomes the spotlight width, and the height is half that. Example:
			// a centre at x 0.50 and an edge at 0.56 give width 0.12 and height 0.06.
			var secondPoint = Camera.main.WorldToViewportPoint(cellView.transform.position + new Vector3(collider.radius, 0, 0));
			float size = 2 * Mathf.Abs(secondPoint.x - cameraCellPos.x);
			TutorialScreenManager.SpotUnborderedScreen.UpdatePosition(new Vector4(cameraCellPos.x, cameraCellPos.y, size, size / 2));
			TutorialScreenManager.SpotUnborderedScreen.UpdateTargetGameObject(cellView.gameObject);
			cellView.Animation.SetActive(true);
			TutorialScreenManager.Show(TutorialScreenManager.SpotUnborderedScreen);
			});
		}
		else
		{
			ErrorHandler("no collider on cell view");
		}
	}

	/// <summary>
	/// Repeats the cell's click animation in 3-second cycles while the input blocker targets the
	/// cell. Each cycle is stopped only if the cell is still the target. Once focus moves, the
	/// routine exits without calling StopClickAnimation.
	/// </summary>
	static IEnumerator CellClickAnimationRoutine(CellView cell)
	{
		if(cell == null)
			yield break;

		while (Ngui.gui.InputBlockerPanel.TargetObject == cell.gameObject)
		{
			cell.StartClickAnimation();
			yield return new WaitForSeconds(3.0f);

			if (Ngui.gui.InputBlockerPanel.TargetObject == cell.gameObject)
			{
				cell.StopClickAnimation();
			}
			else
			{
				yield break;
			}
		}
		
		yield break;
	}

	/// <summary>
	/// Returns the building view when one exists and has a sprite renderer, or null after reporting
	/// an error. The return does not depend on the TutorialShowPlacement callback, which draws the
	/// spotlight and starts the click animation.
	/// </summary>
	public static BuildingView FocusOnBuildingOfType(DictionaryInfo.BuildingType type)
	{
		TutorialScreenManager.Show(TutorialScreenManager.ShadedTutorialScreen);

		var building = CastleView.Instance.GetBuildingViewByType(type);
		if (building == null)
		{
			ErrorHandler(string.Format("no building view of type <{0}>", type));
			return null;
		}
		var sprite = building.SpriteRndr;
		if (sprite != null)
		{
			CastleView.Instance.TutorialShowPlacement(building.Building.PlacementId, () =>
			{
				if (building == null)
				{
					ErrorHandler(string.Format("no building view of type <{0}>", type));
					return;
				}

				var cameraCenterPos = Camera.main.WorldToViewportPoint(building.transform.position);
				// The sprite's world size is added to the centre and projected. Half the viewport
				// distance on each axis becomes the spotlight size. Example: a centre at 0.4 and
				// an offset point at 0.6 on x give width 0.1.
				var widthOfBuilding = sprite.sprite.bounds.size.x;
				var heightOfBuilding = sprite.sprite.bounds.size.y;
				var secondPoint = Camera.main.WorldToViewportPoint(building.transform.position + new Vector3(widthOfBuilding, heightOfBuilding, 0));
				widthOfBuilding = Mathf.Abs(secondPoint.x - cameraCenterPos.x) / 2;
				heightOfBuilding = Mathf.Abs(secondPoint.y - cameraCenterPos.y) / 2;

				TutorialScreenManager.SpotUnborderedScreen.UpdatePosition(new Vector4(cameraCenterPos.x, cameraCenterPos.y,
					widthOfBuilding, heightOfBuilding));
				TutorialScreenManager.SpotUnborderedScreen.UpdateTargetGameObject(building.gameObject);
				TutorialScreenManager.Show(TutorialScreenManager.SpotUnborderedScreen);

				// The coroutine runs on the building's own MonoBehaviour, so Unity stops it if
				// that object is destroyed.
				building.StartCoroutine(BuildingClickAnimationRoutine(building));
			});
		}
		else
		{
			ErrorHandler(string.Format("no sprite renderer in building view of type <{0}>", type));
			return null;
		}

		return building;
	}

	/// <summary>
	/// Plays the click animation with 0.5, waits one second, stops it, and repeats while the input
	/// blocker still targets the building. If focus has moved, it exits without stopping the
	/// animation.
	/// </summary>
	static IEnumerator BuildingClickAnimationRoutine(BuildingView building)
	{
		if (building == null)
			yield break;

		while (Ngui.gui.InputBlockerPanel.TargetObject == building.gameObject)
		{
			building.StartClickAnimation(0.5f);
			yield return new WaitForSeconds(1.0f);
			if (Ngui.gui.InputBlockerPanel.TargetObject == building.gameObject)
			{
				building.StopClickAnimation();
			}
			else
			{
				yield break;
			}
		}

		yield break;
	}

	/// <summary>
	/// CommonBuildingContent is looked up directly under BuildingContent first. When it is absent,
	/// it is looked up inside the TabControl instead.
	/// </summary>
	public static void FocusOnFreeBoostButtonInBuildingProgressBlock(DynamicControl panel)
	{
		var building = panel as BuildingPanel;
		if (building == null)
		{
			ErrorHandler("Panel is not building panel");
			return;
		}

		var buildingContent = building.FindChild<BuildingContent>();
		var commonBuildingContent = buildingContent.FindChild<CommonBuildingContent>();
		if (commonBuildingContent == null)
		{
			var tabGroup = buildingContent.FindChild<TabControl>();
			commonBuildingContent = tabGroup.FindChild<CommonBuildingContent>();
		}
		
		var scroll = commonBuildingContent.FindChild<Scroll>();
		var progressBlock = scroll.FindChild<BuildingProgressBlock>();
		FocusOnBoostButtonInProgressBlock(progressBlock);
	}

	/// <summary>
	/// Reaches the barracks training progress block through the tab group and asks for the regular
	/// boost button rather than the free one.
	/// </summary>
	public static void FocusOnBoostButtonInUnitTrainProgressBlock(DynamicControl panel)
	{
		var building = panel as BuildingPanel;
		if (building == null)
		{
			ErrorHandler("Panel is not building panel");
			return;
		}

		var buildingContent = building.FindChild<BuildingContent>();
		var tabGroup = buildingContent.FindChild<TabControl>();
		var barracksgroup = tabGroup.FindChild<BarrackTrainContent>();
		var progressBlock = barracksgroup.FindChild<BarrackTrainingProgressBlock>();
		FocusOnBoostButtonInProgressBlock(progressBlock, false);
	}

	/// <summary>
	/// When free is true it uses FreeBoostButtonGameObject, otherwise BoostButtonGameObject. A
	/// boost object without a UIWidget makes it return with no error and no spotlight.
	/// </summary>
	public static void FocusOnBoostButtonInProgressBlock(ProgressBlock progressBlock, bool free = true)
	{
		GameObject boostButton = null;
		if (free)
		{
			boostButton = progressBlock.FreeBoostButtonGameObject;
		}
		else
		{
			boostButton = progressBlock.BoostButtonGameObject;
		}

		if (boostButton == null)
		{
			ErrorHandler("free boost btn in progress block not found");
			return;
		}

		var blockObj = boostButton.GetComponent<UIWidget>();
		if (blockObj == null) {
			return;
		}
		Vector4 pos = GetViewportPosFromWidget(blockObj);
		TutorialScreenManager.SpotRectBorderScreen.UpdatePosition(pos);
		TutorialScreenManager.SpotRectBorderScreen.UpdateTargetGameObject(blockObj.gameObject);
		TutorialScreenManager.Show(TutorialScreenManager.SpotRectBorderScreen);
	}

	/// <summary>
	/// Clearing the input blocker target first ends any animation loop in this class that is keyed
	/// to the previous target. Store items are matched by building type, and the first match is
	/// spotlit by its tutorial rect, with the item's own widget as target.
	/// </summary>
	public static void FocusOnBuildingInBuildingStoreOfType(DynamicControl panel, DictionaryInfo.BuildingType type)
	{
		Ngui.gui.InputBlockerPanel.TargetObject = null;

		var buildingsStorePanel = panel as BuildingsStorePanel;
		if (buildingsStorePanel == null)
		{
			ErrorHandler("panel is not bulding store panel");
			return;
		}
		var content = buildingsStorePanel.FindChild<BuildingStoreContent>();
		var scroll = content.FindChild<Scroll>();
		var items = scroll.GetChilds<BuildingsStoreItem>();
		foreach (var buildingsStoreItem in items)
		{
			if (buildingsStoreItem.Building.Type == type)
			{
				var background = buildingsStoreItem.TutorialRectGameObject;
				if (background == null)
				{
					ErrorHandler("no tutorial rect on building store item");
					return;
				}
				var bgWidget = background.GetComponent<UIWidget>();
				if (bgWidget == null)
				{
					ErrorHandler("no widget on tutorial rect object on building store item");
					return;
				}
				var pos = GetViewportPosFromWidget(bgWidget);
				TutorialScreenManager.SpotRectBorderScreen.UpdatePosition(pos);
				TutorialScreenManager.SpotRectBorderScreen.UpdateTargetGameObject(buildingsStoreItem.UIWidget.gameObject);
				TutorialScreenManager.Show(TutorialScreenManager.SpotRectBorderScreen);

				// Same pixel sizing of the click effect as on the quest list path.
				Ngui.gui.InputBlockerPanel.AnimationEffectWidth = (int)(Screen.width * pos.z);
				Ngui.gui.InputBlockerPanel.AnimationEffectHeight = (int)(Screen.height * pos.w);
				return;
			}
		}
		ErrorHandler(string.Format("building store item of type <{0}> not found", type));
	}

	/// <summary>
	/// Scans every item in the progress widget with no break. It therefore keeps the free boost
	/// widget of the last building item of this type.
	/// </summary>
	public static void FocusOnBuildingFreeBoostInProgressWidget(DictionaryInfo.BuildingType type)
	{
		Ngui.gui.InputBlockerPanel.TargetObject = null;

		var progressWidget = Ngui.gui.ProgressWidget;
		UIWidget freeBoostButton = null;
		foreach (var item in progressWidget.Items.Items)
		{
			var bItem = item as BuildingProgressItem;
			if (bItem == null || bItem.QueueData.Building.Type != type)
				continue;
			freeBoostButton = bItem.FreeBoostGameObject.GetComponent<UIWidget>();
		}

		if (freeBoostButton == null)
		{
			ErrorHandler("free boost button in progress widget not found");
			return;
		}

		Vector4 pos = GetViewportPosFromWidget(freeBoostButton);
		TutorialScreenManager.SpotRectBorderScreen.UpdatePosition(pos);
		TutorialScreenManager.SpotRectBorderScreen.UpdateTargetGameObject(freeBoostButton.gameObject);
		TutorialScreenManager.Show(TutorialScreenManager.SpotRectBorderScreen);
	}

	/// <summary>
	/// Same last-match scan for research items. Unlike the building and unit variants, it shades
	/// the screen first instead of clearing the input blocker target.
	/// </summary>
	public static void FocusOnResearchFreeBoostInProgressWidget(ResearchType type)
	{
		TutorialScreenManager.Show(TutorialScreenManager.ShadedTutorialScreen);
		var progressWidget = Ngui.gui.ProgressWidget;
		UIWidget freeBoostButton = null;
		foreach (var item in progressWidget.Items.Items)
		{
			var rItem = item as ResearchProgressItem;
			if (rItem == null || rItem.QueueData.Research.Type != type)
				continue;
			freeBoostButton = rItem.FreeBoostGameObject.GetComponent<UIWidget>();
		}

		if (freeBoostButton == null)
		{
			ErrorHandler("free boost button in progress widget not found");
			return;
		}

		Vector4 pos = GetViewportPosFromWidget(freeBoostButton);
		TutorialScreenManager.SpotRectBorderScreen.UpdatePosition(pos);
		TutorialScreenManager.SpotRectBorderScreen.UpdateTargetGameObject(freeBoostButton.gameObject);
		TutorialScreenManager.Show(TutorialScreenManager.SpotRectBorderScreen);
	}

	/// <summary>
	/// Same last-match scan for unit training items of this type, after clearing the input blocker
	/// target.
	/// </summary>
	public static void FocusOnUnitTrainFreeBoostInProgressWidget(UnitType type)
	{
		Ngui.gui.InputBlockerPanel.TargetObject = null;
		var progressWidget = Ngui.gui.ProgressWidget;
		UIWidget freeBoostButton = null;
		foreach (var item in progressWidget.Items.Items)
		{
			var tItem = item as TrainingProgressItem;
			if (tItem == null || tItem.QueueData.Unit.Type != type)
				continue;
			freeBoostButton = tItem.FreeBoostGameObject.GetComponent<UIWidget>();
		}

		if (freeBoostButton == null)
		{
			ErrorHandler("free boost button in progress widget not found");
			return;
		}

		Vector4 pos = GetViewportPosFromWidget(freeBoostButton);
		TutorialScreenManager.SpotRectBorderScreen.UpdatePosition(pos);
		TutorialScreenManager.SpotRectBorderScreen.UpdateTargetGameObject(freeBoostButton.gameObject);
		TutorialScreenManager.Show(TutorialScreenManager.SpotRectBorderScreen);
	}

	/// <summary>
	/// Takes the first march item in the progress widget, regardless of which march it is, and
	/// spotlights its free boost button.
	/// </summary>
	public static void FocusOnMarchBoostInProgressWidget()
	{
		TutorialScreenManager.Show(TutorialScreenManager.ShadedTutorialScreen);
		var progressWidget = Ngui.gui.ProgressWidget;
		UIWidget freeBoostButton = null;
		foreach (var item in progressWidget.Items.Items)
		{
			var tItem = item as MarchProgressItem;
			if (tItem == null)
				continue;
			freeBoostButton = tItem.FreeBoostGameObject.GetComponent<UIWidget>();
			break;
		}

		if (freeBoostButton == null)
		{
			ErrorHandler("free boost button in progress widget not found");
			return;
		}

		Vector4 pos = GetViewportPosFromWidget(freeBoostButton);
		TutorialScreenManager.SpotRectBorderScreen.UpdatePosition(pos);
		TutorialScreenManager.SpotRectBorderScreen.UpdateTargetGameObject(freeBoostButton.gameObject);
		TutorialScreenManager.Show(TutorialScreenManager.SpotRectBorderScreen);
	}

	#endregion
}
