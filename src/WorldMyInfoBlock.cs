/// <summary>
/// Fills the inherited user-info fields with the owner of the selected world location: avatar,
/// name, total power and alliance name. When the inherited HasDignity flag is set, it also shows
/// the dignity title and image. The block hides itself when the location has no owner, and returns
/// early when there is no location.
/// </summary>
public class WorldMyInfoBlock : WorldUserInfoBlock
{
	#region Constructors (1) 

	public WorldMyInfoBlock()
	{
	}

	#endregion Constructors 

	#region Methods (1) 

	// Protected Methods (1) 

	protected override void UpdateControls()
	{
		base.UpdateControls();

		var wl = Data.WorldLocation;

		if(wl == null)
		{
			return;
		}

		Visible = wl.Data.User != null;

		if(!Visible)
		{
			return;
		}

		Helper.LoadUserAvatar(wl.Data.User.Photo, ImageProperty);
		Name = DataHelper.GetUserName(wl.Data.User);
		Power = string.Format("[dca563]" + Language.Locations_Dialog.Power + "[-] [FFe49c]{0}[-]", Helper.FormatNumberWithSeparator(wl.Data.User.PowerTotal));
		// An alliance whose name is the empty string is shown with the localized missing text
		// instead.
		Alliance = string.Format("[dca563]" + Language.Bookmarks_Dialog.Alliance + ": [-] [FFe49c]{0}[-]", GetLocationAlliance().Name != string.Empty ? GetLocationAlliance().Name : Language.Locations_Dialog.IsMissing);

		DignityIconVisible = HasDignity;

		if(HasDignity)
		{
			DignityCaption = Language.Locations_Dialog.Title;
			// The title text is indexed by the numeric dignity id, while the image is looked up in
			// the dictionary keyed by the id itself.
			DignityName = string.Format("[u]{0}[-]", Language.PlaceOfPower_Title_Dialog.Titles_Name[(int)Data.WorldLocation.Data.DignityId].Value );
			SetImage(DignityImageProperty, CoreBase.Game.Dictionary.Dignities[Data.WorldLocation.Data.DignityId].Image, false);
		}
		else
		{
			DignityCaption = string.Empty;
			DignityName = string.Empty;
			DignityImage = null;
		}

		GetLocationAlliance();
	}

	#endregion Methods 
}
