/// <summary>
/// Requirement item panel whose content is a location bookmark item, with an empty overridable
/// top-border hook called first.
/// </summary>
public class LocationBookmarkRequirementItemPanel : RequirementItemPanel
{
    protected override void CreateContent()
    {
        AddTopBorder();

        Content = new LocationBookmarkRequirementItemContent();

        AddChild(Content);
    }

    protected virtual void AddTopBorder()
    {
    }
}
