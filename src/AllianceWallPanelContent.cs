/*
 * Keeps the alliance wall list in step with the server and handles selection and deletion.
 * CreateControls builds the empty-wall notice, the scroll and the action block, subscribes to wall
 * and alliance events and requests the list. Each WallMessageChanged event clears the selection,
 * then merges or removes posts. _messagesList holds the sorted post data and _messagesByKey maps
 * each key to its row control; the two must stay in step. Deletions are sent to the server and
 * followed by a new WallList request instead of editing rows locally.
 */
using System;
using System.Collections.Generic;
using static Language;

public class AllianceWallPanelContent : DynamicControl
{
    private readonly Data.AllianceData _allianceData;
    private Scroll _scroll;
    private List<Data.AllianceWallMessageData> _messagesList;
    /// <summary>
    /// Row controls by message key. Selection counts and the keys to delete are both taken from
    /// this map.
    /// </summary>
    private Dictionary<string, AllianceWallMessageControl> _messagesByKey; 
    private AllianceWallInteractiveBlockControl _interactiveBlock;
    private NoBlock _noMessagesBlock;

    public AllianceWallPanelContent(Data.AllianceData allianceData)
        : base(null)
    {
        _allianceData = allianceData;
    }

    public override void Clean()
    {
        base.Clean();
        CoreBase.Server.Alliance.WallMessageChanged -= WallMessageChangedHandler;
        CoreBase.Game.AllianceManager.AllianceChanged -= AllianceChangedHandler;

        // Unsubscribes only if CreateControls has run and created the block.
        if (_interactiveBlock != null)
        {
            _interactiveBlock.WriteMessage -= WriteMessageHandler;
            _interactiveBlock.CheckAll -= CheckAllHandler;
            _interactiveBlock.Uncheck -= UncheckAllHandler;
            _interactiveBlock.Remove -= RemoveHandler;
        }
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        IsFlexibleWidth = IsFlexibleHeight = true;

        AddTopSpacing();

        _noMessagesBlock = new NoBlock(Alliance_PlayerIn_MessageToAllClanParticipants_Screen.NoMessagesOnWall);
        _noMessagesBlock.IsFlexibleHeight = true;
        _noMessagesBlock.Visible = false;
        AddChild(_noMessagesBlock);

        _scroll = AddChild<Scroll>();

        _messagesList = new List<Data.AllianceWallMessageData>();
        _messagesByKey = new Dictionary<string, AllianceWallMessageControl>();

        AddBottomSpacing();

        _interactiveBlock = new AllianceWallInteractiveBlockControl(_allianceData);
        _interactiveBlock.WriteMessage += WriteMessageHandler;
        _interactiveBlock.CheckAll += CheckAllHandler;
        _interactiveBlock.Uncheck += UncheckAllHandler; 
        _interactiveBlock.Remove += RemoveHandler;
        AddChild(_interactiveBlock);

        // The wall handler is attached before WallList is requested, so a change event raised in
        // reply is handled.
        Update();

        CoreBase.Game.AllianceManager.AllianceChanged += AllianceChangedHandler;
        CoreBase.Server.Alliance.WallMessageChanged += WallMessageChangedHandler;
        CoreBase.Server.Alliance.WallList(_allianceData.Id);
    }

    protected virtual void AddTopSpacing()
    {
        AddChild(new SpacingControl(0, 16));
    }

    protected virtual void AddBottomSpacing()
    {
        AddChild(new SpacingControl(0, 6));
    }

    /// <summary>
    /// Adds only posts whose key is not already present, then sorts newest first by Date. An event
    /// with an empty list clears everything. Example: existing keys A and B plus incoming B and C
    /// leave A, B and C. The scroll is then emptied and a new row is created for every post.
    /// </summary>
    private void AddMessages(Data.AllianceWallMessageEventData messages)
    {
        if (messages.List.Count > 0)
        {
            foreach (Data.AllianceWallMessageData message in messages.List)
            {
                bool isExist = false;

                for (int i = 0; i < _messagesList.Count; i++)
                {
                    if (_messagesList[i].Key == message.Key)
                    {
                        isExist = true;
                        break;
                    }
                }

                if (!isExist)
                {
                    _messagesList.Add(message);
                }
            }

            _messagesList.Sort(
                (x, y) => { return y.Date.CompareTo(x.Date); }
            );
        }
        else
        {
            _messagesList.Clear();
        }

        _scroll.CleanChilds();
        _messagesByKey.Clear();

        foreach (Data.AllianceWallMessageData message in _messagesList)
        {
            AllianceWallMessageControl messageControl;
            messageControl = IoCSetup.Resolve<AllianceWallMessageControl>(_allianceData.Id, message);
            messageControl.RemoveClicked += RemoveClickedHandler;
            messageControl.Clicked += MessageClickHandler;
            // The control returned by the scroll is the one stored, so the map holds the rows
            // actually shown.
            _messagesByKey[message.Key] = (AllianceWallMessageControl)_scroll.AddChild(messageControl);
        }
    }

