/*
 * Gives a ranking dialog its localized text by looking up fixed keys in Language.listId. It also
 * builds three lists of labels (periods, rating types and a second six-entry rating list) as
 * JSONArrays. Each list is filled on first read and then reused by the same instance.
 */
using UnityEngine;
using SimpleJson;

public class XRanking_Dialog
{

	/// <summary>
	/// These three fields stay null until their property is first read. After that they hold the
	/// built array for the rest of the instance's life.
	/// </summary>
	private JSONArray m_Periods;
	private JSONArray _RatingType;
	private JSONArray _RatingType_Zero;

	public XRanking_Dialog()
	{
		
	}
	/// <summary>
	/// Each text property looks up its key again on every read, so it reflects the current contents
	/// of Language.listId. The cast assumes the stored value is a string.
	/// </summary>
	public string Tab_Mine
	{
		get
		{
			return (string)Language.listId ["id6384"];
		}
	}
	public string MainRanking
	{
		get
		{
			return (string)Language.listId ["id7546"];
		}
	}
	public string Tab_Clans
	{
		get
		{
			return (string)Language.listId ["id6383"];
		}
	}
	public string Kingdom
	{
		get
		{
			return (string)Language.listId ["id6385"];
		}
	}
	public string ForRequestNNoClansFound
	{
		get
		{
			return (string)Language.listId ["id7719"];
		}
	}
	public string InThisSectionYouCanViewYourPositionInGlobalRankingsForInfluenceOffenseDefenseAndPlunder
	{
		get
		{
			return (string)Language.listId ["id7545"];
		}
	}
	public string OtherRankings
	{
		get
		{
			return (string)Language.listId ["id7547"];
		}
	}
	public string YourPositionInRankingsForSelectedPeriod
	{
		get
		{
			return (string)Language.listId ["id7548"];
		}
	}
	public string Win_Name
	{
		get
		{
			return (string)Language.listId ["id6381"];
		}
	}
	public string Connected_Win_Name_RankingCategory
	{
		get
		{
			return (string)Language.listId ["id7549"];
		}
	}
	public string Tab_Jarls
	{
		get
		{
			return (string)Language.listId ["id6382"];
		}
	}
	public string PositionOfClanInRankingDependsOnNumberOfInfluencePoints
	{
		get
		{
			return (string)Language.listId ["id6386"];
		}
	}

	public string Connected_Win_Name_RankingPeriod
	{
		get
		{
			return (string)Language.listId ["id7692"];
		}
	}
	/// <summary>
	/// The four entries keep the order in which they are added, so for example Periods[2] is the
	/// id7552 text. Every read returns the same array object, so changes a caller makes to it
	/// persist, and later changes to Language.listId are not picked up.
	/// </summary>
	public JSONArray Periods
	{
		get
		{
			if(m_Periods != null)
			{
				return m_Periods;
			}
			
			m_Periods = new JSONArray();
			m_Periods.Add (Language.listId ["id7550"]);
			m_Periods.Add (Language.listId ["id7551"]);
			m_Periods.Add (Language.listId ["id7552"]);
			m_Periods.Add (Language.listId ["id7553"]);	
			
			return m_Periods;
		}
	}
	/// <summary>
	/// The six labels from keys id7554 to id7559 are cached in the same way as Periods.
	/// </summary>
	public JSONArray RatingType
	{
		get
		{
			if(_RatingType != null)
			{
				return _RatingType;
			}
			
			_RatingType = new JSONArray();
			
			_RatingType.Add (Language.listId ["id7554"]);
			_RatingType.Add (Language.listId ["id7555"]);
			_RatingType.Add (Language.listId ["id7556"]);
			_RatingType.Add (Language.listId ["id7557"]);
			_RatingType.Add (Language.listId ["id7558"]);
			_RatingType.Add (Language.listId ["id7559"]);
			
			return _RatingType;
		}
	}
	/// <summary>
	/// These six labels come from keys id7693 to id7698, so the list has the same length as
	/// RatingType and is cached the same way.
	/// </summary>
	public JSONArray RatingType_Zero
	{
		get
		{
			if(_RatingType_Zero != null)
			{
				return _RatingType_Zero;
			}
			
			_RatingType_Zero = new JSONArray();

			_RatingType_Zero.Add (Language.listId ["id7693"]);
			_RatingType_Zero.Add (Language.listId ["id7694"]);
			_RatingType_Zero.Add (Language.listId ["id7695"]);
			_RatingType_Zero.Add (Language.listId ["id7696"]);
			_RatingType_Zero.Add (Language.listId ["id7697"]);
			_RatingType_Zero.Add (Language.listId ["id7698"]);
			
			return _RatingType_Zero;
		}
	}
}
