/*
 * Shows one resource from ResourcesListBaseBlock as an icon and a count. The constructor does all
 * the work: it formats the count and loads the icon that the client settings give for the resource
 * type.
 */
using Data;
using Braredex.Vikings.Server.API;
using Helper = Client.Utils.Helper;

public class ResourcesListItem : DynamicControl
{
    public ResourcesListItem( ResourcesListBaseBlock.ResourceData resource ):
        base( "Common/ResourcesListItem" )
    {
        // The count is kept as text, so the prefab shows the formatted string rather than the raw
        // number.
        this.Count = Helper.FormatNumberWithSeparator( resource.Count );
        this.SetImage( this.TextureProperty, CoreBase.Game.Dictionary.ClientSettings.GetResourceIconPath( resource.Type ), false );
    }

    private readonly EZData.Property<UnityEngine.Texture2D> _privateTextureProperty = new EZData.Property<UnityEngine.Texture2D>();
    public EZData.Property<UnityEngine.Texture2D> TextureProperty
    {
        get
        {
            return this._privateTextureProperty;
        }
    }

    public UnityEngine.Texture2D Texture
    {
        get
        {
            return this.TextureProperty.GetValue();
        }
        set
        {
            this.TextureProperty.SetValue(value);
        }
    }

    private readonly EZData.Property<string> _privateCountProperty = new EZData.Property<string>();
    public EZData.Property<string> CountProperty
    {
        get
        {
            return this._privateCountProperty;
        }
    }

    public string Count
    {
        get
        {
            return this.CountProperty.GetValue();
        }
        set
        {
            this.CountProperty.SetValue(value);
        }
    }
}
