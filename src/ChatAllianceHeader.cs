/*
 * Header for an alliance in the chat. It exposes the alliance icon, name and crest form texture as
 * bindable properties and fills them from the alliance data when its controls are created.
 */
using System;
using EZData;
using UnityEngine;

public class ChatAllianceHeader : DynamicControl
{
  private readonly Data.AllianceData _allianceData;

  private readonly Property<Texture2D> _privateIconProperty = new Property<Texture2D>();
  private readonly Property<string> _privateNameProperty = new Property<string>();
  private readonly Property<Texture2D> _privateFormTextureProperty = new Property<Texture2D>();

  public ChatAllianceHeader( Data.AllianceData allianceData )
    : base( "ChatPanel/AllianceHeader" )
  {
    _allianceData = allianceData;
    Name = _allianceData.Name;
  }

  public Property<Texture2D> IconProperty
  {
    get { return _privateIconProperty; }
  }

  public Texture2D Icon
  {
    get { return IconProperty.GetValue(); }
    set { IconProperty.SetValue( value ); }
  }

  public Property<string> NameProperty
  {
    get { return _privateNameProperty; }
  }

  public string Name
  {
    get { return NameProperty.GetValue(); }
    set { NameProperty.SetValue( value ); }
  }

  public Property<Texture2D> FormTextureProperty
  {
    get { return _privateFormTextureProperty; }
  }

  public Texture2D FormTexture
  {
    get { return FormTextureProperty.GetValue(); }
    set { FormTextureProperty.SetValue( value ); }
  }

  protected override void CreateControls()
  {
    base.CreateControls();

    // The crest string is split on semicolons and needs at least four parts; with fewer, no images
    // are set and only the name from the constructor remains. Part 0 picks the crest icon, part 2
    // the crest color and part 1 the form within that color, each shifted by one, so "2;0;3;x"
    // reads icon entry 3, color entry 4 and form entry 1. Convert.ToInt32 throws on a part that is
    // not a number.
    var split = _allianceData.Gerb.Split( ';' );

    if( split.Length < 4 )
      return;
    
    var color = split[1];     // Изображение в цвете
    var form = split[2];      // Цвет
    var icon = CoreBase.Game.Dictionary.AllianceCrestsIcons[Convert.ToInt32( split[0] ) + 1].AssetId;      // Изображение в гербе
    
    SetImage( IconProperty, icon, false );
    
    // Цвет, в который нужно покрасить форму
    var crestColor = (CrestColor)CoreBase.Game.Dictionary.AllianceCrestsColors[Convert.ToInt32( form ) + 1];
    // Форма
    var formTexture = crestColor.Forms[Convert.ToInt32( color ) + 1].AssetId;
    
    SetImage( FormTextureProperty, formTexture, false );

    Name = _allianceData.Name;
  }
}
