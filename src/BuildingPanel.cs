/*
 * Shows information for one building in a captioned panel that is kept when panels are cleaned.
 * Tab handling, back navigation and the building type are passed on to a single BuildingContent
 * child.
 */
using Data;
using DictionaryInfo;
using UnityEngine;

/// <summary>
/// Панель информации о здании
/// </summary>
public class BuildingPanel : CaptionPanel
{
  public BuildingData BuildingData { get; private set; }

  private BuildingContent _buildingContent;

  protected override void CreateControls()
  {
    base.CreateControls();

    DontCleanPanel = true;

    // A building taken from the building data takes precedence over one passed directly. With
    // neither, no caption is set.
    BuildingData = Data.Get<BuildingData>( "buildingData" );
    var building = Data.Get<Building>( "building" );
    if( BuildingData != null )
      building = BuildingData.Building;

    if( building != null )
      Caption = Language.BuildingInfo.Building + ": " + Language.Buildings.Name[building.Id];

    _buildingContent = AddChild( new BuildingContent( building ) ) as BuildingContent;
  }

  /// <summary>
  /// Reports false when the content was never created, and otherwise returns the content's own
  /// answer.
  /// </summary>
  public override bool Back()
  {
    return _buildingContent != null && _buildingContent.Back();
  }

  public void SetTab( int index )
  {
    _buildingContent.SetTab( index );
  }

  public DictionaryInfo.BuildingType GetBuildingType()
  {
    // Undefined is returned when there is no content.
    return _buildingContent != null ? _buildingContent.GetBuildingType() : DictionaryInfo.BuildingType.Undefined;
  }

  public DynamicControl GetTabByIndex( int index )
  {
    return _buildingContent.GetTabByIndex( index );
  }
}
