/*
 * Each test feeds server messages to the client as JSON strings through ManagerHub.Deliver, one
 * event name under 'e' per message. It then checks the user from ManagerHub.NewUser and the events
 * raised by the manager taken from ManagerHub.Get. Each test class holds its own manager and user
 * in fields. Event handlers are attached just before the deliveries and detached right after, so
 * what they record covers only those messages.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;
using Xunit;

public class UserManagerTests
{
	private readonly UserManager _manager = ManagerHub.Get<UserManager>();
	private readonly User _user = ManagerHub.NewUser();

	[Fact]
	public void ProfileMoneyAndPowerReachTheUser()
	{
		// Counts UserChanged raises; the profile, money and power messages should each raise it
		// once, which gives the 3 asserted below.
		int changed = 0;
		EmptyHandler handler = () => changed++;
		_manager.UserChanged += handler;
		ManagerHub.Deliver("{'e':'usr.prf','usr':{'uid':42,'fn':'Ragnar','ph':'a.png','ul':7}}");
		ManagerHub.Deliver("{'e':'usr.mny','mny':250}");
		ManagerHub.Deliver("{'e':'pwr.upd','v':1500.5,'qp':20}");
		// Detaching keeps later deliveries from touching this test's local counter.
		_manager.UserChanged -= handler;

		Assert.Equal(42, _user.Id);
		Assert.Equal("Ragnar", _user.Name);
		Assert.Equal(250, _user.Money);
		// Power comes from the 'v' field of pwr.upd; the 'qp' field is not checked here.
		Assert.Equal(1500.5, _user.Power);
		Assert.Equal(3, changed);
	}

	[Fact]
	public void BoostsAndBookmarksComeAndGo()
	{
		var boosts = new List<string>();
		// Each raise is recorded as the update type and the joined ids, so adding and then
		// removing boost 17 yields an "Add" entry and then a "Remove" entry for (BoostType)17.
		UpdateHandler<List<BoostType>> handler = (type, ids) => boosts.Add(type + " " + string.Join(",", ids));
		_manager.BoostChanged += handler;
		ManagerHub.Deliver("{'e':'bst.add','bst':[{'bid':17,'t':600,'s':600}]}");
		ManagerHub.Deliver("{'e':'bst.del','bst':[{'bid':17}]}");
		_manager.BoostChanged -= handler;
		Assert.Empty(_user.Boosts);
		Assert.Equal(new[] { "Add " + (BoostType)17, "Remove " + (BoostType)17 }, boosts);

		// Adds bookmarks under keys 1 and 2 and then deletes key 1, so only "Wood" should remain.
		ManagerHub.Deliver("{'e':'bkm.add','bkm':[{'bkk':1,'n':'Gold'},{'bkk':2,'n':'Wood'}]}");
		ManagerHub.Deliver("{'e':'bkm.del','bkm':[{'bkk':1}]}");
		ManagerHub.Deliver("{'e':'bkq.upd','bq':30}");
		Assert.Equal("Wood", Assert.Single(_user.Bookmarks.Values).Name);
		Assert.Equal(30, _user.BookmarkQuantity);
	}
}

public class ContactsManagerTests
{
	private readonly ContactsManager _manager = ManagerHub.Get<ContactsManager>();
	private readonly User _user = ManagerHub.NewUser();

	[Fact]
	public void ContactsAreKeptAndACardGoesToItsCaller()
	{
		ManagerHub.Deliver("{'e':'cnt.add','cnt':[{'uid':5,'n':'Floki','d':'shipwright'}]}");
		// The update carries only 'd', so the description changes while the name set by cnt.add
		// stays "Floki".
		ManagerHub.Deliver("{'e':'cnt.upd','cnt':[{'uid':5,'d':'builder'}]}");
		Assert.Equal("builder", _user.Contacts[5].Description);
		Assert.Equal("Floki", _user.Contacts[5].Name);

		Data.UserData card = null;
		// The callback should fire only for a cnt.nfo whose uid matches the requested 6, so the
		// uid 7 reply leaves card null.
		_manager.GetUserInfo(6, user => card = user);
		ManagerHub.Deliver("{'e':'cnt.nfo','usr':{'uid':7}}");
		Assert.Null(card);
		ManagerHub.Deliver("{'e':'cnt.nfo','usr':{'uid':6,'fn':'Rollo'}}");
		Assert.Equal("Rollo", card.Name);

		ManagerHub.Deliver("{'e':'cnt.del','cnt':[{'uid':5}]}");
		Assert.Empty(_user.Contacts);
	}
}

public class CraftManagerTests
{
	private readonly CraftManager _manager = ManagerHub.Get<CraftManager>();
	private readonly User _user = ManagerHub.NewUser();

	[Fact]
	public void MaterialsJewelsAndTheCraftQueueAreKept()
	{
		Data.JewelData added = null;
		ParameterHandler<Data.JewelData> handler = jewel => added = jewel;
		_manager.JewelAdded += handler;
		// Material 3 gets class 1 with count 4, and jewel 9 should reach the JewelAdded handler.
		ManagerHub.Deliver("{'e':'mat.add','mat':[{'mid':3,'cls':[{'cid':1,'c':4}]}]}");
		ManagerHub.Deliver("{'e':'jwr.add','jwr':[{'jid':9,'cls':[{'cid':1,'c':2}]}]}");
		ManagerHub.Deliver("{'e':'cft.add','cid':1,'cft':[{'ckk':'k1','aid':12,'t':60,'s':60}]}");
		_manager.JewelAdded -= handler;

		Assert.Equal(4, _user.Materials[3].Classes[(MaterialClassType)1]);
		Assert.Equal(9, added.Type);
		Assert.Equal(12, _user.CraftQueue["k1"].Id);

		// Unlike mat.add, mat.rfr replaces the whole material set, so material 3 is gone and only
		// key 5 is left.
		ManagerHub.Deliver("{'e':'mat.rfr','mat':[{'mid':5,'cls':[]}]}");
		ManagerHub.Deliver("{'e':'cft.del','cid':1,'cft':[{'ckk':'k1'}]}");
		Assert.Equal(new[] { 5 }, _user.Materials.Keys);
		Assert.Empty(_user.CraftQueue);
	}
}
