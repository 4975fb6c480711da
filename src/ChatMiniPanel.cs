/*
 * Drives the compact chat strip. Once the game has started, it creates one mini item per chat room
 * from a template, each showing the last two messages of its room. The competition and enemy
 * kingdom items exist only while the user qualifies for them. Selecting an item sets the chat
 * manager's selected room and stores it in player prefs under activeChat, a key ChatPanel also
 * reads and writes. Chat manager, competition, alliance and city events feed these updates.
 */
using System.Collections;
using DictionaryInfo;
using Braredex.Vikings.Server.API;
using Data;
using UnityEngine;

public class ChatMiniPanel : MonoBehaviour
{
  /// <summary>
  /// Template copied for every mini chat item. Each copy must contain children named Label1, Label2
  /// and Icon.
  /// </summary>
  public GameObject ChatMiniItem;
  public UILabelEx CommonMessage1Label;
  public UILabelEx CommonMessage2Label;
  public UILabelEx AllianceMessage1Label;
  public UILabelEx AllianceMessage2Label;
  public UILabelEx CompetitionMessage1Label;
  public UILabelEx CompetitionMessage2Label;
  public UILabelEx EnemyKingdomMessage1Label;
  public UILabelEx EnemyKingdomMessage2Label;

  public UIWidget CommonChatWidget;
  public UIWidget AllianceChatWidget;
  public UIWidget CompetitionChatWidget;
  public UIWidget EnemyKingdomChatWidget;

  public MiniChatListBox MiniChatListBox;

  /// <summary>
  /// Set when the full chat is requested while the mini list is busy. The next item selection opens
  /// ChatPanel and clears it.
  /// </summary>
  private bool _waitForListBox;
  /// <summary>
  /// Makes the widget creation and event subscriptions in GameStartedHandler happen only on the
  /// first game start.
  /// </summary>
  private bool _initialized;

  protected virtual string CommonChatIcon
  {
    get
    {
      return TabButtonIcons.Chat;
    }
  }

  protected virtual string AllianceChatIcon
  {
    get
    {
      return TabButtonIcons.ChatAlliance;
    }
  }

  protected virtual string CompetitionChatIcon
  {
    get
    {
      return TabButtonIcons.CompetitionChat;
    }
  }
  protected virtual string EnemyChatIcon
  {
    get
    {
      return TabButtonIcons.EnemyKingdomChat;
    }
  }

  /// <summary>
  /// The coroutine is started on the PanelManager instance rather than on this component, so it
  /// runs for as long as that object does.
  /// </summary>
  private void Awake()
  {
    PanelManager.Instance.StartCoroutine( Init() );
  }

  /// <summary>
  /// Polls once per frame until the game exists, then waits for its start event. Nothing else is
  /// set up before that.
  /// </summary>
  IEnumerator Init()
  {
    while( CoreBase.Game == null )
      yield return null;

    CoreBase.LogVerbose( "ChatMiniPanel.Init: game created" );

    CoreBase.Game.GameStarted += GameStartedHandler;
  }

  /// <summary>
  /// These event handlers ignore their arguments and only check again whether the competition item
  /// should exist.
  /// </summary>
  void UpdateCompetition( CompetitionData v )
  {
    UpdateCompetition();
  }

  void AllianceRemoveUserHandler()
  {
    UpdateCompetition();
  }

  void AllianceInfoGetted( AllianceData v )
  {
    UpdateCompetition();
  }

  void AllianceOnAllianceRemoved()
  {
    UpdateCompetition();
  }

  void AllianceOnAllianceAdded( AllianceData v )
  {
    UpdateCompetition();
  }

  void AllianceMemberChangedHandler( AllianceMemberEventData v )
  {
    UpdateCompetition();
  }

