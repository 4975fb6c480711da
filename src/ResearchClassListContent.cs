/*
 * Builds a scrollable list with one item per research class (economy, military, science, training,
 * monster), framed by spacing that subclasses supply. Each item's click is raised again as this
 * control's Clicked event, and research changes refresh the scroll. CreateControls subscribes to
 * the research manager, so Clean must run to unsubscribe.
 */
using EZData;
using UnityEngine;
using Braredex.Vikings.Server.API.Dictionary;
using ResearchType = Braredex.Vikings.Server.API.Dictionary.ResearchType;

public abstract class ResearchClassListContent : DynamicControl
{
    // Constructors -----------------------------------------------------------

    protected ResearchClassListContent()
        : base("EmptyControl")
    {
    }

    // Events -----------------------------------------------------------------

    public event ParameterHandler<ResearchClass> Clicked;


    // Variables --------------------------------------------------------------

    private Scroll _scroll;


    // Protected: -------------------------------------------------------------

    protected override void CreateControls()
    {
        base.CreateControls();

        IsFlexibleHeight = IsFlexibleWidth = true;

        TopSpacing();

        _scroll = AddChild<Scroll>();

        // The order of this list sets the on-screen order of the items in the scroll.
        var list = new System.Collections.Generic.List<ResearchClass>()
        {
             ResearchClass.ResearchEco,
             ResearchClass.ResearchMil,
             ResearchClass.ResearchSci
             , ResearchClass.ResearchTrain,
             ResearchClass.ResearchMonster
        };

        foreach (var researchClass in list)
        {
            var researchClassListItem = new ResearchClassListItem(researchClass);
            researchClassListItem.Clicked += ClickedHandler;
            _scroll.AddChild(researchClassListItem);
        }

        BottomSpacing();
        // Paired with the unsubscribe in Clean; without that, the manager would keep calling into
        // a cleaned control.
        CoreBase.Game.ResearchManager.Changed += ResearchesUpdatedHandler;
    }

    public override void Clean()
    {
        base.Clean();

        // Dropping subscribers here releases whoever listened to this control.
        Clicked = null;

        CoreBase.Game.ResearchManager.Changed -= ResearchesUpdatedHandler;
    }

    protected abstract void TopSpacing();

    protected abstract void BottomSpacing();


    // Private: ---------------------------------------------------------------

    private void ClickedHandler(ResearchClass researchClass)
    {
        if (Clicked != null) Clicked.Invoke(researchClass);
    }

    private void ResearchesUpdatedHandler(UpdateTypes v1, System.Collections.Generic.List<ResearchType> v2)
    {
        // The event arguments are ignored; any research change just lays out the scroll again.
        _scroll.Update();
    }
}
