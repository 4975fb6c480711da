/*
 * Extends Level with hero-level fields read from the same JSON node, and lets the owner attach
 * obtain data afterwards.
 */
namespace DictionaryInfo
{
	using SimpleJson;

	public class HeroLevel : Level
	{
		public HeroLevel(JSONNode data) : base(data)
		{
			LevelId     = data["levelId"].AsInt;
			PointsMonstr = data["pointsMonstr"].AsInt;
			Value = data["value"].AsFloat;
		}

		public int LevelId { get; private set; }
		public int PointsMonstr { get; private set; }
		public float Value { get; private set; }

		/// <summary>
		/// A null node clears Obtains. The type is written with its namespace because inside this
		/// class Obtains names the member.
		/// </summary>
		public void InitObtains(JSONNode data = null)
		{
			if (data == null)
			{
				Obtains = null;
				return;
			}
			
			Obtains = DictionaryInfo.Obtains.Parse(data, "obtainsContainer");
		}
	}
}