  /// <summary>
  /// Creation order fixes list positions: the common and alliance items come first, the enemy
  /// kingdom item is inserted at position 1, and the competition item is added at the end. Chat
  /// messages are refreshed on every game start, not only the first.
  /// </summary>
  void GameStartedHandler()
  {
    CoreBase.LogVerbose( "ChatMiniPanel.GameStartedHandler" );

    if( !_initialized )
    {
      var miniChatMessageCommon = Instantiate( ChatMiniItem );
      CommonChatWidget = miniChatMessageCommon.GetComponent<UIWidget>();
      CommonMessage1Label = miniChatMessageCommon.transform.Find( "Label1" ).GetComponent<UILabelEx>();
      CommonMessage2Label = miniChatMessageCommon.transform.Find( "Label2" ).GetComponent<UILabelEx>();
      miniChatMessageCommon.transform.Find( "Icon" ).GetComponent<UISprite>().spriteName = CommonChatIcon;

      var miniChatMessageAlliance = Instantiate( ChatMiniItem );
      AllianceChatWidget = miniChatMessageAlliance.GetComponent<UIWidget>();
      AllianceMessage1Label = miniChatMessageAlliance.transform.Find( "Label1" ).GetComponent<UILabelEx>();
      AllianceMessage2Label = miniChatMessageAlliance.transform.Find( "Label2" ).GetComponent<UILabelEx>();
      miniChatMessageAlliance.transform.Find( "Icon" ).GetComponent<UISprite>().spriteName = AllianceChatIcon;

      CoreBase.Game.ChatManager.MessagesAdded += ChatManager_MessagesAdded;
      CoreBase.Game.ChatManager.ChatSelected += ChatManagerOnChatSelected;
      CoreBase.Game.ChatManager.UpdateAllianceMessages += ChatManagerOnUpdateAllianceMessages;

      CoreBase.Game.CompetitionsManager.Opened += UpdateCompetition;
      CoreBase.Game.CompetitionsManager.Added += UpdateCompetition;
      CoreBase.Game.CompetitionsManager.UpdateStatus += UpdateCompetition;
      CoreBase.Game.CompetitionsManager.Deleted += CompetitionRemoved;

      CoreBase.Game.AllianceManager.AllianceMemberChanged += AllianceMemberChangedHandler;
      CoreBase.Server.Alliance.AllianceAdded += AllianceOnAllianceAdded;
      CoreBase.Server.Alliance.AllianceRemoved += AllianceOnAllianceRemoved;
      CoreBase.Server.Alliance.AllianceInfo += AllianceInfoGetted;
      CoreBase.Server.Alliance.AllianceRemoveUser += AllianceRemoveUserHandler;
      CoreBase.Server.City.CityPhantomChanged += PhantomChangedHandler;

      // Defaults to room value 1, which ChatManagerOnChatSelected maps back to list index 0.
      int activeChatIndex = PlayerPrefs.GetInt( "activeChat", 1 );

      MiniChatListBox.AddItem( CommonChatWidget );
      MiniChatListBox.AddItem( AllianceChatWidget );

      UpdateCompetition();
      PhantomChangedHandler( null );

      // The selection is restored before the ItemSelected handler is attached. Any selection event
      // this assignment triggers therefore does not reach that handler or rewrite the stored
      // value.
      CoreBase.Game.ChatManager.SelectedChat = (ChatRoomType)activeChatIndex;

      MiniChatListBox.ItemSelected += index =>
        {
          UIChatInput.Current = null;
          // List index and room value differ by one: index 0 becomes room value 1, and
          // ChatManagerOnChatSelected applies the reverse.
          CoreBase.Game.ChatManager.SelectedChat = ( ChatRoomType )( index + 1 );
          PlayerPrefs.SetInt( "activeChat", ( int )CoreBase.Game.ChatManager.SelectedChat );
          if( _waitForListBox )
          {
            PanelManager.Instance.OpenPanel( typeof( ChatPanel ), null );
            _waitForListBox = false;
          }
        };
    }

    UpdateChatMessages();
    _initialized = true; 
  }

  void UpdateCompetition( System.Collections.Generic.List<int> v )
  {
    UpdateCompetition();
  }

  /// <summary>
  /// The competition item is removed only once no kingdom battle competition id is left. The Unity
  /// bool test skips the case where the widget does not exist.
  /// </summary>
  void CompetitionRemoved( int v )
  {
    if( CoreBase.Game.CompetitionsManager.KingdomBattleCompetitionId == 0 && CompetitionChatWidget )
    {
      MiniChatListBox.RemoveItem( CompetitionChatWidget );
      Destroy( CompetitionChatWidget.gameObject );
      CompetitionChatWidget = null;
    }
  }

