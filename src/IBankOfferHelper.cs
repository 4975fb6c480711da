/// <summary>
/// Adds spacing around bank offer layout children and formats the extra percentage and gold values
/// of an offer.
/// </summary>
public interface IBankOfferHelper
{
    int ChildPositionOffset {get;}
    void AddPreSpacing(DynamicControl layout);

    void AddMidSpacing(DynamicControl layout);

    void AddPostSpacing(DynamicControl layout);

    string GetAdditionalPercentageValue(ProposalData data);

    string GetAdditionalGoldValue(ProposalData data);
}