    /// <summary>
    /// Keys that are not in the list are skipped. For a key that is found, the data entry is
    /// removed and its row control is cleaned and dropped from the map.
    /// </summary>
    private void RemoveMessages(Data.AllianceWallMessageEventData messages)
    {

        foreach (Data.AllianceWallMessageData message in messages.List)
        {
            int indexInList = -1;

            for (int i = 0; i < _messagesList.Count; i++)
            {
                if (_messagesList[i].Key == message.Key)
                {
                    indexInList = i;
                    break;
                }
            }

            if (indexInList == -1)
            {
                continue;
            }

            _messagesList.RemoveAt(indexInList);
            _messagesByKey[message.Key].Clean();
            _messagesByKey.Remove(message.Key);
        }
    }

    private void CheckAll(bool check)
    {
        foreach (KeyValuePair<string, AllianceWallMessageControl> kvp in _messagesByKey)
        {
            kvp.Value.Checked = check;
        }

        // Checking all sets the count to the number of rows; unchecking sets it to zero.
        _interactiveBlock.CheckedCount = check ? _messagesByKey.Count : 0;
        _interactiveBlock.UpdateState();
    }

    private void AllianceChangedHandler(UpdateTypes v)
    {
        // Only a Remove update closes all panels; other alliance changes are ignored.
        if (v == UpdateTypes.Remove)
        {
            PanelManager.CloseAll();
        }
    }

    private void WallMessageChangedHandler(UpdateTypes type, Data.AllianceWallMessageEventData messages)
    {
        // The selection is cleared first, so every change event resets the checked rows and the
        // action block.
        ResetSelection();

        // Update types other than Add and Remove change no rows but still refresh visibility.
        switch (type)
        {
            case UpdateTypes.Add:
                AddMessages(messages);
                break;
            case UpdateTypes.Remove:
                RemoveMessages(messages);
                break;
        }

        // Exactly one of the scroll and the empty-wall notice is visible.
        _scroll.Visible = _scroll.ChildCount != 0;
        _noMessagesBlock.Visible = _scroll.ChildCount == 0;

        Update();
    }

    private void WriteMessageHandler()
    {
        SoundManager.Instance.PlaySoundByName("click_base");
        PanelData data = new PanelData();
        data.Set("caption", Common.WriteMessage);
        // The write dialog reads its caption and the alliance id from this data.
        data.Set("allianceId", _allianceData.Id);

        PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<AllianceWallWriteMessageDialog>(), data, -1);
    }

    private void CheckAllHandler()
    {
        // Flips the select-all state and applies it to every row.
        _interactiveBlock.IsAllChecked ^= true;
        CheckAll(_interactiveBlock.IsAllChecked);

    }

    private void UncheckAllHandler()
    {
        CheckAll(false);
    }

    private void ResetSelection()
    {
        _interactiveBlock.ResetSelection();

        foreach (AllianceWallMessageControl messageControl in _messagesByKey.Values)
        {
            messageControl.Checked = false;
        }
    }

    private void RemoveHandler()
    {
        // Collects the keys of checked rows. With none checked no request is sent, but the counter
        // is still reset.
        List<string> keys = new List<string>();

        foreach (KeyValuePair<string, AllianceWallMessageControl> kvp in _messagesByKey)
        {
            if (kvp.Value.Checked)
            {
                keys.Add(kvp.Key);
            }
        }

        if (keys.Count > 0)
        {
            // The list is requested again after the removal request so the wall can refresh from
            // the server.
            CoreBase.Server.Alliance.WallRemoveMessage(_allianceData.Id, keys);
            PanelManager.OpenAlertDialog(Message.Attention, Message.MessagesDeleted, PanelManager.Back, Common.Close);
            CoreBase.Server.Alliance.WallList(_allianceData.Id);
        }

        _interactiveBlock.CheckedCount = 0;
        _interactiveBlock.UpdateState();
    }

    private void RemoveClickedHandler(string key)
    {
        // Ignores keys that have no row.
        if (!_messagesByKey.ContainsKey(key))
        {
            return;
        }

        CoreBase.Server.Alliance.WallRemoveMessage(_allianceData.Id, new List<string> {key});
        PanelManager.OpenAlertDialog(Message.Attention, Message.MessageDeleted, PanelManager.Back, Common.Close);
        CoreBase.Server.Alliance.WallList(_allianceData.Id);
    }

    private void MessageClickHandler(bool isChecked, string key)
    {
        // Keeps a running count from checkbox toggles. Select-all is on only when the count is
        // nonzero and equals the row count: 3 of 3 checked gives true, 2 of 3 gives false.
        _interactiveBlock.CheckedCount += isChecked ? 1 : -1;
        _interactiveBlock.IsAllChecked = _interactiveBlock.CheckedCount != 0 && _interactiveBlock.CheckedCount == _messagesByKey.Count;
        _interactiveBlock.UpdateState();
    }
}