  /// <summary>
  /// The argument is ignored, which lets initialisation call this with null. The enemy kingdom item
  /// depends on whether the current city has a phantom: it is created once, and it is removed
  /// together with its game object when the phantom is gone.
  /// </summary>
  void PhantomChangedHandler( CityPhantomData v )
  {
    if( CoreBase.Game.User.CurrentCity.CityPhantom != null )
    {
      if( EnemyKingdomChatWidget == null )
      {
        var miniChatMessageEnemyKingdom = Instantiate( ChatMiniItem );
        EnemyKingdomChatWidget = miniChatMessageEnemyKingdom.GetComponent<UIWidget>();
        EnemyKingdomMessage1Label = miniChatMessageEnemyKingdom.transform.Find( "Label1" ).GetComponent<UILabelEx>();
        EnemyKingdomMessage2Label = miniChatMessageEnemyKingdom.transform.Find( "Label2" ).GetComponent<UILabelEx>();
        MiniChatListBox.AddItem( EnemyKingdomChatWidget, 1 );
        miniChatMessageEnemyKingdom.transform.Find( "Icon" ).GetComponent<UISprite>().spriteName = EnemyChatIcon;
      }
    }
    else if( EnemyKingdomChatWidget )
    {
      MiniChatListBox.RemoveItem( EnemyKingdomChatWidget );
      Destroy( EnemyKingdomChatWidget.gameObject );
      EnemyKingdomChatWidget = null;
    }
  }

  /// <summary>
  /// While the user has no data for the kingdom battle competition, this neither adds nor removes
  /// anything. Otherwise the item exists only while the user leads an alliance.
  /// </summary>
  void UpdateCompetition()
  {
    CompetitionData competitionData;
    CoreBase.Game.User.Competitions.TryGetValue( CoreBase.Game.CompetitionsManager.KingdomBattleCompetitionId, out competitionData );
    if( competitionData == null )
      return;

    if( CoreBase.Game.User.Alliance != null && CoreBase.Game.User.Alliance.Leader.Id == CoreBase.Game.User.Id )
    {
      if( CompetitionChatWidget == null )
      {
        var miniChatMessageCompetition = Instantiate( ChatMiniItem );
        CompetitionChatWidget = miniChatMessageCompetition.GetComponent<UIWidget>();
        CompetitionMessage1Label = miniChatMessageCompetition.transform.Find( "Label1" ).GetComponent<UILabelEx>();
        CompetitionMessage2Label = miniChatMessageCompetition.transform.Find( "Label2" ).GetComponent<UILabelEx>();
        MiniChatListBox.AddItem( CompetitionChatWidget );
        miniChatMessageCompetition.transform.Find( "Icon" ).GetComponent<UISprite>().spriteName = CompetitionChatIcon;
      }
    }
    else if( CompetitionChatWidget )
    {
      MiniChatListBox.RemoveItem( CompetitionChatWidget );
      Destroy( CompetitionChatWidget.gameObject );
      CompetitionChatWidget = null;
    }
  }

  /// <summary>
  /// Mirrors a room change made elsewhere into the mini list, using the same offset of one.
  /// </summary>
  void ChatManagerOnChatSelected( ChatRoomType chatType )
  {
    MiniChatListBox.SelectItem( ( int )chatType - 1 );
  }

  private void ChatManagerOnUpdateAllianceMessages()
  {
    UpdateChatMessages();
  }

  /// <summary>
  /// Defers the refresh by 0.3 s under a named wait. UpdateChatMessages stops that wait first, so a
  /// direct refresh replaces a pending one.
  /// </summary>
  void ChatManager_MessagesAdded( Data.ChatData v )
  {
    CoreBase.LogVerbose( "ChatMiniPanel.ChatManager_MessagesAdded" );
    Helper.Wait( 0.3f, UpdateChatMessages, "ChatMiniPanel.UpdateChatMessages" );
  }

