/*
 * Fixed notice control, loaded from its prefab, that shows the localized text saying the user
 * cannot join an assault taking place in another kingdom. The text is set once in the constructor
 * and exposed through the bindable Text property.
 */
using static Language;

public class AssaultInfoBlock : DynamicControl {

    #region Constructors

    public AssaultInfoBlock () : base("Assault/AssaultInfoBlock") {
        Text = KingdomsWar.YouCannotTakePartOnslaughtThatIsTakingPlaceInAnotherKingdom;
    }

    #endregion

    #region Properties

    public EZData.Property<string> TextProperty { get { return _privateTextProperty; } }
    private readonly EZData.Property<string> _privateTextProperty = new EZData.Property<string>();

    public string Text { get { return TextProperty.GetValue(); } set { TextProperty.SetValue(value); } }

    #endregion
}
