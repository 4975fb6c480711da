/*
 * Central dispatcher for socket messages: on construction it publishes itself as Instance,
 * subscribes to the socket's ProcessMessage, and builds the feature plugins, passing itself so
 * each plugin can register handlers keyed by an action string. Each incoming message goes first to
 * the general Event and then to every handler registered for its action. Each handler runs inside
 * its own try/catch. Outgoing game messages go out through SendGameMessage on the game channel.
 * The handler table is shared state: plugin constructors write to it and ProcessMessageHandler
 * reads it.
 */
using System;
using System.Collections.Generic;
using Facebook;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Server
{
    public class ServerController
    {
        /// <summary>
        /// Signature every action handler follows; it receives the whole parsed message, not just
        /// its Data payload.
        /// </summary>
        public delegate void ServerEventHandler(SocketEventData data);

        /// <summary>
        /// Channel numbers passed to the socket's Send; only PLUGIN_GAME is used in this class.
        /// </summary>
        public const int PLUGIN_AUTHENTICATION = 0;
        public const int PLUGIN_GAME = 1;

        /// <summary>
        /// Maps an action string such as "usr.upd" to its handlers in registration order. A key can
        /// remain with an empty list after removals, and such a key no longer triggers the
        /// unknown-action warning.
        /// </summary>
        private readonly Dictionary<string, List<ServerEventHandler>> _serverEventHandlerList =
            new Dictionary<string, List<ServerEventHandler>>();

        public ServerController()
        {
            // Assigned before any plugin is created, so Instance is already set while the plugin
            // constructors run.
            Instance = this;
            CoreBase.Socket.ProcessMessage += ProcessMessageHandler;
            
            // Each plugin receives this controller so its constructor can call
            // AddServerEventListener. When two plugins register the same action, their handlers
            // run in the order these constructors execute.
            Balancer = new BalancerPlugin(this);
            Game = new GamePlugin(this);
            Building = new BuildingPlugin(this);
            User = new UserPlugin(this);
            City = new CityPlugin(this);
            Chat = new ChatPlugin(this);
            Enemy = new EnemyPlugin(this);
            Research = new ResearchPlugin(this);
            Item = new ItemPlugin(this);
            Error = new ErrorPlugin(this);
            Unit = new UnitPlugin(this);
            Recovery = new RecoveryPlugin(this);
            Resurrection = new ResurrectionPlugin(this);
            Kingdom = new KingdomPlugin(this);
            Quest = new QuestPlugin(this);
            March = new MarchPlugin(this);
            Popup = new PopupPlugin(this);
            Rune = new RunePlugin(this);
            Market = new MarketPlugin(this);
            Alliance = new AlliancePlugin(this);
            GlobalEvent = new GlobalEventPlugin(this);
            Task = new TaskPlugin(this);
            Competitions = new CompetitionsPlugin(this);
            Bank = new BankPlugin(this);
            Mail = new MailPlugin(this);
            Contacts = new ContactPlugin(this);
            Armor = new ArmorPlugin(this);
            BlackMarket = new BlackMarketPlugin(this);
            TempleEvent = new TempleEventPlugin(this);
            // AnalyticsPlugin is the only plugin here constructed without the controller.
            Analytics = new AnalyticsPlugin();
            Hero = new HeroPlugin(this);
            Facebook = new FacebookPlugin(this);
            VipStatus = new VipStatusPlugin(this);
            Craft = new CraftPlugin(this);
            BlackList = new BlackListPlugin(this);
            Mat = new MatPlugin(this);
            Assault = new AssaultPlugin(this);
            News = new NewsPlugin(this);
            Ratings = new RatingPlugin(this);
            Achievement = new AchievementPlugin(this);
            Social = new SocialPlugin(this);
        }

        /// <summary>
        /// Serverda yuz bergan voqea haqidagi habar kelganda chaqirilgadigan funksiya.
        /// </summary>
        public event ParameterHandler<SocketEventData> Event;

        /// <summary>
        /// Holds the most recently constructed controller.
        /// </summary>
        public static ServerController Instance { get; private set; }

        /// <summary>
        /// Local time (DateTime.Now) of the latest game message recorded by SendGameMessage.
        /// </summary>
        public DateTime LastMessageTime { get; private set; }
        public BalancerPlugin Balancer { get; private set; }
        public GamePlugin Game { get; private set; }
        public UserPlugin User { get; private set; }
        public CityPlugin City { get; private set; }
        public ChatPlugin Chat { get; private set; }
        public EnemyPlugin Enemy { get; private set; }
        public BuildingPlugin Building { get; private set; }
        public ResearchPlugin Research { get; private set; }
        public ItemPlugin Item { get; private set; }
        public ErrorPlugin Error { get; private set; }
        public UnitPlugin Unit { get; private set; }
        public RecoveryPlugin Recovery { get; private set; }
        public ResurrectionPlugin Resurrection { get; private set; }
        public KingdomPlugin Kingdom { get; private set; }
        public QuestPlugin Quest { get; private set; }
        public MarchPlugin March { get; private set; }
        public AssaultPlugin Assault { get; private set; }
        public NewsPlugin News { get; private set; }
        public PopupPlugin Popup { get; private set; }
        public RunePlugin Rune { get; private set; }
        public MarketPlugin Market { get; private set; }
        public AlliancePlugin Alliance { get; private set; }
        public GlobalEventPlugin GlobalEvent { get; private set; }
        public TaskPlugin Task { get; private set; }
        public CompetitionsPlugin Competitions { get; private set; }
        public BankPlugin Bank { get; private set; }
        public VipStatusPlugin VipStatus { get; private set; }
        public MailPlugin Mail { get; private set; }
        public ContactPlugin Contacts { get; private set; }
        public ArmorPlugin Armor { get; private set; }
        public BlackMarketPlugin BlackMarket { get; private set; }
        public TempleEventPlugin TempleEvent { get; private set; }
        public AnalyticsPlugin Analytics { get; private set; }
        public HeroPlugin Hero { get; private set; }
        public FacebookPlugin Facebook { get; private set; }
        public CraftPlugin Craft { get; private set; }
        public BlackListPlugin BlackList { get; private set; }
        public MatPlugin Mat { get; private set; }
        public RatingPlugin Ratings { get; private set; }
        public AchievementPlugin Achievement { get; private set; }
        public SocialPlugin Social { get; private set; }

        /// <summary>
        /// Creates the list on first use of an action. Duplicates are not filtered, so registering
        /// the same handler twice makes it run twice per message.
        /// </summary>
        public void AddServerEventListener(string type, ServerEventHandler handler)
        {
            if (!_serverEventHandlerList.ContainsKey(type))
                _serverEventHandlerList[type] = new List<ServerEventHandler>();
            _serverEventHandlerList[type].Add(handler);
        }

        /// <summary>
        /// Quietly ignores unknown actions and handlers that were never registered. List.Remove
        /// drops only the first match, so a handler added twice must be removed twice.
        /// </summary>
        public void RemoveServerEventListener(string type, ServerEventHandler handler)
        {
            if (!_serverEventHandlerList.ContainsKey(type))
                return;
            if (!_serverEventHandlerList[type].Contains(handler))
                return;

            _serverEventHandlerList[type].Remove(handler);
        }

        private void ProcessMessageHandler(SocketMessageEventArgs ev)
        {
            // Messages without an action are dropped before anything, including the general Event,
            // sees them.
            if (string.IsNullOrEmpty(ev.Event.ActionField)) 
                return;
            
            // The general Event fires for every message that has an action, even one with no
            // registered handler, and it fires before the specific handlers.
            if (Event != null)
                Event(ev.Event);
            
            // If no entry exists for the action, the message is logged as a warning together with
            // its data and goes no further.
            if (!_serverEventHandlerList.ContainsKey(ev.Event.ActionField))
            {
                CoreBase.LogWarning("Unkown " + ev.Event.ActionField + ": " + ev.Event.Data);
                return;
            }
            
            // Copies the list so that handlers which add or remove listeners for this action while
            // running do not disturb this loop; such changes apply from the next message.
            List<ServerEventHandler> handlerList = new List<ServerEventHandler>(_serverEventHandlerList[ev.Event.ActionField]);
            for (int i = 0, l = handlerList.Count; i < l; i++)
            {
                ServerEventHandler handler = handlerList[i];
                // An exception from one handler is logged, and the remaining handlers still run.
                try
                {
                    handler(ev.Event);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                
            }
        }

        public void SendGameMessage(string msg)
        {
            // While BasePlugin.IsWaitCommand is set, the message is discarded here without being
            // sent.
            if (BasePlugin.IsWaitCommand)
                return;
            
            CoreBase.Socket.Send(PLUGIN_GAME, msg);
            
            // Only sends made on the main thread update LastMessageTime. Sends from other threads
            // still go out but leave the timestamp unchanged.
            if(ThreadHelper.IsMainThread)
                LastMessageTime = DateTime.Now;
        }
    }
}
