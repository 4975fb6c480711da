/*
 * Base for controls that show a user avatar: subclasses call InitAvatar with a URL, and Helper
 * loads the image into AvatarProperty, which the prefab binds to.
 */
using EZData;
using UnityEngine;

public class ControlWithAvatar : DynamicControl
{
	private readonly Property<Texture2D> _privateAvatarProperty = new Property<Texture2D>();

	public Property<Texture2D> AvatarProperty
	{
		get
		{
			return _privateAvatarProperty;
		}
	}

	public Texture2D Avatar
	{
		get
		{
			return AvatarProperty.GetValue();
		}
		set
		{
			AvatarProperty.SetValue(value);
		}
	}

	/// <summary>
	/// The prefab name goes straight to the base with no fallback.
	/// </summary>
	public ControlWithAvatar(string prefabName = null)
		: base(prefabName)
	{
	}

	protected virtual void InitAvatar(string avatarUrl)
	{
		Helper.LoadUserAvatar(avatarUrl, AvatarProperty);
	}
}
