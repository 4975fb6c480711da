/// <summary>
/// Exposes seven display strings for a dialog as read-only properties. Each getter looks up its own
/// fixed key in Language.listId on every read and stores nothing, so the properties share no state
/// and can be read in any order.
/// </summary>
public class XAcquaintanceWithPlayer_Dialog
{
    public string Win_Name { get{  return (Language.listId["id2376"]); } }
    public string YouSuccessfullyLoggedInFacebookAndActivatedFacebookConnectOpportunities { get{  return (Language.listId["id2383"]); } }
    public string Name { get{  return (Language.listId["id2377"]); } }
    public string Icon { get{  return (Language.listId["id2378"]); } }
    public string NameOnFacebook { get{  return (Language.listId["id2379"]); } }
    public string GetValuablePrizeAndOpportunityToUseYourPhotoInGameWithFacebookConnect { get{  return (Language.listId["id2380"]); } }
    public string PhotoFromFacebook { get{  return (Language.listId["id2382"]); } }
}
