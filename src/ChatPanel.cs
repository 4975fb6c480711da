/*
 * Full chat window with one swipeable tab per available room. The common and alliance tabs are
 * always present, an enemy kingdom tab appears while the current city has a phantom, and a chief
 * tab appears for the alliance leader during a kingdom battle. The selected tab is restored from
 * and saved to the activeChat player pref shared with ChatMiniPanel. For each gesture, press and
 * drag events from the tab control decide whether a horizontal drag flips tabs or a vertical drag
 * scrolls the chat list.
 */
using System;
using Braredex.Vikings.Server.API;
using UnityEngine;

public class ChatPanel : CaptionPanel
{
  private ScrollableTabControl tabs;
  float _lastDeltaX;
  float _lastDeltaY;
  bool _pressed;
  bool _needToUpdateEnabled;
  CommonChatTab _commonTab;
  AllianceChatTab _allianceTab;
  CompetitionChatTab _competitionTab;
  EnemyKingdomChatTab _enemyKingdomTab;

  public ChatPanel()
  {
  }

  protected override void CreateControls()
  {
    base.CreateControls();
    DontCleanPanel = true;
    Caption = Language.Chat_Dialog.Win_Name;

    tabs = AddChild(IoCSetup.Resolve<ScrollableTabControl>()) as ScrollableTabControl;

    _commonTab = IoCSetup.Resolve<CommonChatTab>();
    var tabButton = tabs.AddTab( _commonTab, TabButtonIcons.Chat );
    tabButton.Text = Language.Chat_Dialog.Tab_All;
    // When there is an enemy kingdom tab, the first tab is relabelled as the user's own kingdom.
    if( CoreBase.Game.User.CurrentCity.CityPhantom != null )
    {
      _enemyKingdomTab = new EnemyKingdomChatTab();
      tabButton.Text = Language.Chat_Dialog.Tab_MyKingdom;

      tabButton = tabs.AddTab( _enemyKingdomTab, TabButtonIcons.EnemyKingdomChat );
      tabButton.Text = Language.Chat_Dialog.Tab_EnemyKingdom;
    }

    _allianceTab = IoCSetup.Resolve<AllianceChatTab>();
    tabButton = tabs.AddAllianceTab( _allianceTab, TabButtonIcons.ChatAlliance );
    tabButton.Text = Language.Chat_Dialog.Tab_Alliance;

    if( CoreBase.Game.CompetitionsManager.KingdomBattleCompetitionId != 0 && CoreBase.Game.User.Alliance != null && CoreBase.Game.User.Alliance.Leader.Id == CoreBase.Game.User.Id )
    {
      _competitionTab = new CompetitionChatTab();
      tabButton = tabs.AddTab( _competitionTab, TabButtonIcons.CompetitionChat );
      tabButton.Text = Language.Chat_Dialog.Tab_Chief;
    }

    // Stored values are room values, one above the tab index. With no stored value, GetInt returns
    // 0 and -1 is passed.
    var index = PlayerPrefs.GetInt( "activeChat" );
    tabs.SetSelectedIndex( index -1, false );

    tabs.Changed += () =>
      {
        UIChatInput.Current = null;
        CoreBase.Game.ChatManager.SelectedChat = ( ChatRoomType )( tabs.SelectedIndex + 1 );
        PlayerPrefs.SetInt( "activeChat", ( int )CoreBase.Game.ChatManager.SelectedChat );
      };

    tabs.ScrollDragged += DragHandler;
    tabs.Pressed += PressHandler;
  }

  /// <summary>
  /// Input fields are disabled while the finger is down, and the next non-zero drag decides again
  /// which control may drag.
  /// </summary>
  void PressHandler( bool pressed )
  {
    _pressed = pressed;
    _needToUpdateEnabled = true;
    InputFieldsEnabled = !_pressed;
  }

  void DragHandler( float deltaX, float deltaY )
  {
    _lastDeltaX = deltaX;
    _lastDeltaY = deltaY;

    if( _needToUpdateEnabled )
    {
      if( _lastDeltaX != 0 || _lastDeltaY != 0 )
      {
        UpdateEnabled();
        _needToUpdateEnabled = false;
      }
    }
  }

  /// <summary>
  /// During a press the larger axis wins: deltas (5, 2) let the tabs scroll and stop list dragging,
  /// while (2, 5) lock the tabs and let the list drag. A tie counts as vertical. After release,
  /// both are enabled again.
  /// </summary>
  void UpdateEnabled()
  {
    if( _pressed )
    {
      if( Math.Abs( _lastDeltaX ) > Math.Abs( _lastDeltaY ) )
      {
        tabs.SetEnabled( true );
        //перелистываем чаты и отключаем колайдеры текстбоксов
        SetEndabledChatsBoxColliders( false );
      }
      else
      {
        tabs.SetEnabled( false );
        //зажимаем список чата и включаем колайдеры текстбоксов
        SetEndabledChatsBoxColliders( true );
      }
    }
    else
    {
      tabs.SetEnabled( true );
      SetEndabledChatsBoxColliders( true );
    }
  }

  private bool InputFieldsEnabled
  {
    set
    {
      if( tabs == null ) 
        return;
      
      foreach( var tab in tabs.GetTabs<BaseChatTab>() )
        tab.InputFieldsEnabled = value;
    }
  }

  /// <summary>
  /// Only the common and alliance tabs are changed, and each one only once its scroll content
  /// exists.
  /// </summary>
  private void SetEndabledChatsBoxColliders( bool enabled )
  {
    if( _commonTab.ScrollContent != null )
    {
      Transform guiFieldsTransform = _commonTab.ScrollContent;

      var pressScripts = guiFieldsTransform.GetComponentsInChildren<UIForwardEvents>();
      if( pressScripts != null )
        for( int i = 0; i < pressScripts.Length; i++ )
          pressScripts[i].onDrag = enabled;

      var ttt = guiFieldsTransform.GetComponentInChildren<UIListBox>();
      ttt.DragEnabled = enabled;
    }

    if( _allianceTab.ScrollContent != null )
    {
      Transform guiFieldsTransform = _allianceTab.ScrollContent;

      var pressScripts = guiFieldsTransform.GetComponentsInChildren<UIForwardEvents>();
      if( pressScripts != null )
        for( int i = 0; i < pressScripts.Length; i++ )
          pressScripts[i].onDrag = enabled;

      var ttt = guiFieldsTransform.GetComponentInChildren<UIListBox>();
      ttt.DragEnabled = enabled;
    }
  }

  public override void Clean()
  {
    base.Clean();

    tabs.ScrollDragged -= DragHandler;
  }
}
