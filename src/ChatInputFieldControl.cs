/*
 * Chat message input bound to one room type. It sends its trimmed text to the chat server and can
 * switch all of its colliders on or off.
 */
using Braredex.Vikings.Server.API;
using UnityEngine;

public class ChatInputFieldControl : MailInputFieldControl
{
  private readonly int _roomId;

  private readonly ChatRoomType _roomType;
  private Collider[] _colliders;

  public ChatInputFieldControl( ChatRoomType type, int id = 0 )
  {
    _roomType = type;
    _roomId = id;
  }
  
  public override void SendClicked()
  {
    // Alliance room messages are dropped when the user has no alliance. Text that is empty after
    // trimming is never sent.
    if( _roomType == ChatRoomType.AllianceText && CoreBase.Game.User.Alliance == null )
      return;

    string text = string.IsNullOrEmpty( CurrentText ) ? string.Empty : CurrentText.Trim();
    if( string.IsNullOrEmpty( text ) )
      return;

    CoreBase.Server.Chat.SendMessage( text, _roomType );
    CurrentText = string.Empty;
    SoundManager.Instance.PlaySoundByName( "click_base" );
  }

  protected override void CreateControls()
  {
    base.CreateControls();
    // Inactive children are included, so colliders that are hidden now are still toggled later.
    // Before this runs, the setter below does nothing.
    _colliders = Instance.GetComponentsInChildren<Collider>( true );
  }

  public bool InputFieldsEnabled
  {
    set
    {
      if( _colliders == null ) 
        return;
      
      for( int i = 0; i < _colliders.Length; i++ )
        _colliders[i].enabled = value;
    }
  }
}
