// Stand-in for the game server: the command table. Each handler reads the command, changes the state
// and pushes the events the client's plugins parse (src/Server/*Plugin.cs); what it returns is laid
// into the reply that carries the command's own "e" (null: no reply). A command with no handler gets
// that plain reply; the state's "errors" {cmd: eid} answer a command with act.err instead, and its
// "replies" {cmd: [events]} add events. No game rules beyond what the replies need.
//
// The state (sample-state.json), every list in the wire form the client's Data classes read:
//   login {uid, sid, tn, av, fb, servers: [id | {id, host, port}]}   balancer reply (sct from servers)
//   main {...}            laid over main.json (maintenance {enabled, time}, update {enabled, url, required})
//   files [...]           replaces the files list; user {uid, fn, ph, aln...}; money; registerTime
//   cities [{cid, n, x, y, kid, ppl, rss, bld, blq, drq, unt, utq, her, sets, def, phn, rnf (its troops standing in others' cities),
//          rcv (fallen warriors [{uid, c}]), rcq (their resurrection)}]; rsc, rsq (research)
//   mails [{mkk, gid, tid, u, tm, usr, msgs?: [{s, did, tm}]}] (with msgs: a private dialog); dialogGroup
//   contacts, blacklist [{uid, n, d, ph}]; players [{uid, fn...}]; chat [{rid, uid, fn, m, t}]
//   armor [{akk, aid, qid, uid, jwr: [{jid, qid, sid}]}] (the user's armor storage, the forge's too; a hero's worn ones in its "arm" with "sid");
//   statistics [{uid, stt...}]; dignities [{did, st, usr}] (the titles given); ratings [{rid, pid?, r, usr}]; tasks [{tid, cid, tt, sid, tx, s}];
//   taskStatus {Processing, Complete}; tasksTime (seconds until new tasks); questsCompleted, questsClosed [{qid}]; items [{iid, c}];
//   news [{nid...}], newsStatus; promoCodes {code: [presents]}; alliances [{aid, n, t, ..., mmb, sts, req (its requests)}];
//   leaderRole; an alliance's wall "wll" [{mkk, m, tm, usr}]; helpRequests, ownHelpRequests; loyalty, valour (points); an alliance's store "sit" [{iid, c}] and its history "shi"; world [{lx, ly, kid..., a wonder's "def"}], kingdoms;
//   bookmarks, bookmarkQuantity (the limit); competitions [{eid..., prs, rp, rtn (or [rtn] by "lid"), mem}]; buildTime; notFoundError; events [extra login events];
//   errors {cmd: eid}; replies {cmd: [events]}; products [{pid, pkk, p}], offers [{ppi, pid, tid, m, prs, de}]
//   (the bank), vip {id, p, sid, t}; boostItems {iid: bid}, boosts [{bid, iid, v, s, end}] (bst.del at "end");
//   social {fb, gp} (linked services), socialAccounts {fb|gp: {n, cl, lid...}};
//   materials [{mid, cls: [{cid, c}]}], jewels [{jid, cls: [{cid, c}]}],
//   crafts [{ckk, aid, s, end}] (the forge), jewelCrafts [{jkk, tid, qid, s, end}] (the workshop's combining);
//   requests [{mkk, tp, tm, usr: {uid, fn, aln}}]; battleMails [{mkk...}]; assaults [{aid, crt, mu, sid..., pas: [{mid, usr, unt, did}]}] (a new one's limits: assaultUnits, assaultMarches).
// Queue entries hold "end" (unix seconds); "t" (seconds left) is worked out when they are sent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace ServerStandIn
{
    public partial class GameServer
    {
        private Dictionary<string, Func<Session, JsonObject, JsonObject>> _handlers;

        private Dictionary<string, Func<Session, JsonObject, JsonObject>> Handlers
        {
            get
            {
                return _handlers ?? (_handlers = new Dictionary<string, Func<Session, JsonObject, JsonObject>>
                {
                    // start
                    ["scl.atn"] = BalancerLogin,
                    ["usr.atn"] = GameLogin,
                    ["usr.png"] = (s, c) => null,
                    // mail
                    ["act.mpi"] = MailList,
                    ["act.mpl"] = (s, c) => DialogMessages(s, FindMail(Str(c, "mkk")), (int)Num(c, "f"), (int)Num(c, "c", 20)),
                    ["act.mps"] = (s, c) => FindDialog(Str(c, "sid")) == null ? Push(s, "prv.msg", new JsonObject { ["mc"] = 0, ["msg"] = new JsonArray() }) // no letters yet
                        : DialogMessages(s, FindDialog(Str(c, "sid")), -(int)Num(c, "c", 20), (int)Num(c, "c", 20)),
                    ["act.mls"] = MailSend,
                    ["act.obm2"] = MailOpen,
                    ["act.mlr"] = (s, c) => MailChange(s, c, Keys(c["k"]), false),
                    ["act.mgr"] = (s, c) => MailChange(s, c, Mails(Str(c, "gid")), false),
                    ["act.mld"] = (s, c) => MailChange(s, c, Keys(c["mkk"]), true),
                    ["act.mgd"] = (s, c) => MailChange(s, c, Mails(Str(c, "gid")), true),
                    // buildings
                    ["act.bda"] = BuildingAdd,
                    ["act.bdu"] = BuildingUpgrade,
                    ["act.bdn"] = (s, c) => QueueCancel(s, c, "blq"),
                    ["act.bds"] = (s, c) => SpeedUpPaid(s, c) ? QueueFinish(s, c, "blq") : ErrorReply(s, 1),
                    ["act.bdc"] = (s, c) => QueueFinish(s, c, "blq"),
                    ["act.bdd"] = BuildingDelete,
                    ["act.dsc"] = (s, c) => QueueCancel(s, c, "drq"),
                    ["act.dss"] = (s, c) => SpeedUpPaid(s, c) ? QueueFinish(s, c, "drq") : ErrorReply(s, 1),
                    ["act.dcp"] = (s, c) => QueueFinish(s, c, "drq"),
                    ["act.ctr"] = CityRename,
                    // research, training
                    ["act.rsa"] = ResearchLearn,
                    ["act.rsu"] = ResearchLearn,
                    ["act.rss"] = (s, c) => QueueFinish(s, c, "rsq"),
                    ["act.rsm"] = (s, c) => QueueFinish(s, c, "rsq"),
                    ["act.rsc"] = (s, c) => QueueCancel(s, c, "rsq"),
                    ["act.uta"] = UnitsTrain,
                    ["act.uts"] = (s, c) => QueueFinish(s, c, "utq"),
                    ["act.utd"] = (s, c) => QueueCancel(s, c, "utq"),
                    ["act.und"] = UnitsRemove,
                    ["act.mra"] = MarchSend,
                    ["act.mrc"] = (s, c) => QueueCancel(s, c, "mrq"),
                    ["act.mrr"] = MarchReturn,
                    ["act.mrs"] = MarchSpeedUp,
                    ["act.mrh"] = MonsterAttack,
                    ["act.lzr"] = Heal,
                    ["act.lzd"] = WoundedRemove,
                    ["act.lzs"] = (s, c) => QueueFinish(s, c, HospitalQueue(c)),
                    ["act.lzn"] = (s, c) => QueueCancel(s, c, HospitalQueue(c)),
                    ["act.rcv"] = Resurrect,
                    // chat
                    ["usr.cht"] = ChatMessage,
                    // contacts and blacklist
                    ["act.cna"] = (s, c) => PersonAdd(c, "contacts", "cnt"),
                    ["act.cnd"] = (s, c) => PersonDelete(c, "contacts", "cnt"),
                    ["act.cnl"] = (s, c) => PersonInfo(s, c, "cnt.nfo"),
                    ["act.cnu"] = (s, c) => PersonUpdate(c, "contacts", "cnt"),
                    ["act.bla"] = (s, c) => PersonAdd(c, "blacklist", "blk"),
                    ["act.bld"] = (s, c) => PersonDelete(c, "blacklist", "blk"),
                    ["act.bll"] = (s, c) => PersonInfo(s, c, "blk.nfo"),
                    ["act.blu"] = (s, c) => PersonUpdate(c, "blacklist", "blk"),
                    // profile
                    ["act.unm"] = (s, c) => ProfileChange(s, c, 11, "fn", "fn"),
                    ["act.uph"] = (s, c) => ProfileChange(s, c, 10, "ph", "uph"),
                    ["act.urm"] = ProfileDelete,
                    ["act.stt"] = Statistics,
                    // dignities: the state's "dignities" [{did, st, usr}] are the titles given; the dictionary's others are free
                    ["act.dga"] = (s, c) => Push(s, "dga.add", new JsonObject { ["dgn"] = Arr(DignityIds().Select(id => Clone(Find(Dignities, "did", id.ToString())) ?? new JsonObject { ["did"] = id })) }),
                    ["act.dgu"] = (s, c) => Push(s, "dgu.add", new JsonObject { ["dgn"] = Arr(DignityIds().Where(id => Find(Dignities, "did", id.ToString()) == null).Select(id => (JsonNode)new JsonObject { ["did"] = id })) }),
                    ["act.sdg"] = DignitySet,
                    // ratings
                    ["act.rtn"] = (s, c) => Ratings(s, c, x => Num(x, "rid") == Num(c, "rid")),
                    ["act.art"] = (s, c) => Ratings(s, new JsonObject { ["rid"] = 1, ["pid"] = 1, ["f"] = Num(c, "f"), ["c"] = Num(c, "c", 20) },
                        x => Num(x, "rid") == 1 && Name(x["usr"]?["aln"]).IndexOf(Str(c, "n") ?? "", StringComparison.OrdinalIgnoreCase) >= 0),
                    ["act.rus"] = UserRatings,
                    // tasks and quests
                    ["act.tsa"] = TaskActivate,
                    ["act.tsc"] = TaskTake,
                    ["act.tss"] = TaskSpeedUp,
                    ["act.qsc"] = QuestClose,
                    ["act.cqs"] = QuestClose,
                    // hero (a city's "her"), items ({iid, c}), bank (purchases are never confirmed)
                    ["act.hrn"] = (s, c) => HeroChange(s, c, "her.prf", h => h["n"] = Str(c, "n") ?? ""),
                    ["act.hrs"] = (s, c) => HeroChange(s, c, "her.prf", h => { h["sid"] = Num(c, "sid"); h["hid"] = Num(c, "hid"); }),
                    ["act.hru"] = (s, c) => HeroChange(s, c, "her.stt", h => HeroSkillUp(h, Num(c, "sid"))),
                    ["act.hrr"] = HeroSkillsReset,
                    ["act.gaa2"] = (s, c) => HeroArmor(s, c, true),
                    ["act.gar2"] = (s, c) => HeroArmor(s, c, false),
                    // hero sets: a city's "sets" {p, cs, set: [{sid, n, skl, arm}]} (a deleted set is left unnamed)
                    ["act.sec"] = (s, c) => HeroSet(s, c, (h, x) => { x["n"] = Str(c, "n"); x["skl"] = Clone(h["skl"]); x["arm"] = Clone(h["arm"]); }),
                    ["act.seu"] = (s, c) => HeroSet(s, c, (h, x) => { x["skl"] = Clone(h["skl"]); x["arm"] = Clone(h["arm"]); }),
                    ["act.sen"] = (s, c) => HeroSet(s, c, (h, x) => x["n"] = Str(c, "n")),
                    ["act.sea"] = HeroSetActivate,
                    ["act.sed"] = (s, c) => HeroSet(s, c, (h, x) => { x["n"] = ""; x["skl"] = new JsonArray(); x["arm"] = new JsonArray(); }),
                    ["act.itb"] = ItemBuy,
                    ["act.itbu"] = ItemBuyAndUse,
                    ["act.itu"] = ItemUse,
                    ["act.gpp"] = PurchaseRefused,
                    ["act.gpp2"] = PurchaseRefused,
                    ["act.azp"] = PurchaseRefused,
                    ["act.asp"] = PurchaseRefused,
                    ["act.asp2"] = PurchaseRefused,
                    ["act.rfp"] = (s, c) => Push(s, "bnk.upd", new JsonObject { ["bnk"] = Clone(List(State, "offers")) }),
                    // forge: materials [{mid, cls: [{cid, c}]}], armor [{akk, aid, qid}], crafts [{ckk, aid, end, s}]
                    ["act.crs"] = CraftArmor,
                    ["act.crm"] = CombineMaterial,
                    ["act.acc"] = CraftCancel,
                    ["act.asd"] = (s, c) => CraftFinish(s, Find(List(State, "crafts"), "ckk", Str(c, "ckk"))),
                    ["act.acm"] = (s, c) => CraftFinish(s, Find(List(State, "crafts"), "ckk", Str(c, "ckk"))),
                    ["act.arr"] = ArmorDestroy,
                    // act.har2 {cid, sid}: the hero's worn armor of the slot is taken apart (her.arm)
                    ["act.har2"] = (s, c) => HeroChange(s, c, "her.arm", h => List(h, "arm").Remove(Find(List(h, "arm"), "sid", Str(c, "sid")))),
                    ["act.inj"] = JewelInsert,
                    ["act.rmj"] = JewelRemove,
                    ["act.scj"] = JewelCombine,
                    ["act.ccj"] = (s, c) => JewelCraftFinish(s, Find(List(State, "jewelCrafts"), "jkk", Str(c, "jkk")), false),
                    ["act.csj"] = (s, c) => JewelCraftFinish(s, Find(List(State, "jewelCrafts"), "jkk", Str(c, "jkk"))),
                    ["act.cjc"] = (s, c) => JewelCraftFinish(s, Find(List(State, "jewelCrafts"), "jkk", Str(c, "jkk"))),
                    // alliances {aid, n, t, g, d, l, sid, mmb: [{uid, fn, rid}]}; the user's own is user.aln.aid
                    ["act.all"] = (s, c) => AllianceList(s, c, a => true),
                    ["act.als"] = (s, c) => AllianceList(s, c, a => (Str(a, "n") + " " + Str(a, "t")).IndexOf(Str(c, "m") ?? "", StringComparison.OrdinalIgnoreCase) >= 0),
                    ["act.ain"] = AllianceInfo,
                    ["act.acn"] = (s, c) => new JsonObject { ["c"] = !Alliances.OfType<JsonObject>().Any(a => Str(a, "n") == Str(c, "n")) },
                    ["act.act"] = (s, c) => new JsonObject { ["c"] = !Alliances.OfType<JsonObject>().Any(a => Str(a, "t") == Str(c, "t")) },
                    ["act.acr"] = AllianceCreate,
                    ["act.alv"] = (s, c) => AllianceLeave(s, false),
                    ["act.arm"] = (s, c) => AllianceLeave(s, true),
                    ["act.ara"] = (s, c) => AllianceChange(s, a => { a["n"] = Str(c, "n"); a["t"] = Str(c, "t"); }),
                    ["act.ads"] = (s, c) => AllianceChange(s, a => a["d"] = Str(c, "d")),
                    ["act.agb"] = (s, c) => AllianceChange(s, a => a["g"] = Str(c, "g")),
                    ["act.acs"] = (s, c) => AllianceChange(s, a => a["sid"] = Num(c, "sid")),
                    ["act.ars"] = (s, c) => MemberChange(s, c, m => m["rid"] = Num(c, "rid")),
                    ["act.ald"] = AllianceLeader,
                    ["act.afa"] = MemberExpel,
                    // the alliance's own requests: its "req" [{mkk, tp: 5 a player asks to join | 6 its invitation, tm, usr}]
                    ["act.rba"] = (s, c) => Push(s, "rqa.add", new JsonObject { ["req"] = Clone(OwnAlliance?["req"]) ?? new JsonArray(), ["lst"] = true }),
                    ["act.arc"] = (s, c) => AllianceRequestClose(s, c, true),
                    ["act.ard"] = (s, c) => AllianceRequestClose(s, c, false),
                    ["act.arn"] = (s, c) => AllianceRequestClose(s, c, false),
                    ["act.aru"] = AllianceInvite,
                    // the clan wall: an alliance's "wll" [{mkk, m, tm, usr}]; the own alliance's members get what changes on it
                    ["act.wll"] = (s, c) => Find(Alliances, "aid", Str(c, "aid")) is JsonObject a
                        ? Push(s, "wll.add", new JsonObject { ["aid"] = Num(a, "aid"), ["wll"] = Clone(List(a, "wll")) }) : ErrorReply(s, 1),
                    ["act.wad"] = WallAdd,
                    ["act.wrm"] = WallRemove,
                    // requests and invitations: the state's "requests" [{mkk, tp: 6 sent | 5 invited, tm, usr: {uid, fn, aln}}]
                    ["act.rta"] = (s, c) => Push(s, "rqu.add", new JsonObject { ["req"] = Clone(List(State, "requests")), ["lst"] = true }),
                    ["act.asr"] = RequestSend,
                    ["act.ran"] = (s, c) => RequestAnswer(s, c, false),
                    ["act.rbc"] = (s, c) => RequestAnswer(s, c, false),
                    ["act.rac"] = (s, c) => RequestAnswer(s, c, true),
                    // world: the state's "world" locations {lx, ly, kid, ...} by sector (4 x 8 cells),
                    // "kingdoms", bookmarks {bkk, bt, n, m, kid, usr.lcn}
                    ["act.kns"] = WorldSectors,
                    // a rectangle's locations [x1, x2) x [y1, y2) (the wonder's, KingdomManager.GetWonderLocationData)
                    ["act.klc"] = (s, c) => Push(s, "knd.upd", new JsonObject { ["kid"] = Num(c, "kid"), ["cs"] = Arr(List(State, "world").OfType<JsonObject>().Where(l => Num(l, "kid", Num(c, "kid")) == Num(c, "kid")
                        && Num(l, "lx") >= Num(c, "x1") && Num(l, "lx") < Num(c, "x2") && Num(l, "ly") >= Num(c, "y1") && Num(l, "ly") < Num(c, "y2"))) }),
                    // a kingdom's wonder state (wns.upd: its location's "sid", "sts" and its holder's alliance; none there: not constructed)
                    ["act.wst"] = WonderState,
                    // the wonder the own alliance holds (a "world" location of lid 18): its defenders "def" [{rid, usr, unt}] and their sum (dfl)
                    ["act.wdf"] = (s, c) => OwnWonder is JsonObject w ? Push(s, "wnd.def", new JsonObject { ["def"] = Clone(List(w, "def")),
                        ["dfl"] = new JsonObject { ["unt"] = Arr(List(w, "def").SelectMany(d => List((JsonObject)d, "unt"))) } }) : ErrorReply(s, 1),
                    ["act.rnw"] = (s, c) => OwnWonder is JsonObject w && List(w, "def").Remove(Find(List(w, "def"), "rid", Str(c, "rid")))
                        ? Push(s, "wnd.upd", new JsonObject()) : ErrorReply(s, 1),
                    ["act.knd"] = (s, c) => Push(s, "wld.knd", new JsonObject { ["knd"] = Clone(List(State, "kingdoms")) }),
                    ["act.bka"] = BookmarkAdd,
                    ["act.bku"] = (s, c) => BookmarkChange(s, c, false),
                    ["act.bkd"] = (s, c) => BookmarkChange(s, c, true),
                    // relocation {cid, lx, ly, m | kid}: a held item of these types is used (NewPositionFar, MoveCity; the newcomer's
                    // NewPositionFarNoAlliance), or with "m" the first one's price paid
                    ["act.ctp"] = (s, c) => CityMove(s, c, 110, 118),
                    ["act.ctk"] = (s, c) => CityMove(s, c, 111),
                    // kingdoms battle: a city's move into the enemy kingdom (its "phn" {x, y, kid}) and back home
                    ["act.ckb"] = (s, c) => KingdomsBattleMove(s, c, 115),
                    ["act.ckr"] = (s, c) => KingdomsBattleMove(s, c, 116),
                    // events: the state's "competitions" {eid, ..., "rtn": rating, "mem": clansmen}
                    ["act.evo2"] = (s, c) => Competition(s, c, x => Push(s, "evn.opn", new JsonObject { ["evn"] = x })),
                    ["act.evr2"] = (s, c) => Competition(s, c, x => Push(s, "evn.trn", new JsonObject { ["rtn"] = RatingPage(x, c) })),
                    ["act.cmm"] = (s, c) => Competition(s, c, x => Push(s, "cmp.mem", new JsonObject { ["mem"] = Clone(x["mem"]) ?? new JsonArray() })),
                    ["act.csp"] = KingdomsBattlePresents,
                    // alliance help: the state's "helpRequests" (others', key "hid") and "ownHelpRequests"
                    ["act.hrc"] = (s, c) => HelpAsk(s, new JsonObject { ["tp"] = 0, ["pkk"] = Str(c, "ckk") }),
                    ["act.hre"] = (s, c) => HelpAsk(s, new JsonObject { ["tp"] = 1, ["pkk"] = Str(c, "ekk") }),
                    ["act.hrh"] = HelpOthers,
                    // alliance store: the own alliance's "sit" [{iid, c}] (for sale) and "shi" [{dt, usr, a, iid, c, p}] (history); the user's "loyalty" and "valour" (points)
                    ["act.bis"] = StoreBuy,
                    ["act.bic"] = StoreOrder,
                    ["act.shl"] = (s, c) => OwnAlliance is JsonObject a
                        ? Push(s, "shi.add", new JsonObject { ["shi"] = Arr(List(a, "shi").Skip((int)Num(c, "f")).Take((int)Num(c, "c", 20))) }) : ErrorReply(s, 1),
                    // battle mail: the state's "battleMails" [{mkk, ...report}]
                    ["act.abc"] = (s, c) => Push(s, "bat.cnt", new JsonObject { ["cnt"] = List(State, "battleMails").Count }),
                    ["act.aba"] = (s, c) => Push(s, "bat.add", new JsonObject { ["mal"] = Arr(List(State, "battleMails").Skip((int)Num(c, "f")).Take((int)Num(c, "c", 20))) }),
                    // statistics: an alliance's "sts" [{sid, c}]
                    ["act.ast"] = (s, c) => Find(Alliances, "aid", Str(c, "aid")) is JsonObject a
                        ? Push(s, "aln.sts", new JsonObject { ["sts"] = Clone(a["sts"]) ?? new JsonArray() }) : ErrorReply(s, 1),
                    // news and promo codes
                    ["act.lnw"] = (s, c) => Push(s, "nws.lst", new JsonObject { ["nws"] = Arr(List(State, "news").OfType<JsonObject>().OrderByDescending(n => Num(n, "d")).Skip((int)Num(c, "f")).Take((int)Num(c, "c", 20))) }), // newest first
                    ["act.onw"] = NewsOpen,
                    ["act.anw"] = NewsReadAll,
                    ["act.prm"] = PromoCode,
                    ["act.lcr"] = DailyBonus,
                    // sending resources {cid, x, y, rss: [{rid, v}]}
                    ["act.msa"] = ResourcesSend,
                    // linked accounts: link by Facebook / Play Games, confirm overwriting, unlink {bs}, restore
                    ["abc.bfb"] = (s, c) => SocialLink(s, "fb"),
                    ["abc.bpgdc"] = (s, c) => SocialLink(s, "gp"),
                    ["abc.rba"] = (s, c) => SocialSet(s, Num(c, "bs") == 2 ? "gp" : "fb", true),
                    ["abc.uba"] = (s, c) => SocialSet(s, Num(c, "bs") == 2 ? "gp" : "fb", false),
                    ["abc.rfb"] = (s, c) => SocialRestore(s, "fb"),
                    ["abc.rpgdc"] = (s, c) => SocialRestore(s, "gp"),
                    // assaults: the state's "assaults" [{aid, crt, dst, mu, sid..., pas: [{mid, usr, unt, did}]}]
                    ["act.aal"] = (s, c) => Push(s, "ass.add", new JsonObject { ["ass"] = Arr(List(State, "assaults").OfType<JsonObject>().Select(AssaultHead)) }),
                    ["act.aao"] = (s, c) => Assault(s, c, a => s.Push("ass.pas", new JsonObject { ["aid"] = Str(a, "aid"), ["pas"] = Clone(a["pas"]) ?? new JsonArray() })),
                    ["act.aas"] = (s, c) => Assault(s, c, a => { a["sid"] = 3; Broadcast("ass.upd", AssaultHead(a)); }),
                    ["act.asc"] = (s, c) => Assault(s, c, a => { List(State, "assaults").Remove(a); Broadcast("ass.del", new JsonObject { ["aid"] = Str(a, "aid") }); }),
                    ["act.aad"] = AssaultCreate,
                    ["act.aaj"] = AssaultJoin,
                    ["act.apc"] = (s, c) => Assault(s, c, a => AssaultLeave(a, Num(c, "uid"))),
                    ["act.aex"] = AssaultExtend,
                    // embassy: a city's "def" [{dkk, usr, unt, asid?}] (defenders in it); sentinel: the "world" by lid and level
                    ["act.dfr"] = DefenderReturn,
                    ["act.ksl2"] = (s, c) => Push(s, "wld.lcn2", new JsonObject { ["cs"] = Arr(List(State, "world").OfType<JsonObject>().Where(l =>
                        (c["lid"] as JsonArray ?? new JsonArray()).Any(t => (long)t == Num(l, "lid")) && Num(l, "lv") >= Num(c, "i") && Num(l, "lv") <= Num(c, "a"))) }),
                    // garrisons: a city's "rnf" [{rkk, usr: {uid, fn, pwr, lcn}, unt: [{uid, c, t, s}], h}] (its troops standing in others' cities)
                    ["act.rnr"] = ReinforceReturn,
                });
            }
        }

        private JsonObject User { get { return Obj(State, "user"); } }

        private JsonArray Cities { get { return List(State, "cities"); } }

        // ---- balancer and game login ----

        private JsonObject BalancerLogin(Session s, JsonObject c)
        {
            s.Plugin = 0;
            var login = Obj(State, "login");
            long uid = Num(login, "uid", Num(User, "uid", 1));
            long sid = Num(login, "sid", 1);
            var sct = new JsonArray();
            var servers = login["servers"] as JsonArray ?? new JsonArray(sid);
            foreach (var server in servers)
            {
                bool isObject = server is JsonObject;
                sct.Add(new JsonObject
                {
                    ["id"] = isObject ? Num(server, "id") : server.GetValue<long>(),
                    ["host"] = (isObject ? Str(server, "host") : null) ?? Host,
                    ["port"] = isObject ? Num(server, "port", Port) : Port,
                });
            }
            return new JsonObject
            {
                ["uid"] = uid, ["sid"] = sid, ["tn"] = Str(login, "tn") ?? "token" + uid,
                ["av"] = Num(login, "av") != 0, ["fb"] = Str(login, "fb") ?? "", ["sct"] = sct,
            };
        }

        /// <summary>usr.atn: the session id, server time, profile, money, each city's data, mail
        /// counters, contacts, blacklist, chat, tasks, the state's extra "events", then gam.stt.</summary>
        private JsonObject GameLogin(Session s, JsonObject c)
        {
            s.Plugin = 1;
            s.InGame = true;
            s.Push("usr.sid", new JsonObject { ["sid"] = Guid.NewGuid().ToString("N") });
            s.Push("srv.tim", new JsonObject { ["t"] = Now() });
            s.Push("usr.prf", new JsonObject { ["usr"] = Clone(User) });
            s.Push("usr.rnd", new JsonObject { ["r"] = Num(State, "registerTime", Now()) });
            State["sessions"] = Num(State, "sessions") + 1;
            s.Push("usr.vsc", new JsonObject { ["c"] = Num(State, "sessions") });
            if (State["money"] != null)
                s.Push("usr.mny", new JsonObject { ["mny"] = Clone(State["money"]) });
            foreach (var city in Cities.OfType<JsonObject>())
            {
                var cid = Num(city, "cid");
                if (city["n"] != null)
                    s.Push("cty.nam", new JsonObject { ["cid"] = cid, ["n"] = Str(city, "n") });
                if (city["x"] != null)
                    s.Push("cty.cod", new JsonObject { ["cid"] = cid, ["x"] = Num(city, "x"), ["y"] = Num(city, "y"), ["kid"] = Num(city, "kid") });
                if (city["ppl"] != null)
                    s.Push("pop.upd", new JsonObject { ["cid"] = cid, ["ppl"] = Clone(city["ppl"]) });
                if (city["rss"] is JsonArray rss)
                    s.Push("rss.upd", new JsonObject { ["cid"] = cid, ["rss"] = Clone(rss) });
                if (city["phn"] is JsonObject phantom)
                    s.Push("cty.phn", (JsonObject)Clone(phantom));
                foreach (var key in new[] { "bld", "blq", "drq", "unt", "utq", "lzr", "lrr", "mrq", "def", "rnf", "rcv" })
                    if (city[key] is JsonArray list)
                        s.Push(key + (key == "unt" ? ".upd" : ".add"), new JsonObject { ["cid"] = cid, [key == "lzr" || key == "rcv" ? "unt" : key] = Timed(list) });
                if (city["rcq"] is JsonArray resurrections)
                    s.Push("rcv.add", new JsonObject { ["cid"] = cid, ["lrr"] = Timed(resurrections) });
            }
            foreach (var key in new[] { "rsc", "rsq" })
                if (State[key] is JsonArray list)
                    s.Push(key + ".add", new JsonObject { [key] = Timed(list) });
            foreach (var city in Cities.OfType<JsonObject>().Where(x => x["her"] != null))
                s.Push("her.add", new JsonObject { ["cid"] = Num(city, "cid"), ["her"] = Clone(city["her"]) });
            foreach (var city in Cities.OfType<JsonObject>().Where(x => x["sets"] is JsonObject))
            {
                var sets = (JsonObject)Clone(city["sets"]);
                sets["cid"] = Num(city, "cid");
                s.Push("set.add", sets);
            }
            if (State["items"] is JsonArray items)
                s.Push("itm.add", new JsonObject { ["itm"] = Clone(items) });
            foreach (var key in new[] { "mat", "jwr", "arm", "cft", "jct" })
                if (State[CraftKeys[key]] is JsonArray list)
                    s.Push(key + ".add", new JsonObject { [key] = Timed(list) });
            if (State["boosts"] is JsonArray boosts)
                s.Push("bst.add", new JsonObject { ["bst"] = Timed(boosts) });
            if (State["dailyBonus"] is JsonObject dailyBonus)
                s.Push("lct.add", new JsonObject { ["lct"] = new JsonArray(Clone(dailyBonus)) });
            if (State["loyalty"] != null)
                s.Push("usr.lpn", new JsonObject { ["lpn"] = Num(State, "loyalty") });
            if (State["valour"] != null)
                s.Push("aln.vpn", new JsonObject { ["vpn"] = Num(State, "valour") });
            if (State["newsStatus"] is JsonObject newsStatus)
                s.Push("nws.add", (JsonObject)Clone(newsStatus));
            if (OwnAlliance != null)
            {
                s.Push("aln.add", new JsonObject { ["aln"] = AllianceHead(OwnAlliance) });
                s.Push("mmb.add", new JsonObject { ["mmb"] = Clone(OwnAlliance["mmb"]) });
                if (OwnAlliance["sit"] is JsonArray sale)
                    s.Push("sit.upd", new JsonObject { ["itm"] = Clone(sale) });
                if (OwnAlliance["shi"] is JsonArray history)
                    s.Push("shc.upd", new JsonObject { ["c"] = history.Count });
                s.Push("ass.cnt", AssaultCount());
            }
            if (State["bookmarks"] is JsonArray bookmarks)
                s.Push("bkm.add", new JsonObject { ["bkm"] = Clone(bookmarks) });
            if (State["bookmarkQuantity"] != null) // the bookmark limit (bkq.upd)
                s.Push("bkq.upd", new JsonObject { ["bq"] = Num(State, "bookmarkQuantity") });
            if (State["kingdoms"] is JsonArray kingdoms) // the world map and the chat's player card name kingdoms
                s.Push("wld.knd", new JsonObject { ["knd"] = Clone(kingdoms) });
            if (State["competitions"] is JsonArray competitions)
                s.Push("evn.add", new JsonObject { ["evn"] = Arr(competitions.OfType<JsonObject>().Select(x =>
                {
                    var head = (JsonObject)Clone(x);
                    head.Remove("rtn");
                    head.Remove("mem");
                    return head;
                })) });
            if (State["helpRequests"] is JsonArray help)
                s.Push("hur.add", new JsonObject { ["hur"] = Clone(help) });
            if (State["ownHelpRequests"] is JsonArray ownHelp)
                s.Push("hrq.add", new JsonObject { ["hrq"] = Clone(ownHelp) });
            s.Push("mlc.add", new JsonObject { ["mlc"] = MailCounters() });
            if (State["contacts"] is JsonArray contacts)
                s.Push("cnt.add", new JsonObject { ["cnt"] = Clone(contacts) });
            if (State["blacklist"] is JsonArray blacklist)
                s.Push("blk.add", new JsonObject { ["blk"] = Clone(blacklist) });
            if (State["chat"] is JsonArray chat)
                foreach (var message in chat.OfType<JsonObject>())
                    s.Push("usr.cht", (JsonObject)Clone(message));
            foreach (var group in List(State, "tasks").OfType<JsonObject>().GroupBy(t => Num(t, "cid")))
                s.Push("tcc.add", new JsonObject { ["cid"] = group.Key, ["tsc"] = Timed(group) });
            if (State["tasksTime"] != null)
                s.Push("tcc.adt", new JsonObject { ["t"] = Num(State, "tasksTime"), ["s"] = Num(State, "tasksTime") });
            if (State["questsCompleted"] is JsonArray completed)
                s.Push("qsc.add", new JsonObject { ["qsc"] = Clone(completed) });
            if (State["questsClosed"] is JsonArray closed)
                s.Push("qsd.add", new JsonObject { ["qsd"] = Clone(closed) });
            if (State["products"] is JsonArray products)
                s.Push("prd.add", new JsonObject { ["bnk"] = Clone(products) });
            if (State["offers"] is JsonArray offers)
                s.Push("bnk.add", new JsonObject { ["bnk"] = Clone(offers) });
            if (State["vip"] is JsonObject vip)
                s.Push("vps.add", new JsonObject { ["vps"] = Clone(vip) });
            if (State["social"] is JsonObject social)
                s.Push("usr.bgu", (JsonObject)Clone(social));
            if (State["events"] is JsonArray events)
                foreach (var ev in events.OfType<JsonObject>())
                    s.Push(Str(ev, "e"), (JsonObject)Clone(ev));
            s.Push("gam.stt", new JsonObject());
            return null;
        }

        /// <summary>Copies of timed entries whose "t" (seconds left) comes from their "end" (unix time).</summary>
        private static JsonArray Timed(IEnumerable<JsonNode> list)
        {
            var result = new JsonArray();
            foreach (var node in list)
            {
                var copy = (JsonObject)Clone(node);
                if (copy["end"] != null)
                {
                    copy["t"] = Math.Max(0, Num(copy, "end") - Now());
                    copy.Remove("end");
                }
                result.Add(copy);
            }
            return result;
        }

        /// <summary>Finishes every queue entry and ends every boost whose time is up (called each second and on each command).</summary>
        private void CompleteTimers()
        {
            long now = Now();
            foreach (var owner in Cities.OfType<JsonObject>().Append(State))
                foreach (var key in QueueKeys.Keys)
                    if (owner[key] is JsonArray queue && (key == "rsq") == (owner == State))
                        foreach (var entry in queue.OfType<JsonObject>().Where(q => q["end"] != null && Num(q, "end") <= now).ToList())
                            Finish(owner, key, entry);
            foreach (var craft in List(State, "crafts").OfType<JsonObject>().Where(q => Num(q, "end") <= now).ToList())
                CraftFinish(null, craft);
            foreach (var craft in List(State, "jewelCrafts").OfType<JsonObject>().Where(q => Num(q, "end") <= now).ToList())
                JewelCraftFinish(null, craft);
            foreach (var boost in List(State, "boosts").OfType<JsonObject>().Where(b => b["end"] != null && Num(b, "end") <= now).ToList())
            {
                List(State, "boosts").Remove(boost);
                Broadcast("bst.del", new JsonObject { ["bst"] = Timed(new JsonNode[] { boost }) });
            }
            var status = Obj(State, "taskStatus");
            foreach (var task in List(State, "tasks").OfType<JsonObject>()
                         .Where(t => t["end"] != null && Num(t, "end") <= now && Num(t, "sid") != Num(status, "Complete", 2)).ToList())
            {
                task["sid"] = Num(status, "Complete", 2);
                Broadcast("tsc.upd", new JsonObject { ["cid"] = Num(task, "cid"), ["tsc"] = Timed(new[] { task }) });
            }
        }

        // ---- mail: a mail with "msgs" is a private dialog, any other a report ----

        private JsonArray MailsList { get { return List(State, "mails"); } }

        private JsonObject FindMail(string key)
        {
            return Find(MailsList, "mkk", key);
        }

        private JsonObject FindDialog(string uid)
        {
            return MailsList.OfType<JsonObject>().FirstOrDefault(m => m["msgs"] != null && Str(m["usr"], "uid") == uid);
        }

        private List<string> Mails(string gid)
        {
            return MailsList.OfType<JsonObject>().Where(m => Str(m, "gid") == gid).Select(m => Str(m, "mkk")).ToList();
        }

        private static List<string> Keys(JsonNode keys)
        {
            if (keys is JsonArray array) return array.Select(k => k.GetValueKind() == System.Text.Json.JsonValueKind.String ? k.GetValue<string>() : k.ToJsonString()).ToList();
            return keys == null ? new List<string>() : new List<string> { keys.ToString() };
        }

        private JsonArray MailCounters()
        {
            var counters = new JsonArray();
            // Every group (dialogs 1, battles 2, system 3) has a counter, an emptied one too.
            foreach (long gid in new long[] { 1, 2, 3 }.Union(MailsList.OfType<JsonObject>().Select(m => Num(m, "gid"))))
            {
                var group = MailsList.OfType<JsonObject>().Where(m => Num(m, "gid") == gid).ToList();
                counters.Add(new JsonObject { ["gid"] = gid, ["t"] = group.Count, ["u"] = group.Count(m => Num(m, "u") != 0) });
            }
            return counters;
        }

        /// <summary>A dialog as the list shows it: no messages, their count in "mc", the last in "msg".</summary>
        private static JsonObject DialogHead(JsonObject dialog)
        {
            var head = (JsonObject)Clone(dialog);
            var msgs = (JsonArray)head["msgs"];
            head.Remove("msgs");
            head["mc"] = msgs.Count;
            var last = msgs.OfType<JsonObject>().OrderBy(m => Num(m, "tm")).LastOrDefault();
            if (last != null) head["msg"] = Clone(last);
            return head;
        }

        /// <summary>A page of a group: "f" counts from the oldest mail (the list asks for the newest first, MailList.RequestMore).</summary>
        private JsonObject MailList(Session s, JsonObject c)
        {
            var all = MailsList.OfType<JsonObject>().Where(m => Num(m, "gid") == Num(c, "gid"))
                .OrderBy(m => Num(m, "tm", Num(m, "t"))).ToList();
            var page = all.Skip((int)Num(c, "f")).Take((int)Num(c, "c", 20)).ToList();
            var dialogs = page.Where(m => m["msgs"] != null).Select(DialogHead).ToList();
            var reports = page.Where(m => m["msgs"] == null).ToList();
            if (dialogs.Count > 0) s.Push("prv.add", new JsonObject { ["prv"] = Arr(dialogs) });
            if (reports.Count > 0) s.Push("mal.add", new JsonObject { ["mal"] = Arr(reports) });
            return new JsonObject { ["gid"] = Num(c, "gid"), ["f"] = Num(c, "f"), ["t"] = all.Count };
        }

        /// <summary>A page of a dialog's messages, "from" counted from the oldest; a negative one from the newest (act.mps).</summary>
        private JsonObject DialogMessages(Session s, JsonObject dialog, int from, int count)
        {
            if (dialog == null || !(dialog["msgs"] is JsonArray msgs)) return ErrorReply(s, 1);
            var page = msgs.OfType<JsonObject>().OrderBy(m => Num(m, "tm")).Skip(from < 0 ? msgs.Count + from : from).Take(count);
            s.Push("prv.msg", new JsonObject { ["mkk"] = Str(dialog, "mkk"), ["mc"] = msgs.Count, ["msg"] = Arr(page) });
            return new JsonObject();
        }

        private JsonObject MailSend(Session s, JsonObject c)
        {
            string uid = Str(c, "uid");
            var dialog = FindDialog(uid);
            bool added = dialog == null;
            if (added)
            {
                var anyDialog = MailsList.OfType<JsonObject>().FirstOrDefault(m => m["msgs"] != null);
                dialog = new JsonObject
                {
                    ["mkk"] = NewKey("m"), ["gid"] = Num(anyDialog, "gid", Num(State, "dialogGroup", 1)), ["tid"] = 0,
                    ["u"] = false, ["usr"] = Player(uid), ["msgs"] = new JsonArray(),
                };
                MailsList.Add(dialog);
            }
            dialog["tm"] = Now();
            if (!string.IsNullOrEmpty(Str(c, "t"))) dialog["n"] = Str(c, "t");
            ((JsonArray)dialog["msgs"]).Add(new JsonObject { ["s"] = Str(c, "m"), ["did"] = 1, ["tm"] = Now() });
            s.Push("prv.upd", new JsonObject { ["prv"] = new JsonArray(DialogHead(dialog)) }); // a new dialog too: an open conversation takes its messages from prv.upd only
            s.Push("mlc.upd", new JsonObject { ["mlc"] = MailCounters() });
            return new JsonObject { ["mkk"] = Str(dialog, "mkk") };
        }

        private JsonObject MailOpen(Session s, JsonObject c)
        {
            var mail = FindMail(Str(c, "mkk"));
            if (mail == null) return ErrorReply(s, 1);
            mail["u"] = false;
            s.Push("mal.opn", new JsonObject { ["mal"] = new JsonArray(Clone(mail)) });
            s.Push("mlc.upd", new JsonObject { ["mlc"] = MailCounters() });
            return new JsonObject();
        }

        /// <summary>Marks mails read, or deletes them (mal.rmv): a deleted mail is gone from the next list.</summary>
        private JsonObject MailChange(Session s, JsonObject c, List<string> keys, bool delete)
        {
            var mails = MailsList.OfType<JsonObject>().Where(m => keys.Contains(Str(m, "mkk"))).ToList();
            foreach (var mail in mails)
            {
                if (delete) MailsList.Remove(mail);
                else mail["u"] = false;
            }
            if (delete && mails.Count > 0)
                s.Push("mal.rmv", new JsonObject
                {
                    ["mal"] = new JsonArray(mails.Select(m => (JsonNode)new JsonObject { ["mkk"] = Str(m, "mkk"), ["gid"] = Num(m, "gid") }).ToArray())
                });
            s.Push("mlc.upd", new JsonObject { ["mlc"] = MailCounters() });
            return new JsonObject { ["gid"] = Num(c, "gid") };
        }

        // ---- queues: a city's blq (build/upgrade, key ckk), drq (demolish, dkk), utq (training, tkk);
        //      the user's rsq (research, ekk). An entry's "end" (unix time) ends it. ----

        private static readonly Dictionary<string, string> QueueKeys = new Dictionary<string, string>
        {
            ["blq"] = "ckk", ["drq"] = "dkk", ["utq"] = "tkk", ["rsq"] = "ekk", ["lrr"] = "lkk", ["mrq"] = "mkk", ["rcq"] = "lkk",
        };

        /// <summary>data/dictionary.json, read once.</summary>
        private JsonNode Dictionary
        {
            get
            {
                if (_dictionary == null)
                {
                    byte[] bytes = ReadData("dictionary.json");
                    _dictionary = bytes == null ? new JsonObject() : JsonNode.Parse(bytes);
                }
                return _dictionary;
            }
        }

        private JsonObject City(JsonObject c)
        {
            return Cities.OfType<JsonObject>().FirstOrDefault(x => Num(x, "cid") == Num(c, "cid"))
                   ?? Cities.OfType<JsonObject>().FirstOrDefault();
        }

        private JsonObject Owner(JsonObject c, string queue)
        {
            return queue == "rsq" ? State : City(c);
        }

        /// <summary>Seconds an obtain takes: the dictionary's virtual obtain "time" for the entry (and level),
        /// else the state's "buildTime" (60).</summary>
        private long ObtainTime(string section, string idField, long id, long level)
        {
            return ObtainTimeOf(section, idField, id, "obtainsContainer", level);
        }

        private long ObtainTimeOf(string section, string idField, long id, string container, long level = 0)
        {
            JsonNode holder = (Dictionary[section] as JsonArray)?.OfType<JsonObject>().FirstOrDefault(b => Num(b, idField) == id);
            if (level > 0)
                holder = (holder?["levels"] as JsonArray)?.OfType<JsonObject>().FirstOrDefault(l => Num(l, "levelId", Num(l, "id")) == level);
            var obtains = (holder?[container]?["obtains"] ?? holder?["obtains"]) as JsonArray;
            var obtain = obtains?.OfType<JsonObject>().FirstOrDefault(o => o["time"] != null);
            return obtain != null ? Num(obtain, "time") : Num(State, "buildTime", 60);
        }

        private JsonObject CityId(JsonObject owner, JsonObject body)
        {
            if (owner["cid"] != null) body["cid"] = Num(owner, "cid");
            return body;
        }

        private JsonObject Enqueue(Session s, JsonObject owner, string queue, JsonObject entry)
        {
            if (owner == null) return ErrorReply(s, 1);
            long time = Num(entry, "s");
            entry["end"] = Now() + time;
            List(owner, queue).Add(entry);
            s.Push(queue + ".add", CityId(owner, new JsonObject { [queue] = Timed(new[] { entry }) }));
            if (time <= 0) Finish(owner, queue, entry);
            return CityId(owner, new JsonObject());
        }

        private JsonObject QueueEntry(JsonObject c, string queue, out JsonObject owner)
        {
            owner = Owner(c, queue);
            return owner == null ? null : Find(List(owner, queue), QueueKeys[queue], Str(c, QueueKeys[queue]));
        }

        private JsonObject QueueCancel(Session s, JsonObject c, string queue)
        {
            JsonObject owner;
            var entry = QueueEntry(c, queue, out owner);
            if (entry == null) return ErrorReply(s, 1);
            List(owner, queue).Remove(entry);
            Broadcast(queue == "rcq" ? "rcv.del" : queue + ".del", CityId(owner, new JsonObject { [queue == "rcq" ? "lrr" : queue] = new JsonArray(Clone(entry)) }));
            var unbuilt = queue == "blq" ? Find(List(owner, "bld"), "bkk", Str(entry, "bkk")) : null;
            if (unbuilt != null && Num(unbuilt, "l") == 0)
            {
                List(owner, "bld").Remove(unbuilt);
                Broadcast("bld.del", CityId(owner, new JsonObject { ["bld"] = new JsonArray(Clone(unbuilt)) }));
            }
            if (queue == "lrr" || queue == "mrq" || queue == "rcq")
                foreach (var unit in List(entry, "unt").OfType<JsonObject>())
                    UnitCount(owner, queue == "lrr" ? "lzr" : queue == "rcq" ? "rcv" : "unt", Num(unit, "uid"), Num(unit, "c"));
            if (queue == "mrq" && entry["asid"] != null && Find(List(State, "assaults"), "aid", Str(entry, "asid")) is JsonObject assault)
                AssaultLeave(assault, Num(User, "uid")); // a cancelled assault party leaves its assault
            return CityId(owner, new JsonObject());
        }

        /// <summary>Speed-up or free completion: the entry ends now; the reply carries what it made.</summary>
        private JsonObject QueueFinish(Session s, JsonObject c, string queue)
        {
            JsonObject owner;
            var entry = QueueEntry(c, queue, out owner);
            if (entry == null) return ErrorReply(s, 1);
            var made = Finish(owner, queue, entry);
            return CityId(owner, new JsonObject { [made.Key] = new JsonArray(Clone(made.Value)) });
        }

        /// <summary>Ends a queue entry: a building is added, raised or removed; units (trained, healed, or
        /// resurrected, back from a march: no battles here) are added to the city's "unt"; a research to the user's "rsc". Returns the list key and the changed entry.</summary>
        private KeyValuePair<string, JsonObject> Finish(JsonObject owner, string queue, JsonObject entry)
        {
            List(owner, queue).Remove(entry);
            entry.Remove("end");
            entry["t"] = 0;
            Broadcast(queue == "rcq" ? "rcv.del" : queue + ".del", CityId(owner, new JsonObject { [queue == "rcq" ? "lrr" : queue] = new JsonArray(Clone(entry)) }));
            if (queue == "mrq" && Num(entry, "mid") == 4 && Find(List(State, "assaults"), "aid", Str(entry, "asid")) is JsonObject assault)
                return AssaultArrive(owner, assault, entry); // a joined party waits at its assault's creator
            if (queue == "lrr" || queue == "mrq" || queue == "rcq")
            {
                foreach (var unit in List(entry, "unt").OfType<JsonObject>())
                    UnitCount(owner, "unt", Num(unit, "uid"), Num(unit, "c"));
                return new KeyValuePair<string, JsonObject>(queue, entry);
            }
            string list = queue == "utq" ? "unt" : queue == "rsq" ? "rsc" : "bld";
            string id = queue == "utq" ? "uid" : queue == "rsq" ? "rid" : "bkk";
            var items = List(owner, list);
            var item = Find(items, id, Str(entry, id));
            if (queue == "drq")
            {
                if (item != null) items.Remove(item);
                Broadcast("bld.del", CityId(owner, new JsonObject { ["bld"] = new JsonArray(Clone(item ?? entry)) }));
                return new KeyValuePair<string, JsonObject>(list, item ?? entry);
            }
            bool added = item == null;
            if (added)
            {
                item = new JsonObject { [id] = Clone(entry[id]) };
                if (queue == "blq") { item["bid"] = Num(entry, "bid"); item["pid"] = Num(entry, "pid"); }
                items.Add(item);
            }
            if (queue == "utq") item["c"] = Num(item, "c") + Num(entry, "c");
            else item["l"] = Num(entry, "l");
            Broadcast(list + (added && queue != "utq" ? ".add" : ".upd"), CityId(owner, new JsonObject { [list] = new JsonArray(Clone(item)) }));
            return new KeyValuePair<string, JsonObject>(list, item);
        }

        /// <summary>Adds to a city's unit list ("unt" units, "lzr" wounded, "rcv" fallen) and sends its .upd; wounded or
        /// fallen warriors none of whom is left go (.del), as the hospital's tabs read an empty list.</summary>
        private void UnitCount(JsonObject city, string list, long uid, long delta)
        {
            var units = List(city, list);
            var unit = Find(units, "uid", uid.ToString());
            if (unit == null) units.Add(unit = new JsonObject { ["uid"] = uid, ["c"] = 0 });
            unit["c"] = Math.Max(0, Num(unit, "c") + delta);
            bool gone = list != "unt" && Num(unit, "c") == 0 && units.Remove(unit);
            Broadcast(list + (gone ? ".del" : ".upd"), CityId(city, new JsonObject { ["unt"] = new JsonArray(Clone(unit)) }));
        }

        // ---- hospital: a city's wounded "lzr" [{uid, c}], healing queue "lrr" [{lkk, unt}] ----

        private JsonObject Heal(Session s, JsonObject c)
        {
            var units = (c["unt"] as JsonArray)?.OfType<JsonObject>().Where(u => Num(u, "c") > 0).ToList();
            if (units == null || units.Count == 0) return ErrorReply(s, 1);
            long time = units.Sum(u => ObtainTimeOf("units", "unitId", Num(u, "uid"), "lazaretCosts") * Num(u, "c"));
            var city = City(c);
            if (city == null) return ErrorReply(s, 1);
            foreach (var unit in units) UnitCount(city, "lzr", Num(unit, "uid"), -Num(unit, "c"));
            return Enqueue(s, city, "lrr", new JsonObject { ["lkk"] = NewKey("l"), ["unt"] = Arr(units), ["s"] = time });
        }

        private JsonObject WoundedRemove(Session s, JsonObject c)
        {
            var city = City(c);
            if (city == null || Find(List(city, "lzr"), "uid", Str(c, "uid")) == null) return ErrorReply(s, 1);
            UnitCount(city, "lzr", Num(c, "uid"), -Num(c, "cnt", Num(c, "c")));
            return CityId(city, new JsonObject());
        }

        /// <summary>The hospital's speed-up and cancel (act.lzs, act.lzn) send a resurrection's key too: its queue is "rcq".</summary>
        private string HospitalQueue(JsonObject c)
        {
            return City(c) != null && Find(List(City(c), "rcq"), "lkk", Str(c, "lkk")) != null ? "rcq" : "lrr";
        }

        /// <summary>act.rcv: the chosen fallen warriors leave the city's "rcv" [{uid, c}] (rcv.upd/del) for the resurrection queue
        /// "rcq" [{lkk, unt}], sent as rcv.add with "lrr"; its end (after "buildTime") brings them back.</summary>
        private JsonObject Resurrect(Session s, JsonObject c)
        {
            var units = (c["unt"] as JsonArray)?.OfType<JsonObject>().Where(u => Num(u, "c") > 0).ToList();
            var city = City(c);
            if (city == null || units == null || units.Count == 0) return ErrorReply(s, 1);
            foreach (var unit in units) UnitCount(city, "rcv", Num(unit, "uid"), -Num(unit, "c"));
            long time = Num(State, "buildTime", 60);
            var entry = new JsonObject { ["lkk"] = NewKey("l"), ["unt"] = Arr(units), ["s"] = time, ["end"] = Now() + time };
            List(city, "rcq").Add(entry);
            s.Push("rcv.add", CityId(city, new JsonObject { ["lrr"] = Timed(new[] { entry }) }));
            return CityId(city, new JsonObject());
        }

        // ---- marches: a city's "mrq" [{mkk, mid, did, unt: [{uid, c, t, s}], h, usr: {the target's user, lcn: its location}}],
        //      did 18 (on its way out), 13 (home), "marchTime" (60) seconds ----

        private JsonObject MarchSend(Session s, JsonObject c)
        {
            var city = City(c);
            var units = (c["unt"] as JsonArray)?.OfType<JsonObject>().Where(u => Num(u, "c") > 0).ToList();
            if (city == null || units == null || units.Count == 0) return ErrorReply(s, 1);
            foreach (var unit in units)
            {
                UnitCount(city, "unt", Num(unit, "uid"), -Num(unit, "c"));
                unit["t"] = Num(unit, "c"); // the march's units as its details read them: total and survived
                unit["s"] = Num(unit, "c");
            }
            return MarchTo(s, city, c, Num(c, "mid"), units, Num(c, "h") != 0);
        }

        /// <summary>act.mrh {cid, x, y, p, fid}: the hero alone marches on the location's monster (MarchType.WORLD_MONSTER, 31).</summary>
        private JsonObject MonsterAttack(Session s, JsonObject c)
        {
            var city = City(c);
            return city == null ? ErrorReply(s, 1) : MarchTo(s, city, c, 31, new List<JsonObject>(), true);
        }

        /// <summary>The march of the units (and the hero) to the command's x, y: the "world" location there as its target.</summary>
        private JsonObject MarchTo(Session s, JsonObject city, JsonObject c, long type, List<JsonObject> units, bool hero)
        {
            var target = (JsonObject)Clone(List(State, "world").OfType<JsonObject>().FirstOrDefault(l => Num(l, "lx") == Num(c, "x")
                && Num(l, "ly") == Num(c, "y") && Num(l, "kid", Num(city, "kid")) == Num(city, "kid"))
                ?? new JsonObject { ["lx"] = Num(c, "x"), ["ly"] = Num(c, "y"), ["kid"] = Num(city, "kid") });
            var user = target["usr"] as JsonObject ?? new JsonObject();
            target.Remove("usr");
            user["lcn"] = target;
            return Enqueue(s, city, "mrq", new JsonObject
            {
                ["mkk"] = NewKey("r"), ["mid"] = type, ["did"] = 18, ["unt"] = Arr(units),
                ["h"] = hero, ["usr"] = user, ["s"] = Num(State, "marchTime", 60),
            });
        }

        /// <summary>act.mrr: the march turns home (did 13), as long as it took to go; its end brings the units back.</summary>
        private JsonObject MarchReturn(Session s, JsonObject c)
        {
            JsonObject city;
            var march = QueueEntry(c, "mrq", out city);
            if (march == null) return ErrorReply(s, 1);
            march["did"] = 13;
            march["end"] = Now() + Num(march, "s");
            Broadcast("mrq.upd", CityId(city, new JsonObject { ["mrq"] = Timed(new[] { march }) }));
            return CityId(city, new JsonObject());
        }

        /// <summary>act.mrs {mkk, iid, m}: the speed-up item is used, or bought ("m" true) at its price; the march ends now.</summary>
        private JsonObject MarchSpeedUp(Session s, JsonObject c)
        {
            return SpeedUpPaid(s, c) ? QueueFinish(s, c, "mrq") : ErrorReply(s, 1);
        }

        // ---- buildings ----

        /// <summary>act.bda: the new building stands at level 0 (bld.add) while its construction is queued.</summary>
        private JsonObject BuildingAdd(Session s, JsonObject c)
        {
            long bid = Num(c, "bid");
            var city = City(c);
            if (city == null) return ErrorReply(s, 1);
            if (!GoldObtainPaid(s, c, bid, 1)) return ErrorReply(s, 1);
            var building = new JsonObject { ["bkk"] = NewKey("b"), ["bid"] = bid, ["l"] = 0, ["pid"] = Num(c, "pid") };
            List(city, "bld").Add(building);
            s.Push("bld.add", CityId(city, new JsonObject { ["bld"] = new JsonArray(Clone(building)) }));
            return Enqueue(s, city, "blq", new JsonObject
            {
                ["ckk"] = NewKey("q"), ["bkk"] = Str(building, "bkk"), ["bid"] = bid, ["l"] = 1, ["pid"] = Num(c, "pid"),
                ["s"] = Num(c, "oid") == 1 ? 0 : ObtainTime("buildings", "id", bid, 1),
            });
        }

        private JsonObject BuildingUpgrade(Session s, JsonObject c)
        {
            var city = City(c);
            var building = city == null ? null : Find(List(city, "bld"), "bkk", Str(c, "bkk"));
            if (building == null) return ErrorReply(s, 1);
            long bid = Num(building, "bid"), level = Num(building, "l") + 1;
            if (!GoldObtainPaid(s, c, bid, level)) return ErrorReply(s, 1);
            return Enqueue(s, city, "blq", new JsonObject
            {
                ["ckk"] = NewKey("q"), ["bkk"] = Str(building, "bkk"), ["bid"] = bid, ["l"] = level,
                ["pid"] = Num(building, "pid"), ["s"] = Num(c, "oid") == 1 ? 0 : ObtainTime("buildings", "id", bid, level),
            });
        }

        /// <summary>act.bdd: with an item or money ("it"/"m") the building goes at once, else it is queued.</summary>
        private JsonObject BuildingDelete(Session s, JsonObject c)
        {
            var city = City(c);
            var building = city == null ? null : Find(List(city, "bld"), "bkk", Str(c, "bkk"));
            if (building == null) return ErrorReply(s, 1);
            long bid = Num(building, "bid"), level = Num(building, "l");
            return Enqueue(s, city, "drq", new JsonObject
            {
                ["dkk"] = NewKey("d"), ["bkk"] = Str(building, "bkk"), ["bid"] = bid, ["l"] = level, ["pid"] = Num(building, "pid"),
                ["s"] = Num(c, "it") != 0 || Num(c, "m") != 0 ? 0 : ObtainTime("buildings", "id", bid, level),
            });
        }

        /// <summary>A construction for gold (act.bda, act.bdu "oid" 1, the improve block's gold button, free builder or not) takes
        /// the level's gold price (its obtain of obtainType 1, prices of type 2; usr.mny) and is done at once; false when short.</summary>
        private bool GoldObtainPaid(Session s, JsonObject c, long bid, long level)
        {
            if (Num(c, "oid") != 1) return true;
            var holder = (Dictionary["buildings"] as JsonArray)?.OfType<JsonObject>().FirstOrDefault(b => Num(b, "id") == bid);
            var obtain = ((holder?["levels"] as JsonArray)?.OfType<JsonObject>().FirstOrDefault(l => Num(l, "levelId", Num(l, "id")) == level)?["obtainsContainer"]?["obtains"] as JsonArray)
                ?.OfType<JsonObject>().FirstOrDefault(o => Num(o, "obtainType") == 1);
            long price = (obtain?["prices"] as JsonArray)?.OfType<JsonObject>().Where(p => Num(p, "type") == 2).Sum(p => Num(p, "value")) ?? 0;
            if (price > Num(State, "money")) return false;
            State["money"] = Num(State, "money") - price;
            Broadcast("usr.mny", new JsonObject { ["mny"] = Num(State, "money") });
            return true;
        }

        /// <summary>A speed-up (act.bds, act.dss, act.mrs {iid, m, c}) takes its items (itm.*), or with "m" their price; false when short.</summary>
        private bool SpeedUpPaid(Session s, JsonObject c)
        {
            long count = Math.Max(1, Num(c, "c", 1));
            if (Num(c, "m") != 0) return Pay(s, Num(c, "iid"), count);
            if (Num(Find(List(State, "items"), "iid", Str(c, "iid")), "c") < count) return false;
            ItemCount(Num(c, "iid"), -count);
            return true;
        }

        /// <summary>act.ctr {cid, n, m}: the city takes the name (cty.nam), paid by a city rename item (dictionary itemType 12)
        /// or, with "m": 1, its price; act.err when neither pays.</summary>
        private JsonObject CityRename(Session s, JsonObject c)
        {
            var item = (Dictionary["items"] as JsonArray)?.OfType<JsonObject>().FirstOrDefault(i => Num(i, "itemType") == 12);
            if (item == null || (Num(c, "m") == 1 ? !Pay(s, Num(item, "itemId"), 1) : !TakeItemOfType(12))) return ErrorReply(s, 1);
            var city = City(c);
            city["n"] = Str(c, "n");
            Broadcast("cty.nam", new JsonObject { ["cid"] = Num(city, "cid"), ["n"] = Str(c, "n") });
            return new JsonObject();
        }

        // ---- research (rsc {rid, l}) and training (unt {uid, c}) ----

        private JsonObject ResearchLearn(Session s, JsonObject c)
        {
            long rid = Num(c, "rid");
            long level = Num(Find(List(State, "rsc"), "rid", rid.ToString()), "l") + 1;
            return Enqueue(s, State, "rsq", new JsonObject
            {
                ["ekk"] = NewKey("e"), ["rid"] = rid, ["l"] = level, ["s"] = ObtainTime("researches", "researchType", rid, level),
            });
        }

        private JsonObject UnitsTrain(Session s, JsonObject c)
        {
            long uid = Num(c, "uid"), count = Math.Max(1, Num(c, "c", 1));
            return Enqueue(s, City(c), "utq", new JsonObject
            {
                ["tkk"] = NewKey("t"), ["uid"] = uid, ["c"] = count, ["s"] = ObtainTime("units", "unitId", uid, 0) * count,
            });
        }

        /// <summary>act.und: dismisses units (unt.upd with what is left).</summary>
        private JsonObject UnitsRemove(Session s, JsonObject c)
        {
            var city = City(c);
            var unit = city == null ? null : Find(List(city, "unt"), "uid", Str(c, "uid"));
            if (unit == null) return ErrorReply(s, 1);
            unit["c"] = Math.Max(0, Num(unit, "c") - Num(c, "c"));
            Broadcast("unt.upd", CityId(city, new JsonObject { ["unt"] = new JsonArray(Clone(unit)) }));
            return CityId(city, new JsonObject());
        }

        // ---- chat: usr.cht is a plain Send; the echo to every session is the row ----

        private JsonObject ChatMessage(Session s, JsonObject c)
        {
            string text = Str(c, "m");
            if (string.IsNullOrWhiteSpace(text)) return null;
            var user = User;
            var message = new JsonObject
            {
                ["rid"] = Num(c, "rid"), ["id"] = Num(c, "id", Num(c, "rid")), ["uid"] = Num(user, "uid"), ["fn"] = Str(user, "fn") ?? "",
                ["ph"] = Str(user, "ph") ?? "", ["vl"] = Num(user, "vl"), ["m"] = text, ["t"] = Now(),
            };
            var chat = List(State, "chat");
            chat.Add(message);
            var room = chat.OfType<JsonObject>().Where(m => Num(m, "rid") == Num(message, "rid")).ToList();
            foreach (var old in room.Take(Math.Max(0, room.Count - 50))) chat.Remove(old);
            Broadcast("usr.cht", message);
            return null;
        }

        // ---- contacts (cnt) and blacklist (blk): entries {uid, n, d, ph} ----

        private JsonObject Player(string uid)
        {
            if (Str(User, "uid") == uid) return (JsonObject)Clone(User);
            var player = Find(List(State, "players"), "uid", uid);
            return player != null ? (JsonObject)Clone(player) : new JsonObject { ["uid"] = long.Parse(uid ?? "0"), ["fn"] = "Player " + uid };
        }

        private static string Name(JsonNode user)
        {
            return Str(user, "fn") ?? Str(user, "n") ?? "";
        }

        private JsonObject PersonAdd(JsonObject c, string list, string key)
        {
            var people = List(State, list);
            var old = Find(people, "uid", Str(c, "uid"));
            if (old != null) people.Remove(old);
            var entry = new JsonObject
            {
                ["uid"] = Num(c, "uid"), ["n"] = Str(c, "n") ?? Name(Player(Str(c, "uid"))), ["d"] = Str(c, "d") ?? "", ["ph"] = Str(c, "p") ?? "",
            };
            people.Add(entry);
            Broadcast(key + ".add", new JsonObject { [key] = new JsonArray(Clone(entry)) });
            return new JsonObject();
        }

        private JsonObject PersonDelete(JsonObject c, string list, string key)
        {
            var people = List(State, list);
            var uids = Keys(c["ckk"] ?? c["uid"]);
            var removed = people.OfType<JsonObject>().Where(p => uids.Contains(Str(p, "uid"))).ToList();
            foreach (var person in removed) people.Remove(person);
            if (removed.Count > 0) Broadcast(key + ".del", new JsonObject { [key] = Arr(removed) });
            return new JsonObject();
        }

        private JsonObject PersonUpdate(JsonObject c, string list, string key)
        {
            var entry = Find(List(State, list), "uid", Str(c, "uid"));
            if (entry == null) return new JsonObject();
            entry["d"] = Str(c, "d") ?? "";
            Broadcast(key + ".upd", new JsonObject { [key] = new JsonArray(Clone(entry)) });
            return new JsonObject();
        }

        private JsonObject PersonInfo(Session s, JsonObject c, string e)
        {
            var user = Player(Str(c, "uid"));
            user["aln"] ??= new JsonObject { ["aid"] = 0 }; // no alliance: aid 0, as the info reads it
            s.Push(e, new JsonObject { ["usr"] = user });
            return new JsonObject();
        }

        // ---- profile ----

        /// <summary>act.unm / act.uph: bought ("m" 1) at the price of the rename / icon item (dictionary itemType 11 / 10);
        /// the reply carries the new value (under "fn" / "uph").</summary>
        private JsonObject ProfileChange(Session s, JsonObject c, long itemType, string field, string replyField)
        {
            var item = (Dictionary["items"] as JsonArray)?.OfType<JsonObject>().FirstOrDefault(i => Num(i, "itemType") == itemType);
            if (Num(c, "m") == 1 && (item == null || !Pay(s, Num(item, "itemId"), 1))) return ErrorReply(s, 1);
            string value = Str(c, field);
            User[field] = value ?? "";
            Broadcast("usr.prf", new JsonObject { ["usr"] = Clone(User) });
            return new JsonObject { [replyField] = value ?? "" };
        }

        /// <summary>act.urm: the profile starts over from the state the server was started with.</summary>
        private JsonObject ProfileDelete(Session s, JsonObject c)
        {
            State = JsonNode.Parse(_initialState).AsObject();
            return new JsonObject();
        }

        private JsonArray Dignities { get { return List(State, "dignities"); } }

        private IEnumerable<long> DignityIds()
        {
            return (Dictionary["dignities"] as JsonArray ?? new JsonArray()).Select(d => Num(d, "_id"));
        }

        /// <summary>act.sdg {uid, did}: the title is given for a day (dgn.add).</summary>
        private JsonObject DignitySet(Session s, JsonObject c)
        {
            var given = new JsonObject { ["did"] = Num(c, "did"), ["st"] = Now() + 86400, ["usr"] = Player(Str(c, "uid")) };
            Dignities.Add(given);
            Broadcast("dgn.add", (JsonObject)Clone(given));
            return new JsonObject();
        }

        /// <summary>act.stt {uid} → usr.stt: the state's "statistics" entry for that user, with "usr" (and its "aln").</summary>
        private JsonObject Statistics(Session s, JsonObject c)
        {
            string uid = Str(c, "uid");
            var entry = Find(List(State, "statistics"), "uid", uid);
            var body = entry != null ? (JsonObject)Clone(entry) : new JsonObject { ["stt"] = new JsonArray() };
            body["usr"] = Player(uid);
            body["usr"]["aln"] ??= new JsonObject { ["aid"] = 0 }; // no alliance: aid 0, as the card reads it
            s.Push("usr.stt", body);
            return new JsonObject();
        }

        // ---- ratings: entries {rid, pid?, r, usr} ranked by "r" ----

        private IEnumerable<JsonObject> Ranked(Func<JsonObject, bool> filter, long period)
        {
            return List(State, "ratings").OfType<JsonObject>()
                .Where(x => filter(x) && (x["pid"] == null || Num(x, "pid") == period))
                .OrderByDescending(x => Num(x, "r"));
        }

        private JsonObject Ratings(Session s, JsonObject c, Func<JsonObject, bool> filter)
        {
            var all = Ranked(filter, Num(c, "pid")).ToList();
            int from = (int)Num(c, "f");
            var page = all.Skip(from).Take((int)Num(c, "c", 20)).Select((x, i) =>
            {
                var row = (JsonObject)Clone(x);
                row["pl"] = (Ranked(y => Num(y, "rid") == Num(x, "rid"), Num(c, "pid")).ToList().IndexOf(x) + 1).ToString();
                return (JsonNode)row;
            }).ToArray();
            s.Push("rtn.rnt", new JsonObject
            {
                ["rid"] = Num(c, "rid"), ["pid"] = Num(c, "pid"), ["f"] = from, ["c"] = page.Length, ["t"] = all.Count,
                ["rtn"] = new JsonArray(page),
            });
            return new JsonObject();
        }

        private JsonObject UserRatings(Session s, JsonObject c)
        {
            var rows = new JsonArray();
            string uid = Str(User, "uid");
            foreach (var type in List(State, "ratings").OfType<JsonObject>().Select(x => Num(x, "rid")).Distinct())
            {
                var ranked = Ranked(x => Num(x, "rid") == type, Num(c, "pid")).ToList();
                int place = ranked.FindIndex(x => Str(x["usr"], "uid") == uid);
                if (place >= 0)
                    rows.Add(new JsonObject { ["rid"] = type, ["r"] = Num(ranked[place], "r"), ["pl"] = (place + 1).ToString() });
            }
            s.Push("rtn.usr", new JsonObject { ["pid"] = Num(c, "pid"), ["rtu"] = rows });
            return new JsonObject();
        }

        // ---- tasks {tid, cid (class), tt, sid (status), tx, s (seconds)} and quests ----

        private JsonObject Task(JsonObject c)
        {
            return Find(List(State, "tasks"), "tid", Str(c, "tid"));
        }

        private JsonObject TaskPush(JsonObject task, string e)
        {
            var body = new JsonObject { ["cid"] = Num(task, "cid"), ["tsc"] = Timed(new[] { task }) };
            Broadcast(e, body);
            return body;
        }

        private JsonObject TaskActivate(Session s, JsonObject c)
        {
            var task = Task(c);
            if (task == null) return ErrorReply(s, 1);
            task["sid"] = Num(Obj(State, "taskStatus"), "Processing", 1);
            task["end"] = Now() + Num(task, "s");
            TaskPush(task, "tsc.upd");
            return new JsonObject();
        }

        private JsonObject TaskSpeedUp(Session s, JsonObject c)
        {
            var task = Task(c);
            if (task == null) return ErrorReply(s, 1);
            task["end"] = Now();
            task["sid"] = Num(Obj(State, "taskStatus"), "Complete", 2);
            return TaskPush(task, "tsc.upd");
        }

        private JsonObject TaskTake(Session s, JsonObject c)
        {
            var task = Task(c);
            if (task == null) return ErrorReply(s, 1);
            List(State, "tasks").Remove(task);
            TaskPush(task, "tsc.rmv");
            return new JsonObject();
        }

        private JsonObject QuestClose(Session s, JsonObject c)
        {
            var quest = new JsonObject { ["qid"] = Num(c, "qid") };
            var completed = List(State, "questsCompleted");
            foreach (var done in completed.OfType<JsonObject>().Where(q => Num(q, "qid") == Num(c, "qid")).ToList())
                completed.Remove(done);
            List(State, "questsClosed").Add(Clone(quest));
            s.Push("qsc.del", new JsonObject { ["qsc"] = new JsonArray(Clone(quest)) });
            s.Push("qsd.add", new JsonObject { ["qsd"] = new JsonArray(Clone(quest)) });
            return new JsonObject();
        }

        // ---- hero, items, bank, news and promo codes ----

        private JsonObject Push(Session s, string e, JsonObject body)
        {
            s.Push(e, body);
            return new JsonObject();
        }

        private JsonObject HeroChange(Session s, JsonObject c, string e, Action<JsonObject> change)
        {
            var city = City(c);
            if (city == null) return ErrorReply(s, 1);
            var hero = Obj(city, "her");
            change(hero);
            Broadcast(e, new JsonObject { ["cid"] = Num(city, "cid"), ["her"] = Clone(hero) });
            return new JsonObject { ["cid"] = Num(city, "cid") };
        }

        private void HeroSkillUp(JsonObject hero, long skill)
        {
            var entry = Find(List(hero, "skl"), "sid", skill.ToString());
            if (entry == null) List(hero, "skl").Add(entry = new JsonObject { ["sid"] = skill, ["l"] = 0 });
            entry["l"] = Num(entry, "l") + 1;
            hero["p"] = Math.Max(0, Num(hero, "p") - 1);
        }

        /// <summary>act.hrr gives the hero's skill levels back as free points; with no money ("m" 0) it takes a skills
        /// reset item (dictionary itemType 32).</summary>
        private JsonObject HeroSkillsReset(Session s, JsonObject c)
        {
            if (Num(c, "m") == 0 && !TakeItemOfType(32)) return ErrorReply(s, 1);
            return HeroChange(s, c, "her.stt", h => HeroSkillsSet(h, new JsonArray()));
        }

        /// <summary>The hero's skills become the given ones, its free points following.</summary>
        private void HeroSkillsSet(JsonObject hero, JsonArray skills)
        {
            hero["p"] = Num(hero, "p") + List(hero, "skl").OfType<JsonObject>().Sum(x => Num(x, "l")) - skills.OfType<JsonObject>().Sum(x => Num(x, "l"));
            hero["skl"] = skills;
        }

        /// <summary>Takes one of the state's items whose dictionary itemType is the given one (itm.upd/del); false if none.</summary>
        private bool TakeItemOfType(long type)
        {
            var item = (Dictionary["items"] as JsonArray)?.OfType<JsonObject>()
                .FirstOrDefault(i => Num(i, "itemType") == type && Find(List(State, "items"), "iid", Str(i, "itemId")) != null);
            if (item != null) ItemCount(Num(item, "itemId"), -1);
            return item != null;
        }

        /// <summary>act.sea: the hero takes the set's skills (her.stt) and the set is the chosen one (set.ups {cid, cs},
        /// then set.upd of the set, on which the Sets tab is laid anew);
        /// with no money ("m" 0) it takes a set activator item (dictionary itemType 20).</summary>
        private JsonObject HeroSetActivate(Session s, JsonObject c)
        {
            var city = City(c);
            var set = city == null ? null : Find(List(Obj(city, "sets"), "set"), "sid", Str(c, "sid"));
            if (set == null || (Num(c, "m") == 0 && !TakeItemOfType(20))) return ErrorReply(s, 1);
            HeroChange(s, c, "her.stt", h => HeroSkillsSet(h, (JsonArray)Clone(List(set, "skl"))));
            Obj(city, "sets")["cs"] = Num(set, "sid");
            Broadcast("set.ups", new JsonObject { ["cid"] = Num(city, "cid"), ["cs"] = Num(set, "sid") });
            Broadcast("set.upd", new JsonObject { ["cid"] = Num(city, "cid"), ["set"] = new JsonArray(Clone(set)) });
            return new JsonObject { ["cid"] = Num(city, "cid") };
        }

        /// <summary>Changes the city's hero set "sid" (given the hero) and sends it back: set.upd {cid, set: [it]}.</summary>
        private JsonObject HeroSet(Session s, JsonObject c, Action<JsonObject, JsonObject> change)
        {
            var city = City(c);
            var set = city == null ? null : Find(List(Obj(city, "sets"), "set"), "sid", Str(c, "sid"));
            if (set == null) return ErrorReply(s, 1);
            change(Obj(city, "her"), set);
            Broadcast("set.upd", new JsonObject { ["cid"] = Num(city, "cid"), ["set"] = new JsonArray(Clone(set)) });
            return new JsonObject { ["cid"] = Num(city, "cid") };
        }

        /// <summary>act.gaa2 puts the user's armor {akk, aid} ("armor") on the hero's slot "sid" (what it held goes back);
        /// act.gar2 takes the slot's armor off. arm.add/arm.del for the storage, her.arm for the hero.</summary>
        private JsonObject HeroArmor(Session s, JsonObject c, bool on)
        {
            var city = City(c);
            var storage = List(State, "armor");
            var worn = city == null ? null : List(Obj(city, "her"), "arm");
            var piece = on ? Find(storage, "akk", Str(c, "akk")) : null;
            var old = worn?.OfType<JsonObject>().FirstOrDefault(a => Num(a, "sid") == Num(c, "sid"));
            if (worn == null || (on ? piece == null : old == null)) return ErrorReply(s, 1);
            if (old != null)
            {
                worn.Remove(old);
                old.Remove("sid");
                storage.Add(old);
                Broadcast("arm.add", new JsonObject { ["arm"] = new JsonArray(Clone(old)) });
            }
            if (piece != null)
            {
                storage.Remove(piece);
                Broadcast("arm.del", new JsonObject { ["arm"] = new JsonArray(Clone(piece)) });
                piece["sid"] = Num(c, "sid");
                worn.Add(piece);
            }
            Broadcast("her.arm", new JsonObject { ["cid"] = Num(city, "cid"), ["her"] = Clone(Obj(city, "her")) });
            return new JsonObject { ["cid"] = Num(city, "cid") };
        }

        /// <summary>Takes the dictionary price ("money" of the item) times the count from the state's
        /// "money" (usr.mny); act.err when it is short.</summary>
        private bool Pay(Session s, long itemId, long count)
        {
            var item = (Dictionary["items"] as JsonArray)?.OfType<JsonObject>().FirstOrDefault(i => Num(i, "itemId") == itemId);
            long price = Num(item, "money") * Math.Max(1, count);
            if (price > Num(State, "money")) return false;
            State["money"] = Num(State, "money") - price;
            Broadcast("usr.mny", new JsonObject { ["mny"] = Num(State, "money") });
            return true;
        }

        private JsonObject ItemCount(long itemId, long delta)
        {
            var items = List(State, "items");
            var item = Find(items, "iid", itemId.ToString());
            bool added = item == null;
            if (added) items.Add(item = new JsonObject { ["iid"] = itemId, ["c"] = 0 });
            item["c"] = Math.Max(0, Num(item, "c") + delta);
            bool gone = Num(item, "c") == 0;
            if (gone) items.Remove(item);
            Broadcast(gone ? "itm.del" : added ? "itm.add" : "itm.upd", new JsonObject { ["itm"] = new JsonArray(Clone(item)) });
            return new JsonObject { ["iid"] = itemId };
        }

        private JsonObject ItemBuy(Session s, JsonObject c)
        {
            long count = Math.Max(1, Num(c, "c", 1));
            if (!Pay(s, Num(c, "iid"), count)) return ErrorReply(s, 1);
            return ItemCount(Num(c, "iid"), count);
        }

        private JsonObject ItemBuyAndUse(Session s, JsonObject c)
        {
            if (!Pay(s, Num(c, "iid"), Num(c, "c", 1))) return ErrorReply(s, 1);
            BoostStart(Num(c, "iid"));
            VipStart(Num(c, "iid"), Num(c, "c", 1));
            SkinStart(City(c), Num(c, "iid"));
            ResourceAdd(City(c), Num(c, "iid"), Num(c, "c", 1));
            return new JsonObject { ["iid"] = Num(c, "iid") };
        }

        private JsonObject ItemUse(Session s, JsonObject c)
        {
            var item = Find(List(State, "items"), "iid", Str(c, "iid"));
            if (item == null || Num(item, "c") < Math.Max(1, Num(c, "c", 1))) return ErrorReply(s, 1);
            BoostStart(Num(c, "iid"));
            VipStart(Num(c, "iid"), Num(c, "c", 1));
            SkinStart(City(c), Num(c, "iid"));
            ResourceAdd(City(c), Num(c, "iid"), Num(c, "c", 1));
            return ItemCount(Num(c, "iid"), -Math.Max(1, Num(c, "c", 1)));
        }

        /// <summary>A resource item (dictionary itemType 82-86: iron, food, wood, stone, gold) adds its "value" times the
        /// count to the city's resource (rss.upd).</summary>
        private void ResourceAdd(JsonObject city, long itemId, long count)
        {
            var item = (Dictionary["items"] as JsonArray)?.OfType<JsonObject>().FirstOrDefault(i => Num(i, "itemId") == itemId);
            long type = Num(item, "itemType");
            if (city == null || type < 82 || type > 86) return;
            long rid = new long[] { 7, 4, 1, 2, 6 }[type - 82];
            var resource = Find(List(city, "rss"), "rid", rid.ToString());
            if (resource == null) List(city, "rss").Add(resource = new JsonObject { ["rid"] = rid, ["v"] = 0, ["g"] = 0, ["c"] = 0 });
            resource["v"] = Num(resource, "v") + Num(item, "value") * Math.Max(1, count);
            Broadcast("rss.upd", CityId(city, new JsonObject { ["rss"] = Clone(city["rss"]) }));
        }

        /// <summary>A VIP activation item (dictionary itemType 41) makes the state's "vip" active (sid 2) for the
        /// item's "time" more; a VIP points item (46) adds its "value" to the points, the level ("id") following the
        /// dictionary's vipStatuses: vps.upd, or vps.add when there was none.</summary>
        private void VipStart(long itemId, long count)
        {
            var item = (Dictionary["items"] as JsonArray)?.OfType<JsonObject>().FirstOrDefault(i => Num(i, "itemId") == itemId);
            if (Num(item, "itemType") != 41 && Num(item, "itemType") != 46) return;
            bool added = !(State["vip"] is JsonObject);
            var vip = added ? (JsonObject)(State["vip"] = new JsonObject { ["id"] = 1, ["p"] = 0 }) : (JsonObject)State["vip"];
            if (Num(item, "itemType") == 46)
            {
                vip["p"] = Num(vip, "p") + Num(item, "value") * Math.Max(1, count);
                vip["id"] = (Dictionary["vipStatuses"] as JsonArray)?.OfType<JsonObject>().Where(l => Num(l, "points") <= Num(vip, "p")).Max(l => Num(l, "id")) ?? 1;
            }
            else
            {
                vip["t"] = (Num(vip, "sid") == 2 ? Num(vip, "t") : 0) + Num(item, "time") * Math.Max(1, count);
                vip["sid"] = 2;
            }
            Broadcast(added ? "vps.add" : "vps.upd", new JsonObject { ["vps"] = Clone(vip) });
        }

        /// <summary>A city skin item (dictionary itemType 9) puts its skin ("value") on the city for the item's
        /// "time": skn.upd {cid, skn: {sid, t, s}}.</summary>
        private void SkinStart(JsonObject city, long itemId)
        {
            var item = (Dictionary["items"] as JsonArray)?.OfType<JsonObject>().FirstOrDefault(i => Num(i, "itemId") == itemId);
            if (city == null || Num(item, "itemType") != 9) return;
            city["skn"] = new JsonObject { ["sid"] = Num(item, "value"), ["t"] = Num(item, "time"), ["s"] = Num(item, "time") };
            Broadcast("skn.upd", new JsonObject { ["cid"] = Num(city, "cid"), ["skn"] = Clone(city["skn"]) });
        }

        /// <summary>An item of the state's "boostItems" {iid: bid} (re)starts its boost in "boosts" for the
        /// item's dictionary "time": bst.add, or bst.upd when that boost runs.</summary>
        private void BoostStart(long itemId)
        {
            long bid = Num(Obj(State, "boostItems"), itemId.ToString());
            if (bid == 0) return;
            var item = (Dictionary["items"] as JsonArray)?.OfType<JsonObject>().FirstOrDefault(i => Num(i, "itemId") == itemId);
            var boost = Find(List(State, "boosts"), "bid", bid.ToString());
            bool added = boost == null;
            if (added) List(State, "boosts").Add(boost = new JsonObject { ["bid"] = bid });
            boost["iid"] = itemId;
            boost["v"] = Num(item, "value");
            boost["s"] = Num(item, "time");
            boost["end"] = Now() + Num(item, "time");
            Broadcast(added ? "bst.add" : "bst.upd", new JsonObject { ["bst"] = Timed(new JsonNode[] { boost }) });
        }

        // ---- forge ----

        private static readonly Dictionary<string, string> CraftKeys = new Dictionary<string, string>
        {
            ["mat"] = "materials", ["arm"] = "armor", ["cft"] = "crafts", ["jwr"] = "jewels", ["jct"] = "jewelCrafts",
        };

        /// <summary>act.crs {cid, aid, oid, mtr: [{mid, clid, c}]}: the materials are taken (mat.upd; act.err when
        /// short), the dictionary armor's resources are not counted; the craft waits its "time" (cft.add).</summary>
        private JsonObject CraftArmor(Session s, JsonObject c)
        {
            var used = List(c, "mtr").OfType<JsonObject>().ToList();
            var classes = used.Select(m => Find(List(Find(List(State, "materials"), "mid", Str(m, "mid")) ?? new JsonObject(), "cls"), "cid", Str(m, "clid"))).ToList();
            if (classes.Where((cls, i) => cls == null || Num(cls, "c") < Num(used[i], "c", 1)).Any()) return ErrorReply(s, 1);
            for (int i = 0; i < used.Count; i++) classes[i]["c"] = Num(classes[i], "c") - Num(used[i], "c", 1);
            if (used.Count > 0)
                Broadcast("mat.upd", new JsonObject { ["mat"] = Arr(used.Select(m => Str(m, "mid")).Distinct().Select(mid => Clone(Find(List(State, "materials"), "mid", mid)))) });
            var armor = (Dictionary["armors"] as JsonArray)?.OfType<JsonObject>().FirstOrDefault(a => Num(a, "_id") == Num(c, "aid"));
            long time = Num(armor?["obtainsContainer"]?["obtains"]?[0], "time");
            var craft = new JsonObject { ["ckk"] = "c" + Guid.NewGuid().ToString("N").Substring(0, 8), ["aid"] = Num(c, "aid"), ["s"] = time, ["end"] = Now() + time };
            List(State, "crafts").Add(craft);
            Broadcast("cft.add", new JsonObject { ["cft"] = Timed(new JsonNode[] { craft }) });
            return new JsonObject { ["cid"] = Num(c, "cid") };
        }

        /// <summary>act.crm {cid, mid, clid, c}: four of the class below for each one of "clid" (mat.upd; act.err when short).</summary>
        private JsonObject CombineMaterial(Session s, JsonObject c)
        {
            var material = Find(List(State, "materials"), "mid", Str(c, "mid"));
            var from = material == null ? null : Find(List(material, "cls"), "cid", (Num(c, "clid") - 1).ToString());
            long count = Num(c, "c", 1);
            if (from == null || Num(from, "c") < 4 * count) return ErrorReply(s, 1);
            from["c"] = Num(from, "c") - 4 * count;
            var to = Find(List(material, "cls"), "cid", Str(c, "clid"));
            if (to == null) List(material, "cls").Add(to = new JsonObject { ["cid"] = Num(c, "clid"), ["c"] = 0 });
            to["c"] = Num(to, "c") + count;
            Broadcast("mat.upd", new JsonObject { ["mat"] = new JsonArray(Clone(material)) });
            return new JsonObject { ["cid"] = Num(c, "cid") };
        }

        /// <summary>act.acc {cid, ckk}: the craft leaves the queue (cft.del); nothing is handed back.</summary>
        private JsonObject CraftCancel(Session s, JsonObject c)
        {
            var craft = Find(List(State, "crafts"), "ckk", Str(c, "ckk"));
            if (craft == null) return ErrorReply(s, 1);
            List(State, "crafts").Remove(craft);
            Broadcast("cft.del", new JsonObject { ["cft"] = Timed(new JsonNode[] { craft }) });
            return new JsonObject { ["cid"] = Num(c, "cid") };
        }

        /// <summary>act.inj {cid, h, akk, sid, jsid, clid, jid}: one jewel of the class leaves the state's "jewels"
        /// [{jid, cls: [{cid, c}]}] (jwr.upd) into the armor's slot (JewelArmorSend); act.err when there is none.</summary>
        private JsonObject JewelInsert(Session s, JsonObject c)
        {
            var jewel = Find(List(State, "jewels"), "jid", Str(c, "jid"));
            var cls = jewel == null ? null : Find(List(jewel, "cls"), "cid", Str(c, "clid"));
            var armor = JewelArmor(c);
            if (cls == null || Num(cls, "c") < 1 || armor == null) return ErrorReply(s, 1);
            cls["c"] = Num(cls, "c") - 1;
            List(armor, "jwr").Add(new JsonObject { ["jid"] = Num(c, "jid"), ["qid"] = Num(c, "clid"), ["sid"] = Num(c, "jsid") });
            Broadcast("jwr.upd", new JsonObject { ["jwr"] = new JsonArray(Clone(jewel)) });
            JewelArmorSend(c, armor);
            return new JsonObject();
        }

        /// <summary>The armor {cid, h, akk} names: the hero's worn one (h) or the stored one.</summary>
        private JsonObject JewelArmor(JsonObject c)
        {
            return Find(Num(c, "h") == 1 ? List(Obj(City(c), "her"), "arm") : List(State, "armor"), "akk", Str(c, "akk"));
        }

        /// <summary>Sends the armor's new jewels: her.arm for the hero's worn one (h), arm.upd for the stored one.</summary>
        private void JewelArmorSend(JsonObject c, JsonObject armor)
        {
            if (Num(c, "h") == 1) Broadcast("her.arm", new JsonObject { ["cid"] = Num(City(c), "cid"), ["her"] = Clone(City(c)["her"]) });
            else Broadcast("arm.upd", new JsonObject { ["arm"] = new JsonArray(Clone(armor)) });
        }

        /// <summary>act.rmj {cid, h, akk, sid, jsid, iid, m}: the jewel of the armor's slot "jsid" goes back to the state's
        /// "jewels" (JewelArmorSend, jwr.upd) for one item "iid" held (itm.*); act.err when there is none.</summary>
        private JsonObject JewelRemove(Session s, JsonObject c)
        {
            var armor = JewelArmor(c);
            var slot = armor == null ? null : Find(List(armor, "jwr"), "sid", Str(c, "jsid"));
            var item = Find(List(State, "items"), "iid", Str(c, "iid"));
            if (slot == null || Num(item, "c") < 1) return ErrorReply(s, 1);
            ItemCount(Num(c, "iid"), -1);
            List(armor, "jwr").Remove(slot);
            var jewels = List(State, "jewels");
            var jewel = Find(jewels, "jid", Str(slot, "jid"));
            if (jewel == null) jewels.Add(jewel = new JsonObject { ["jid"] = Num(slot, "jid"), ["cls"] = new JsonArray() });
            var cls = Find(List(jewel, "cls"), "cid", Str(slot, "qid"));
            if (cls == null) List(jewel, "cls").Add(cls = new JsonObject { ["cid"] = Num(slot, "qid"), ["c"] = 0 });
            cls["c"] = Num(cls, "c") + 1;
            Broadcast("jwr.upd", new JsonObject { ["jwr"] = new JsonArray(Clone(jewel)) });
            JewelArmorSend(c, armor);
            return new JsonObject();
        }

        /// <summary>act.scj {cid, jid, oid, clid}: four jewels of the class below leave the state's "jewels" (jwr.upd; act.err when
        /// short); the combining waits the dictionary level's "time" (jct.add), bought (oid 1) it ends at once.</summary>
        private JsonObject JewelCombine(Session s, JsonObject c)
        {
            var jewel = Find(List(State, "jewels"), "jid", Str(c, "jid"));
            var from = jewel == null ? null : Find(List(jewel, "cls"), "cid", (Num(c, "clid") - 1).ToString());
            if (from == null || Num(from, "c") < 4) return ErrorReply(s, 1);
            from["c"] = Num(from, "c") - 4;
            Broadcast("jwr.upd", new JsonObject { ["jwr"] = new JsonArray(Clone(jewel)) });
            var levels = (Dictionary["jewelries"] as JsonArray)?.OfType<JsonObject>().FirstOrDefault(j => Num(j, "k") == Num(c, "jid"))?["v"]?["levels"] as JsonArray;
            var level = levels?.OfType<JsonArray>().FirstOrDefault(l => l[0].GetValue<long>() == Num(c, "clid"));
            long time = Num(c, "oid") == 0 ? Num(level?[1]?["obtains"]?[0]?["v"], "time") : 0;
            var craft = new JsonObject { ["jkk"] = NewKey("j"), ["tid"] = Num(c, "jid"), ["qid"] = Num(c, "clid"), ["s"] = time, ["end"] = Now() + time };
            List(State, "jewelCrafts").Add(craft);
            Broadcast("jct.add", new JsonObject { ["jct"] = Timed(new JsonNode[] { craft }) });
            return new JsonObject { ["cid"] = Num(c, "cid") };
        }

        /// <summary>A jewel combining that is done, sped up or cancelled: jct.del; done, the jewel of its class is added (jwr.add
        /// carries that class alone).</summary>
        private JsonObject JewelCraftFinish(Session s, JsonObject craft, bool done = true)
        {
            if (craft == null) return s == null ? null : ErrorReply(s, 1);
            List(State, "jewelCrafts").Remove(craft);
            craft.Remove("end");
            craft["t"] = 0;
            Broadcast("jct.del", new JsonObject { ["jct"] = new JsonArray(Clone(craft)) });
            if (!done) return new JsonObject();
            var jewels = List(State, "jewels");
            var jewel = Find(jewels, "jid", Str(craft, "tid"));
            if (jewel == null) jewels.Add(jewel = new JsonObject { ["jid"] = Num(craft, "tid"), ["cls"] = new JsonArray() });
            var to = Find(List(jewel, "cls"), "cid", Str(craft, "qid"));
            if (to == null) List(jewel, "cls").Add(to = new JsonObject { ["cid"] = Num(craft, "qid"), ["c"] = 0 });
            to["c"] = Num(to, "c") + 1;
            Broadcast("jwr.add", new JsonObject { ["jwr"] = new JsonArray(new JsonObject { ["jid"] = Num(jewel, "jid"), ["cls"] = new JsonArray(Clone(to)) }) });
            return new JsonObject();
        }

        /// <summary>act.arr {cid, akk}: the armor leaves the storage; the reply carries it ("arm").</summary>
        private JsonObject ArmorDestroy(Session s, JsonObject c)
        {
            var armor = Find(List(State, "armor"), "akk", Str(c, "akk"));
            if (armor == null) return ErrorReply(s, 1);
            List(State, "armor").Remove(armor);
            return new JsonObject { ["arm"] = new JsonArray(armor) };
        }

        /// <summary>A craft that is done or sped up: cft.del, and the armor, with its unique id, goes into the storage (arm.add).</summary>
        private JsonObject CraftFinish(Session s, JsonObject craft)
        {
            if (craft == null) return s == null ? null : ErrorReply(s, 1);
            List(State, "crafts").Remove(craft);
            craft.Remove("end");
            craft["t"] = 0;
            var armors = List(State, "armor");
            var armor = new JsonObject { ["akk"] = armors.OfType<JsonObject>().Select(a => Num(a, "akk")).DefaultIfEmpty(0).Max() + 1, ["aid"] = Num(craft, "aid"), ["qid"] = 1, ["uid"] = NewKey("a"), ["jwr"] = new JsonArray() };
            armors.Add(armor);
            Broadcast("cft.del", new JsonObject { ["cft"] = new JsonArray(Clone(craft)) });
            Broadcast("arm.add", new JsonObject { ["arm"] = new JsonArray(Clone(armor)) });
            return new JsonObject();
        }

        /// <summary>A purchase is never confirmed here: no store stands behind this stand-in. The receipt gets the
        /// plain reply (an error would end the session) and nothing is credited: no pmn.suc, no money.</summary>
        private JsonObject PurchaseRefused(Session s, JsonObject c)
        {
            return new JsonObject();
        }

        private JsonObject NewsOpen(Session s, JsonObject c)
        {
            var news = Find(List(State, "news"), "nid", Str(c, "nid"));
            if (news == null) return ErrorReply(s, 1);
            news["r"] = true;
            return Push(s, "nws.opn", new JsonObject { ["nid"] = Num(c, "nid") });
        }

        private JsonObject NewsReadAll(Session s, JsonObject c)
        {
            foreach (var news in List(State, "news").OfType<JsonObject>()) news["r"] = true;
            return Push(s, "nws.all", new JsonObject());
        }

        /// <summary>act.prm {p}: a code of the state's "promoCodes" {code: [presents]} is used once (prm.suc {prs}).</summary>
        private JsonObject PromoCode(Session s, JsonObject c)
        {
            var codes = Obj(State, "promoCodes");
            string code = Str(c, "p") ?? "";
            if (!(codes[code] is JsonArray presents)) return ErrorReply(s, 1);
            codes.Remove(code);
            return Push(s, "prm.suc", new JsonObject { ["prs"] = presents });
        }

        // ---- alliances ----

        private JsonArray Alliances { get { return List(State, "alliances"); } }

        private JsonObject OwnAlliance
        {
            get { return Find(Alliances, "aid", Str(User["aln"], "aid")); }
        }

        /// <summary>An alliance as lists show it: without its members, their count in "mc" (aln.inf adds them).</summary>
        private static JsonObject AllianceHead(JsonObject alliance)
        {
            var head = (JsonObject)Clone(alliance);
            head["mc"] = (alliance["mmb"] as JsonArray)?.Count ?? 0;
            head.Remove("mmb");
            head.Remove("req");
            return head;
        }

        private JsonObject AllianceList(Session s, JsonObject c, Func<JsonObject, bool> filter)
        {
            var all = Alliances.OfType<JsonObject>().Where(filter).ToList();
            var page = all.Skip((int)Num(c, "f")).Take((int)Num(c, "c", 20)).Select(AllianceHead);
            s.Push("aln.lst", new JsonObject { ["f"] = Num(c, "f"), ["t"] = all.Count, ["aln"] = Arr(page) });
            return new JsonObject();
        }

        private JsonObject AllianceInfo(Session s, JsonObject c)
        {
            var alliance = Find(Alliances, "aid", Str(c, "aid"));
            if (alliance == null) return ErrorReply(s, 1);
            var info = AllianceHead(alliance);
            info["mmb"] = Clone(List(alliance, "mmb")); // the full info carries the members
            s.Push("aln.inf", new JsonObject { ["aln"] = info });
            return new JsonObject();
        }

        private JsonObject AllianceCreate(Session s, JsonObject c)
        {
            if (OwnAlliance != null) return ErrorReply(s, 1);
            var member = Player(Str(User, "uid"));
            member["rid"] = Num(State, "leaderRole", 5);
            var alliance = new JsonObject
            {
                ["aid"] = Alliances.OfType<JsonObject>().Select(a => Num(a, "aid")).DefaultIfEmpty(0).Max() + 1,
                ["n"] = Str(c, "n"), ["t"] = Str(c, "t"), ["g"] = Str(c, "g"), ["d"] = Str(c, "d"), ["l"] = Str(c, "l"),
                ["sid"] = 0, ["mmb"] = new JsonArray(member), ["ldr"] = Player(Str(User, "uid")),
            };
            Alliances.Add(alliance);
            User["aln"] = AllianceHead(alliance);
            s.Push("aln.add", new JsonObject { ["aln"] = AllianceHead(alliance) });
            s.Push("mmb.add", new JsonObject { ["mmb"] = Clone(alliance["mmb"]) });
            return new JsonObject();
        }

        private JsonObject AllianceLeave(Session s, bool disband)
        {
            var alliance = OwnAlliance;
            if (alliance == null) return ErrorReply(s, 1);
            if (disband) Alliances.Remove(alliance);
            else
            {
                var own = Find(List(alliance, "mmb"), "uid", Str(User, "uid"));
                if (own != null) List(alliance, "mmb").Remove(own);
            }
            User.Remove("aln");
            s.Push("aln.rmv", new JsonObject { ["aid"] = Num(alliance, "aid") });
            return new JsonObject();
        }

        private JsonObject AllianceChange(Session s, Action<JsonObject> change)
        {
            var alliance = OwnAlliance;
            if (alliance == null) return ErrorReply(s, 1);
            change(alliance);
            User["aln"] = AllianceHead(alliance);
            Broadcast("aln.upd", new JsonObject { ["aln"] = AllianceHead(alliance) });
            return new JsonObject();
        }

        private JsonObject MemberChange(Session s, JsonObject c, Action<JsonObject> change)
        {
            var member = OwnAlliance == null ? null : Find(List(OwnAlliance, "mmb"), "uid", Str(c, "uid"));
            if (member == null) return ErrorReply(s, 1);
            change(member);
            Broadcast("mmb.upd", new JsonObject { ["mmb"] = new JsonArray(Clone(member)) });
            return new JsonObject();
        }

        /// <summary>act.ald: the member becomes leader and the user takes the member's role.</summary>
        private JsonObject AllianceLeader(Session s, JsonObject c)
        {
            var members = OwnAlliance == null ? null : List(OwnAlliance, "mmb");
            var member = members == null ? null : Find(members, "uid", Str(c, "uid"));
            var own = members == null ? null : Find(members, "uid", Str(User, "uid"));
            if (member == null || own == null) return ErrorReply(s, 1);
            long role = Num(member, "rid");
            member["rid"] = Num(own, "rid");
            own["rid"] = role;
            Broadcast("mmb.upd", new JsonObject { ["mmb"] = new JsonArray(Clone(member), Clone(own)) });
            return new JsonObject();
        }

        private JsonObject MemberExpel(Session s, JsonObject c)
        {
            var members = OwnAlliance == null ? null : List(OwnAlliance, "mmb");
            var member = members == null ? null : Find(members, "uid", Str(c, "uid"));
            if (member == null) return ErrorReply(s, 1);
            members.Remove(member);
            Broadcast("mmb.del", new JsonObject { ["usr"] = member });
            return new JsonObject();
        }

        /// <summary>act.arc takes a player's request (the player joins: mmb.add1); act.ard, act.arn drop a request or invitation (rba.rmv).</summary>
        private JsonObject AllianceRequestClose(Session s, JsonObject c, bool join)
        {
            var requests = OwnAlliance == null ? null : List(OwnAlliance, "req");
            var request = requests == null ? null : Find(requests, "mkk", Str(c, "mkk"));
            if (request == null) return ErrorReply(s, 1);
            requests.Remove(request);
            if (join)
            {
                var member = (JsonObject)Clone(request["usr"]);
                member["rid"] = 1;
                member["aln"] = new JsonObject { ["aid"] = Num(OwnAlliance, "aid") };
                List(OwnAlliance, "mmb").Add(member);
                Broadcast("mmb.add1", new JsonObject { ["mmb"] = new JsonArray(Clone(member)) });
            }
            Broadcast("rba.rmv", new JsonObject { ["req"] = new JsonArray(request) });
            return new JsonObject();
        }

        /// <summary>act.aru: the alliance invites the player (an invitation in its "req"; the client asks act.rba).</summary>
        private JsonObject AllianceInvite(Session s, JsonObject c)
        {
            if (OwnAlliance == null) return ErrorReply(s, 1);
            List(OwnAlliance, "req").Add(new JsonObject { ["mkk"] = NewKey("r"), ["tp"] = 6, ["tm"] = Now(), ["usr"] = Player(Str(c, "uid")) });
            return new JsonObject();
        }

        /// <summary>The user joins the alliance: aln.add and mmb.add, as on creation.</summary>
        private JsonObject AllianceJoin(Session s, JsonObject alliance)
        {
            var member = Player(Str(User, "uid"));
            member["rid"] = 1;
            List(alliance, "mmb").Add(member);
            User["aln"] = AllianceHead(alliance);
            s.Push("aln.add", new JsonObject { ["aln"] = AllianceHead(alliance) });
            s.Push("mmb.add", new JsonObject { ["mmb"] = Clone(alliance["mmb"]) });
            return new JsonObject();
        }

        private JsonObject WallAdd(Session s, JsonObject c)
        {
            var alliance = Find(Alliances, "aid", Str(c, "aid"));
            if (alliance == null) return ErrorReply(s, 1);
            var message = new JsonObject { ["mkk"] = NewKey("w"), ["m"] = Str(c, "m"), ["tm"] = Now(), ["usr"] = Player(Str(User, "uid")) };
            List(alliance, "wll").Add(message);
            if (alliance == OwnAlliance) Broadcast("wll.add", new JsonObject { ["aid"] = Num(alliance, "aid"), ["wll"] = new JsonArray(Clone(message)) });
            return new JsonObject();
        }

        private JsonObject WallRemove(Session s, JsonObject c)
        {
            var alliance = Find(Alliances, "aid", Str(c, "aid"));
            if (alliance == null) return ErrorReply(s, 1);
            var keys = Keys(c["mkk"]);
            foreach (var gone in List(alliance, "wll").OfType<JsonObject>().Where(m => keys.Contains(Str(m, "mkk"))).ToList())
                List(alliance, "wll").Remove(gone);
            Broadcast("wll.rmv", new JsonObject { ["aid"] = Num(alliance, "aid"), ["wll"] = Arr(keys.Select(k => (JsonNode)new JsonObject { ["mkk"] = k })) });
            return new JsonObject();
        }

        /// <summary>The pending requests by type and alliance (ral.add, ral.upd).</summary>
        private JsonObject RequestsShort(Session s, string e)
        {
            return Push(s, e, new JsonObject { ["ral"] = Arr(List(State, "requests").OfType<JsonObject>()
                .Select(r => new JsonObject { ["tp"] = Num(r, "tp"), ["aid"] = Num(r["usr"]?["aln"], "aid") })) });
        }

        /// <summary>act.asr: an open alliance takes the user at once; a closed one gets a request.</summary>
        private JsonObject RequestSend(Session s, JsonObject c)
        {
            var alliance = Find(Alliances, "aid", Str(c, "aid"));
            if (alliance == null || OwnAlliance != null) return ErrorReply(s, 1);
            if (Num(alliance, "sid") == 0) return AllianceJoin(s, alliance);
            var user = Player(Str(User, "uid"));
            user["aln"] = AllianceHead(alliance);
            List(State, "requests").Add(new JsonObject { ["mkk"] = NewKey("r"), ["tp"] = 6, ["tm"] = Now(), ["usr"] = user });
            return RequestsShort(s, "ral.add");
        }

        /// <summary>act.ran, act.rbc drop a request or invitation; act.rac takes the invitation.</summary>
        private JsonObject RequestAnswer(Session s, JsonObject c, bool join)
        {
            var request = Find(List(State, "requests"), "mkk", Str(c, "mkk"));
            var alliance = request == null ? null : Find(Alliances, "aid", Str(request["usr"]?["aln"], "aid"));
            if (alliance == null) return ErrorReply(s, 1);
            List(State, "requests").Remove(request);
            if (join) AllianceJoin(s, alliance);
            return RequestsShort(s, "ral.upd");
        }

        // ---- world ----

        private JsonObject OwnWonder
        {
            get { return List(State, "world").OfType<JsonObject>().FirstOrDefault(l => Num(l, "lid") == 18 && OwnAlliance != null && Num(l["usr"]?["aln"], "aid") == Num(OwnAlliance, "aid")); }
        }

        private JsonObject WonderState(Session s, JsonObject c)
        {
            var wonder = List(State, "world").OfType<JsonObject>().FirstOrDefault(l => Num(l, "lid") == 18 && Num(l, "kid") == Num(c, "kid"));
            return Push(s, "wns.upd", new JsonObject { ["sid"] = Num(wonder, "sid"), ["sts"] = Num(wonder, "sts"), ["aid"] = Num(wonder?["usr"]?["aln"], "aid") });
        }

        private JsonObject WorldSectors(Session s, JsonObject c)
        {
            long kid = Num(c, "kid");
            foreach (var sector in (c["sec"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
            {
                long x = Num(sector, "x"), y = Num(sector, "y");
                var cells = List(State, "world").OfType<JsonObject>().Where(l => Num(l, "kid", kid) == kid
                    && Num(l, "lx") / 4 == x && Num(l, "ly") / 8 == y).Select(l => (JsonObject)Clone(l)).ToList();
                foreach (var user in cells.Select(l => l["usr"]).OfType<JsonObject>())
                    user["aln"] ??= new JsonObject { ["aid"] = 0 }; // a holder in no alliance: aid 0, as the location's card reads it
                s.Push("wld.upd", new JsonObject { ["sx"] = x, ["sy"] = y, ["kid"] = kid, ["cs"] = Arr(cells) });
            }
            return new JsonObject();
        }

        private JsonObject BookmarkAdd(Session s, JsonObject c)
        {
            var bookmarks = List(State, "bookmarks");
            var cell = List(State, "world").OfType<JsonObject>().FirstOrDefault(l => Num(l, "lx") == Num(c, "x") && Num(l, "ly") == Num(c, "y")
                && Num(l, "kid", Num(c, "kid")) == Num(c, "kid")); // the location's type, for the list's title and icon
            var bookmark = new JsonObject
            {
                ["bkk"] = bookmarks.OfType<JsonObject>().Select(b => Num(b, "bkk")).DefaultIfEmpty(0).Max() + 1,
                ["bt"] = Num(c, "bt"), ["n"] = Str(c, "n"), ["m"] = Str(c, "m"), ["kid"] = Num(c, "kid"),
                ["usr"] = new JsonObject { ["lcn"] = new JsonObject { ["lx"] = Num(c, "x"), ["ly"] = Num(c, "y"), ["kid"] = Num(c, "kid"), ["lid"] = Num(cell, "lid") } },
            };
            bookmarks.Add(bookmark);
            return Push(s, "bkm.add", new JsonObject { ["bkm"] = new JsonArray(Clone(bookmark)) });
        }

        private JsonObject BookmarkChange(Session s, JsonObject c, bool delete)
        {
            var bookmark = Find(List(State, "bookmarks"), "bkk", Str(c, "bkk"));
            if (bookmark == null) return ErrorReply(s, 1);
            if (delete) List(State, "bookmarks").Remove(bookmark);
            else
            {
                bookmark["bt"] = Num(c, "bt");
                bookmark["m"] = Str(c, "m");
            }
            return Push(s, delete ? "bkm.del" : "bkm.upd", new JsonObject { ["bkm"] = new JsonArray(Clone(bookmark)) });
        }

        /// <summary>The city and its "world" entry move to the free cell (lcn.upd for both cells, the old one empty: lid 109, LocationType.Empty; cty.cod); act.err when
        /// the cell is taken or no item (nor money, with "m") pays for it.</summary>
        private JsonObject CityMove(Session s, JsonObject c, params long[] itemTypes)
        {
            var city = City(c);
            long x = Num(c, "lx"), y = Num(c, "ly"), kid = Num(c, "kid", Num(city, "kid"));
            var world = List(State, "world");
            if (world.OfType<JsonObject>().Any(l => Num(l, "lx") == x && Num(l, "ly") == y && Num(l, "kid", kid) == kid)) return ErrorReply(s, 1);
            var items = (Dictionary["items"] as JsonArray)?.OfType<JsonObject>().Where(i => itemTypes.Contains(Num(i, "itemType"))).ToList() ?? new List<JsonObject>();
            var held = items.FirstOrDefault(i => Num(Find(List(State, "items"), "iid", Str(i, "itemId")), "c") > 0);
            if (Num(c, "m") != 0 ? items.Count == 0 || !Pay(s, Num(items[0], "itemId"), 1) : held == null) return ErrorReply(s, 1);
            if (Num(c, "m") == 0) ItemCount(Num(held, "itemId"), -1);
            var entry = world.OfType<JsonObject>().FirstOrDefault(l => Num(l, "cid") == Num(city, "cid"));
            if (entry != null)
            {
                Broadcast("lcn.upd", new JsonObject { ["cs"] = new JsonArray(new JsonObject { ["lx"] = Num(entry, "lx"), ["ly"] = Num(entry, "ly"), ["kid"] = Num(entry, "kid"), ["lid"] = 109 }) });
                entry["lx"] = x; entry["ly"] = y; entry["kid"] = kid;
                Broadcast("lcn.upd", new JsonObject { ["cs"] = new JsonArray(Clone(entry)) });
            }
            city["x"] = x; city["y"] = y; city["kid"] = kid;
            Broadcast("cty.cod", new JsonObject { ["cid"] = Num(city, "cid"), ["x"] = x, ["y"] = y, ["kid"] = kid });
            return new JsonObject();
        }

        /// <summary>act.ckb {cid, lx, ly, kid, eid, m} / act.ckr {cid, eid, m}: the kingdoms battle's item of the dictionary's
        /// itemType (115: to the enemy kingdom, 116: back home) is spent, or its price with "m": 1; then cty.phn {x, y, kid}
        /// (where the city stands now) or cty.phd.</summary>
        private JsonObject KingdomsBattleMove(Session s, JsonObject c, long itemType)
        {
            var item = (Dictionary["items"] as JsonArray)?.OfType<JsonObject>().FirstOrDefault(i => Num(i, "itemType") == itemType);
            long itemId = Num(item, "itemId");
            if (item == null || Find(List(State, "competitions"), "eid", Str(c, "eid")) == null) return ErrorReply(s, 1);
            if (Num(c, "m") == 1 ? !Pay(s, itemId, 1) : Num(Find(List(State, "items"), "iid", itemId.ToString()), "c") < 1) return ErrorReply(s, 1);
            if (Num(c, "m") != 1) ItemCount(itemId, -1);
            var city = City(c);
            if (itemType == 116)
            {
                city.Remove("phn");
                return Push(s, "cty.phd", new JsonObject { ["cid"] = Num(city, "cid") });
            }
            city["phn"] = new JsonObject { ["x"] = Num(c, "lx"), ["y"] = Num(c, "ly"), ["kid"] = Num(c, "kid") };
            return Push(s, "cty.phn", (JsonObject)Clone(city["phn"]));
        }

        // ---- events ----

        /// <summary>The page of the competition's rating that act.evr2 asks for (of its league "lid", where "rtn" is a list by
        /// league): "c" members (the kingdoms battle's other pairs) from "f", with the total.</summary>
        private static JsonObject RatingPage(JsonObject competition, JsonObject c)
        {
            var rtn = competition["rtn"] is JsonArray leagues ? leagues.OfType<JsonObject>().FirstOrDefault(r => Num(r, "lid") == Num(c, "lid")) : competition["rtn"];
            var rating = Clone(rtn) as JsonObject ?? new JsonObject { ["eid"] = Num(competition, "eid") };
            foreach (var key in new[] { "mem", "pairs" })
                if (rating[key] is JsonArray members)
                {
                    rating["tot"] = Num(rating, "tot", members.Count);
                    rating[key] = Arr(members.Skip((int)Num(c, "f")).Take((int)Num(c, "c", members.Count)));
                }
            return rating;
        }

        private JsonObject Competition(Session s, JsonObject c, Func<JsonObject, JsonObject> reply)
        {
            var competition = Find(List(State, "competitions"), "eid", Str(c, "eid"));
            return competition == null ? ErrorReply(s, 1) : reply((JsonObject)Clone(competition));
        }

        /// <summary>act.csp {eid}: the kingdoms battle's presents "prs" [{iid, v}] go to the items, once; evn.upr carries the
        /// battle with "rp" (received).</summary>
        private JsonObject KingdomsBattlePresents(Session s, JsonObject c)
        {
            var competition = Find(List(State, "competitions"), "eid", Str(c, "eid"));
            if (competition == null || competition["rp"]?.GetValue<bool>() == true) return ErrorReply(s, 1);
            foreach (var present in (competition["prs"] as JsonArray ?? new JsonArray()).OfType<JsonObject>().Where(p => p["iid"] != null))
                ItemCount(Num(present, "iid"), Num(present, "v", 1));
            competition["rp"] = true;
            var head = (JsonObject)Clone(competition);
            head.Remove("rtn");
            head.Remove("mem");
            return Push(s, "evn.upr", head);
        }

        // ---- alliance help ----

        private JsonObject HelpAsk(Session s, JsonObject request)
        {
            if (OwnAlliance == null) return ErrorReply(s, 1);
            request["hid"] = NewKey("h");
            request["uid"] = Num(User, "uid");
            List(State, "ownHelpRequests").Add(request);
            return Push(s, "hrq.add", new JsonObject { ["hrq"] = new JsonArray(Clone(request)) });
        }

        private JsonObject HelpOthers(Session s, JsonObject c)
        {
            var keys = Keys(c["k"]);
            var requests = List(State, "helpRequests");
            foreach (var done in requests.OfType<JsonObject>().Where(r => keys.Contains(Str(r, "hid"))).ToList())
                requests.Remove(done);
            return Push(s, "hur.del", new JsonObject { ["ids"] = new JsonArray(keys.Select(k => (JsonNode)k).ToArray()) });
        }

        /// <summary>act.bis {iid, c}: the item leaves the store (sit.upd) for the user's items for its loyalty points (usr.lpn);
        /// the purchase is a line of the store's history (shc.upd).</summary>
        private JsonObject StoreBuy(Session s, JsonObject c)
        {
            var sale = OwnAlliance == null ? null : Find(List(OwnAlliance, "sit"), "iid", Str(c, "iid"));
            var item = (Dictionary["items"] as JsonArray)?.OfType<JsonObject>().FirstOrDefault(i => Num(i, "itemId") == Num(c, "iid"));
            long count = Num(c, "c", 1), price = Num(item, "loyaltyPoints") * count;
            if (sale == null || Num(sale, "c") < count || Num(State, "loyalty") < price) return ErrorReply(s, 1);
            sale["c"] = Num(sale, "c") - count;
            State["loyalty"] = Num(State, "loyalty") - price;
            List(OwnAlliance, "shi").Add(new JsonObject { ["dt"] = DateTime.UtcNow.ToString("s"), ["usr"] = Clone(User), ["a"] = 1, ["iid"] = Num(c, "iid"), ["c"] = count, ["p"] = price });
            Broadcast("sit.upd", new JsonObject { ["itm"] = new JsonArray(Clone(sale)) });
            Broadcast("shc.upd", new JsonObject { ["c"] = List(OwnAlliance, "shi").Count });
            s.Push("usr.lpn", new JsonObject { ["lpn"] = Num(State, "loyalty") });
            return ItemCount(Num(c, "iid"), count);
        }

        /// <summary>act.bic {iid, c}: the catalogue's item is ordered into the store (sit.upd) for the user's valour points (aln.vpn).</summary>
        private JsonObject StoreOrder(Session s, JsonObject c)
        {
            var item = (Dictionary["items"] as JsonArray)?.OfType<JsonObject>().FirstOrDefault(i => Num(i, "itemId") == Num(c, "iid"));
            long count = Num(c, "c", 1), price = Num(item, "valorPoints") * count;
            if (OwnAlliance == null || item == null || Num(State, "valour") < price) return ErrorReply(s, 1);
            var sale = Find(List(OwnAlliance, "sit"), "iid", Str(c, "iid"));
            if (sale == null) List(OwnAlliance, "sit").Add(sale = new JsonObject { ["iid"] = Num(c, "iid"), ["c"] = 0 });
            sale["c"] = Num(sale, "c") + count;
            State["valour"] = Num(State, "valour") - price;
            Broadcast("sit.upd", new JsonObject { ["itm"] = new JsonArray(Clone(sale)) });
            s.Push("aln.vpn", new JsonObject { ["vpn"] = Num(State, "valour") });
            return new JsonObject();
        }

        /// <summary>act.lcr: the state's "dailyBonus" {lti, cid, t, prs} is taken (lcp.rew) and the next one
        /// is due a day later (lct.add).</summary>
        private JsonObject DailyBonus(Session s, JsonObject c)
        {
            if (!(State["dailyBonus"] is JsonObject bonus) || Num(bonus, "t") > 0) return ErrorReply(s, 1);
            s.Push("lcp.rew", new JsonObject { ["lcp"] = new JsonArray(new JsonObject { ["cid"] = Num(bonus, "cid"), ["prs"] = Clone(bonus["prs"]) }) });
            bonus["lti"] = Num(bonus, "lti") + 1;
            bonus["t"] = 86400;
            s.Push("lct.add", new JsonObject { ["lct"] = new JsonArray(Clone(bonus)) });
            return new JsonObject();
        }

        private JsonObject ResourcesSend(Session s, JsonObject c)
        {
            var city = City(c);
            if (city == null) return ErrorReply(s, 1);
            foreach (var sent in (c["rss"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
            {
                var resource = Find(List(city, "rss"), "rid", Str(sent, "rid"));
                if (resource == null || Num(resource, "v") < Num(sent, "v")) return ErrorReply(s, 1);
            }
            foreach (var sent in (c["rss"] as JsonArray).OfType<JsonObject>())
            {
                var resource = Find(List(city, "rss"), "rid", Str(sent, "rid"));
                resource["v"] = Num(resource, "v") - Num(sent, "v");
            }
            Broadcast("rss.upd", CityId(city, new JsonObject { ["rss"] = Clone(city["rss"]) }));
            return CityId(city, new JsonObject());
        }

        // ---- linked accounts ----

        /// <summary>A link request: another game account on the service ("socialAccounts" {fb|gp: {n, cl, p, kid, lid}})
        /// is shown to the player (usr.bui) for a confirmation; else the service is linked.</summary>
        private JsonObject SocialLink(Session s, string service)
        {
            if (Obj(State, "socialAccounts")[service] is JsonObject account)
            {
                s.Push("usr.bui", (JsonObject)Clone(account));
                return new JsonObject();
            }
            return SocialSet(s, service, true);
        }

        /// <summary>A restore request: the game account on the service, if any, is shown to the player (usr.bui).</summary>
        private JsonObject SocialRestore(Session s, string service)
        {
            if (Obj(State, "socialAccounts")[service] is JsonObject account)
                s.Push("usr.bui", (JsonObject)Clone(account));
            return new JsonObject();
        }

        /// <summary>Links or unlinks a service ("social" {fb, gp}); usr.bgu tells the new state.</summary>
        private JsonObject SocialSet(Session s, string service, bool linked)
        {
            Obj(State, "social")[service] = linked ? 1 : 0;
            if (linked) Obj(State, "socialAccounts").Remove(service);
            s.Push("usr.bgu", (JsonObject)Clone(State["social"]));
            return new JsonObject();
        }

        // ---- assaults ----

        /// <summary>An assault as lists show it: without its parties.</summary>
        private static JsonObject AssaultHead(JsonObject assault)
        {
            var head = (JsonObject)Clone(assault);
            head.Remove("pas");
            return head;
        }

        private JsonObject Assault(Session s, JsonObject c, Action<JsonObject> reply)
        {
            var assault = Find(List(State, "assaults"), "aid", Str(c, "aid"));
            if (assault == null) return ErrorReply(s, 1);
            reply(assault);
            return new JsonObject();
        }

        /// <summary>act.aad {cid, x, y, h, unt, tid}: the assault on the location's user, to start after the dictionary's assault timer tid
        /// (its limits: the state's "assaultUnits", 10000, and "assaultMarches", 5); the units march to the target as its first party (ass.add).</summary>
        private JsonObject AssaultCreate(Session s, JsonObject c)
        {
            var city = City(c);
            var target = List(State, "world").OfType<JsonObject>().FirstOrDefault(l => Num(l, "lx") == Num(c, "x") && Num(l, "ly") == Num(c, "y"));
            var dst = (JsonObject)Clone(target?["usr"]) ?? new JsonObject();
            dst["lcn"] = new JsonObject { ["lx"] = Num(c, "x"), ["ly"] = Num(c, "y"), ["kid"] = Num(city, "kid") };
            long now = Now(), time = (Dictionary["assaultTimer"] as JsonArray)?.OfType<JsonObject>().Where(t => Num(t, "timerId") == Num(c, "tid")).Select(t => Num(t, "seconds")).FirstOrDefault() ?? 0;
            var assault = new JsonObject
            {
                ["aid"] = NewKey("a"), ["crt"] = new JsonObject { ["uid"] = Num(User, "uid"), ["fn"] = Str(User, "fn"), ["lcn"] = Clone(User["lcn"]) }, ["dst"] = dst,
                ["mu"] = Num(State, "assaultUnits", 10000), ["cu"] = 0, ["mm"] = Num(State, "assaultMarches", 5), ["cm"] = 0, ["sid"] = 1, ["tid"] = Num(c, "tid"),
                ["cts"] = now, ["cus"] = now, ["fts"] = now + time,
            };
            var reply = AssaultParty(s, c, assault, 8, dst, time);
            if (reply == null) return null;
            assault["mkk"] = Str((JsonObject)List(assault, "pas")[0], "mid"); // the creator's march: the assault's speed-up
            List(State, "assaults").Add(assault);
            Broadcast("ass.add", new JsonObject { ["ass"] = new JsonArray(AssaultHead(assault)) });
            return reply;
        }

        /// <summary>act.aaj {aid, cid, h, unt}: the units march to the assault's creator as a new party of the assault.</summary>
        private JsonObject AssaultJoin(Session s, JsonObject c)
        {
            var assault = Find(List(State, "assaults"), "aid", Str(c, "aid"));
            return assault == null ? ErrorReply(s, 1) : AssaultParty(s, c, assault, 4, (JsonObject)assault["crt"], Num(State, "marchTime", 60));
        }

        /// <summary>The command's units (and hero) leave the city as a march of the type to the user (mrq.add, its "asid" the assault) and
        /// join the assault as the player's party, which it counts (ass.upd).</summary>
        private JsonObject AssaultParty(Session s, JsonObject c, JsonObject assault, long type, JsonObject to, long time)
        {
            var city = City(c);
            var units = (c["unt"] as JsonArray)?.OfType<JsonObject>().Where(u => Num(u, "c") > 0).ToList();
            if (city == null || units == null || units.Count == 0) return ErrorReply(s, 1);
            foreach (var unit in units)
            {
                UnitCount(city, "unt", Num(unit, "uid"), -Num(unit, "c"));
                unit["t"] = Num(unit, "c");
                unit["s"] = Num(unit, "c");
            }
            var march = new JsonObject
            {
                ["mkk"] = NewKey("r"), ["mid"] = type, ["did"] = 18, ["asid"] = Str(assault, "aid"), ["unt"] = Arr(units), ["h"] = Num(c, "h") != 0,
                ["usr"] = Clone(to), ["s"] = time,
            };
            List(assault, "pas").Add(new JsonObject { ["mid"] = Str(march, "mkk"), ["usr"] = new JsonObject { ["uid"] = Num(User, "uid"), ["fn"] = Str(User, "fn") },
                ["unt"] = Clone(march["unt"]), ["did"] = 18 });
            assault["cu"] = Num(assault, "cu") + units.Sum(u => Num(u, "c"));
            assault["cm"] = Num(assault, "cm") + 1;
            Broadcast("ass.upd", AssaultHead(assault));
            Broadcast("ass.cnt", AssaultCount());
            Enqueue(s, city, "mrq", march);
            return new JsonObject();
        }

        /// <summary>act.aex {aid, m}: the assault opens one more slot (mm, ass.upd), paid by a slot item (dictionary itemType 98) or, with
        /// "m" true, its price; act.err when neither pays.</summary>
        private JsonObject AssaultExtend(Session s, JsonObject c)
        {
            var assault = Find(List(State, "assaults"), "aid", Str(c, "aid"));
            var item = (Dictionary["items"] as JsonArray)?.OfType<JsonObject>().FirstOrDefault(i => Num(i, "itemType") == 98);
            if (assault == null || item == null || (Num(c, "m") == 1 ? !Pay(s, Num(item, "itemId"), 1) : !TakeItemOfType(98))) return ErrorReply(s, 1);
            assault["mm"] = Num(assault, "mm") + 1;
            Broadcast("ass.upd", AssaultHead(assault));
            return new JsonObject();
        }

        /// <summary>A party's march has reached the assault's creator: the party waits there (did 20, ass.pup, ass.pre) and its troops stand
        /// in the creator's city (rnf.add, with the assault's "asid").</summary>
        private KeyValuePair<string, JsonObject> AssaultArrive(JsonObject city, JsonObject assault, JsonObject march)
        {
            var party = Find(List(assault, "pas"), "mid", Str(march, "mkk"));
            if (party != null)
            {
                party["did"] = 20;
                var update = (JsonObject)Clone(party);
                update["aid"] = Str(assault, "aid");
                Broadcast("ass.pup", update);
                Broadcast("ass.pre", new JsonObject { ["aid"] = Str(assault, "aid"), ["uid"] = Num(User, "uid") });
            }
            var reinforce = new JsonObject { ["rkk"] = Str(march, "mkk"), ["asid"] = Str(assault, "aid"), ["usr"] = Clone(march["usr"]), ["unt"] = Clone(march["unt"]), ["h"] = Num(march, "h") != 0 };
            List(city, "rnf").Add(reinforce);
            Broadcast("rnf.add", CityId(city, new JsonObject { ["rnf"] = new JsonArray(Clone(reinforce)) }));
            return new KeyValuePair<string, JsonObject>("rnf", reinforce);
        }

        /// <summary>ass.cnt: how many assaults the user may join (not in them, a slot free).</summary>
        private JsonObject AssaultCount()
        {
            return new JsonObject { ["jc"] = List(State, "assaults").OfType<JsonObject>().Count(a => List(a, "pas").Count < Num(a, "mm")
                && !List(a, "pas").OfType<JsonObject>().Any(p => Num(p["usr"], "uid") == Num(User, "uid"))) };
        }

        /// <summary>The user's party leaves the assault, which counts it no more (ass.upd).</summary>
        private void AssaultLeave(JsonObject assault, long uid)
        {
            var party = List(assault, "pas").OfType<JsonObject>().FirstOrDefault(p => Num(p["usr"], "uid") == uid);
            if (party == null) return;
            List(assault, "pas").Remove(party);
            assault["cu"] = Math.Max(0, Num(assault, "cu") - List(party, "unt").Sum(u => Num(u, "s")));
            assault["cm"] = Math.Max(0, Num(assault, "cm") - 1);
            Broadcast("ass.upd", AssaultHead(assault));
            Broadcast("ass.cnt", AssaultCount());
        }

        private JsonObject DefenderReturn(Session s, JsonObject c)
        {
            var city = City(c);
            var defender = city == null ? null : Find(List(city, "def"), "dkk", Str(c, "dkk"));
            if (defender == null) return ErrorReply(s, 1);
            List(city, "def").Remove(defender);
            Broadcast("def.del", CityId(city, new JsonObject { ["def"] = new JsonArray(new JsonObject { ["dkk"] = Str(defender, "dkk") }) }));
            return new JsonObject();
        }

        /// <summary>act.rnr: the reinforcement leaves its place (rnf.del) and goes home as a returning march (did 13).</summary>
        private JsonObject ReinforceReturn(Session s, JsonObject c)
        {
            var city = City(c);
            var reinforce = city == null ? null : Find(List(city, "rnf"), "rkk", Str(c, "rkk"));
            if (reinforce == null) return ErrorReply(s, 1);
            List(city, "rnf").Remove(reinforce);
            Broadcast("rnf.del", CityId(city, new JsonObject { ["rnf"] = new JsonArray(new JsonObject { ["rkk"] = Str(reinforce, "rkk") }) }));
            if (reinforce["asid"] != null && Find(List(State, "assaults"), "aid", Str(reinforce, "asid")) is JsonObject assault)
                AssaultLeave(assault, Num(User, "uid")); // a withdrawn assault party leaves its assault
            return Enqueue(s, city, "mrq", new JsonObject
            {
                ["mkk"] = NewKey("r"), ["mid"] = 2, ["did"] = 13, ["unt"] = Clone(reinforce["unt"]), ["h"] = Num(reinforce, "h") != 0,
                ["usr"] = Clone(reinforce["usr"]), ["s"] = Num(State, "marchTime", 60),
            });
        }

        // ---- errors ----

        /// <summary>act.err for a command whose target is not in the state (eid: the state's "notFoundError", else the given code).</summary>
        private JsonObject ErrorReply(Session s, int eid)
        {
            s.Push("act.err", new JsonObject { ["eid"] = Num(State, "notFoundError", eid) });
            return null;
        }
    }
}
