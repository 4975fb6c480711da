/*
 * Competition info block whose icon comes from a web address given at construction. The texture is
 * requested into IconProperty when the controls are created. An empty address skips the download.
 */
using UnityEngine;
using EZData;

public class SystemCompetitionInfoControl : DynamicControl 
{
    private readonly string _imageUrl;
	private readonly Property<Texture2D> _privateIconProperty = new Property<Texture2D>();

	public SystemCompetitionInfoControl(string imageUrl)
		:base("Mail/System/Block/CompetitionInfoBlock")
	{
		_imageUrl = imageUrl;
	}
	
	public Property<Texture2D> IconProperty
	{
		get { return _privateIconProperty; }
	}
	
	public Texture2D Icon
	{
		get
		{
			return IconProperty.GetValue();
		}
		set
		{
			IconProperty.SetValue((value));
		}
	}
	
	protected override void CreateControls()
	{
		base.CreateControls();		
		
		if (_imageUrl.Length>0)
			Helper.LoadWebTexture(_imageUrl,IconProperty,null,this);
		
		// Update runs whether or not a download was started.
		Update();
	}
}
