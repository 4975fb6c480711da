/*
 * Subscribes to the user plugin's events and copies each value into User. Profile, xp, level,
 * money, loyalty, power, name and avatar changes go through ChangeUser. ChangeUser ignores them
 * while User is null; otherwise it applies the change and raises UserChanged once. Boosts and
 * bookmarks are merged into User's dictionaries and raise their own events with the affected keys.
 * Armor limits go to the current city and raise no event.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;
using Data;

/// <summary>
/// Keeps the player's profile, money and points (usr.*), boosts (bst.*) and bookmarks (bkm.*, bkq.upd) in User.
/// </summary>
public class UserManager : BaseManager
{
	public event EmptyHandler UserChanged;
	public event UpdateHandler<List<BoostType>> BoostChanged;
	public event UpdateHandler<List<int>> BookmarkChanged;
	public event EmptyHandler BookmarkQuantityUpdate;

	public UserManager()
	{
		Server.UserPlugin user = CoreBase.Server.User;
		user.UserProfileChanged += ProfileHandler;
		user.XpChanged += xp => ChangeUser(() => User.Xp = xp);
		user.LevelChanged += level => ChangeUser(() => User.Level = level);
		user.MoneyChanged += money => ChangeUser(() => User.Money = money);
		user.LoyaltyPointsChanged += points => ChangeUser(() => User.LoyaltyPoints = points);
		// Both power values are set inside one change, so listeners get a single UserChanged with
		// the two values consistent.
		user.PowerChanged += (power, questPower) => ChangeUser(() =>
		{
			User.Power = power;
			User.QuestPower = questPower;
		});
		user.NameUpdate += name => ChangeUser(() => User.Name = name);
		user.AvatarUpdate += avatar => ChangeUser(() => User.Avatar = avatar);
		user.MaxArmorsGet += count => User.CurrentCity.MaxArmors = count;
		user.MaxArmorsUpdate += count => User.CurrentCity.MaxArmors = count;
		user.BoostChanged += BoostChangedHandler;
		user.BookmarkChanged += BookmarkChangedHandler;
		user.BookmarkQuantityUpdate += BookmarkQuantityHandler;
	}

	/// <summary>
	/// A change arriving while User is null is dropped, not kept for later, and then no event is
	/// raised.
	/// </summary>
	private void ChangeUser(System.Action change)
	{
		if (User == null)
			return;
		change();
		if (UserChanged != null)
			UserChanged();
	}

	/// <summary>
	/// Only these five fields come from the profile; xp, money and the points keep their last
	/// values.
	/// </summary>
	private void ProfileHandler(UserData data)
	{
		ChangeUser(() =>
		{
			User.Id = data.Id;
			User.Name = data.Name;
			User.Avatar = data.Photo;
			User.Level = data.UserLevel;
			User.Power = data.PowerTotal;
		});
	}

	/// <summary>
	/// Boosts follow the queue pattern: a stored boost is updated in place, a new one is stored and
	/// timed, and a removed one has its timer stopped first.
	/// </summary>
	private void BoostChangedHandler(UpdateTypes type, ArrayData<BoostData> data)
	{
		var ids = new List<BoostType>();
		foreach (BoostData boost in data.List)
		{
			BoostData exist;
			User.Boosts.TryGetValue(boost.Id, out exist);
			if (type == UpdateTypes.Remove)
			{
				if (exist != null)
					RemoveTimer(exist);
				User.Boosts.Remove(boost.Id);
			}
			else if (exist != null)
			{
				exist.Update(boost);
			}
			else
			{
				User.Boosts[boost.Id] = boost;
				AddTimer(boost);
			}
			// Removed and unknown ids are reported too, in message order.
			ids.Add(boost.Id);
		}

		if (BoostChanged != null)
			BoostChanged(type, ids);
	}

	private void BookmarkChangedHandler(UpdateTypes type, BookmarkEventData data)
	{
		var keys = new List<int>();
		foreach (BookmarkData bookmark in data.List)
		{
			// Bookmarks are matched by Key; a stored bookmark is updated in place so existing
			// references see the change.
			if (type == UpdateTypes.Remove)
				User.Bookmarks.Remove(bookmark.Key);
			else if (User.Bookmarks.ContainsKey(bookmark.Key))
				User.Bookmarks[bookmark.Key].Update(bookmark);
			else
				User.Bookmarks[bookmark.Key] = bookmark;
			keys.Add(bookmark.Key);
		}

		if (BookmarkChanged != null)
			BookmarkChanged(type, keys);
	}

	private void BookmarkQuantityHandler(int quantity)
	{
		User.BookmarkQuantity = quantity;
		if (BookmarkQuantityUpdate != null)
			BookmarkQuantityUpdate();
	}
}