  /// <summary>
  /// For each room, label 1 gets the second to last message and label 2 the last. With 5 messages
  /// these are indices 3 and 4; with one message it goes to label 1 and label 2 is set to a single
  /// space; with none, both labels are blanked.
  /// </summary>
  public void UpdateChatMessages()
  {
    Helper.StopWait( "ChatMiniPanel.UpdateChatMessages" );

    CoreBase.LogVerbose( "ChatMiniPanel.UpdateChatMessages: user={0}, chat room={1}", CoreBase.Game.User, CoreBase.Game.ChatManager.SelectedChat );

    if( CoreBase.Game.User == null )
      return;

    var messagesCommon = CoreBase.Game.ChatManager.GetMessages( ChatRoomType.CommonText );
    var messagesAlliance = CoreBase.Game.ChatManager.GetMessages( ChatRoomType.AllianceText );
    var messagesCompetitions = CoreBase.Game.ChatManager.GetMessages( ChatRoomType.CompetitionText );
    var messagesEnemy = CoreBase.Game.ChatManager.GetMessages( ChatRoomType.EnemyKingdomText );

    if( messagesCommon.Count > 1 )
    {
      ShowMessage( messagesCommon[messagesCommon.Count - 2], CommonMessage1Label );
      ShowMessage( messagesCommon[messagesCommon.Count - 1], CommonMessage2Label );
    }
    else if( messagesCommon.Count > 0 )
    {
      ShowMessage( messagesCommon[messagesCommon.Count - 1], CommonMessage1Label );
      CommonMessage2Label.text = " ";
    }
    else
    {
      CommonMessage1Label.text = " ";
      CommonMessage2Label.text = " ";
    }

    if( messagesAlliance.Count > 1 )
    {
      ShowMessage( messagesAlliance[messagesAlliance.Count - 2], AllianceMessage1Label );
      ShowMessage( messagesAlliance[messagesAlliance.Count - 1], AllianceMessage2Label );
    }
    else if( messagesAlliance.Count > 0 )
    {
      ShowMessage( messagesAlliance[messagesAlliance.Count - 1], AllianceMessage1Label );
      AllianceMessage2Label.text = " ";
    }
    else
    {
      AllianceMessage1Label.text = " ";
      AllianceMessage2Label.text = " ";
    }

    // Competition and enemy kingdom labels exist only while their items do, so the Unity bool test
    // skips them otherwise.
    if( CompetitionMessage1Label && CompetitionMessage2Label )
    {
      if( messagesCompetitions.Count > 1 )
      {
        ShowMessage( messagesCompetitions[messagesCompetitions.Count - 2], CompetitionMessage1Label );
        ShowMessage( messagesCompetitions[messagesCompetitions.Count - 1], CompetitionMessage2Label );
      }
      else if( messagesCompetitions.Count > 0 )
      {
        ShowMessage( messagesCompetitions[messagesCompetitions.Count - 1], CompetitionMessage1Label );
        CompetitionMessage2Label.text = " ";
      }
      else
      {
        CompetitionMessage1Label.text = " ";
        CompetitionMessage2Label.text = " ";
      }
    }

    if( EnemyKingdomMessage1Label && EnemyKingdomMessage2Label )
    {
      if( messagesEnemy.Count > 1 )
      {
        ShowMessage( messagesEnemy[messagesEnemy.Count - 2], EnemyKingdomMessage1Label );
        ShowMessage( messagesEnemy[messagesEnemy.Count - 1], EnemyKingdomMessage2Label );
      }
      else if( messagesEnemy.Count > 0 )
      {
        ShowMessage( messagesEnemy[messagesEnemy.Count - 1], EnemyKingdomMessage1Label );
        EnemyKingdomMessage2Label.text = " ";
      }
      else
      {
        EnemyKingdomMessage1Label.text = " ";
        EnemyKingdomMessage2Label.text = " ";
      }
    }

    CoreBase.LogVerbose( "ChatMiniPanel.UpdateChatMessages: messages count={0}", messagesCommon.Count );
  }

  protected virtual void ShowMessage( Data.ChatData data, UILabelEx label )
  {
    // Chat positions in the message are parsed first. Then the time as HH:mm, the full name and
    // the text are wrapped in NGUI color tags.
    string message = Helper.ParseChatPositions( data.Message );

    message = string.Format( "[92907B]{0:HH:mm}[-] [B4CE6C]{1}[-][92907B]: {2}[-]", data.Time, data.FirstName + " " + data.LastName, message );

    label.text = message;
  }

  /// <summary>
  /// Ignored while the upper panel is fullscreen. When the mini list is not idle, opening is
  /// deferred to its next selection through _waitForListBox.
  /// </summary>
  public void OpenChatClicked()
  {
    if( Ngui.gui.UpPanel.IsFullscreen )
      return;

    SoundManager.Instance.PlaySoundByName( "tap_knobe_a" );

    if( MiniChatListBox.IsIdle )
      PanelManager.Instance.OpenPanel( typeof( ChatPanel ), null );
    else
      _waitForListBox = true;
  }
}
