/*
 * Builds the gem information dialog: a caption above a content block whose children and height
 * depend on a state value. The content reads the state, material class and jewel from its data,
 * then adds an icon, the jewel's bonus list for that class and a button row that differs by state.
 * Its height is a per-state base height plus a fixed height for each bonus. InsertError also adds
 * an error block and counts that block's height.
 */
using UnityEngine;

namespace Dialogs
{
    public class JewelryInformationContent : VerticalDynamicContent
    {
        public JewelryInformationContent()
            :base("EmptyControlWithBackgroundAndBorder", 768)
        {
        }

        protected override void CreateControls()
        {
            JewelryInformationDialog.JewelryInformationState state = GetData<JewelryInformationDialog.JewelryInformationState>("state");
            MaterialClassType classType = GetData<MaterialClassType>("class");
            DictionaryInfo.Jewel jewel = GetData<DictionaryInfo.Jewel>("jewel");

            AddChild(new VBorderSpacingControl(22));
            // Width is fixed at 570, the same width the dialog gives its caption.
            Size.X = 570;
            int baseHeight = GetBaseHeight(state);

            switch (state)
            {
                case JewelryInformationDialog.JewelryInformationState.Information:
                    AddChild(IoCSetup.Resolve<JewelryInformationIcon>(jewel, classType, false));
                    AddChild(new VBorderSpacingControl(5));
                    // Every state shows the bonuses for the selected class only.
                    AddChild(new JewleryInformationBonuses(jewel.JewelsBoosts[classType]));
                    AddChild(new JewleryInformationButtons());
                    // For example, Information with 3 bonuses gives 507 + 3 × 34 = 609.
                    Size.Y = baseHeight + jewel.JewelsBoosts[classType].Count*GetBonusHeight();
                    break;
                case JewelryInformationDialog.JewelryInformationState.Combination:
                    // Only the Combination state passes a count, read from the panel data, and
                    // true as the third icon argument.
                    AddChild(IoCSetup.Resolve<JewelryInformationIcon>(jewel, classType, true, GetData<int>("count")));
                    AddChild(new VBorderSpacingControl(5));
                    AddChild(new JewleryInformationBonuses(jewel.JewelsBoosts[classType]));
                    AddChild(new JewleryCombineButtons());
                    Size.Y = baseHeight + jewel.JewelsBoosts[classType].Count*GetBonusHeight();
                    break;
                case JewelryInformationDialog.JewelryInformationState.Insert:
                    AddChild(IoCSetup.Resolve<JewelryInformationIcon>(jewel, classType, false));
                    AddChild(new VBorderSpacingControl(5));
                    AddChild(new JewleryInformationBonuses(jewel.JewelsBoosts[classType]));
                    AddChild(new JewleryInsertButtons());
                    Size.Y = baseHeight + jewel.JewelsBoosts[classType].Count * GetBonusHeight();
                    break;
                case JewelryInformationDialog.JewelryInformationState.Extract:
                    AddChild(IoCSetup.Resolve<JewelryInformationIcon>(jewel, classType, false));
                    AddChild(new VBorderSpacingControl(5));
                    AddChild(new JewleryInformationBonuses(jewel.JewelsBoosts[classType]));
                    AddChild(new JewleryExtractButtons());
                    Size.Y = baseHeight + jewel.JewelsBoosts[classType].Count*GetBonusHeight();
                    break;
                case JewelryInformationDialog.JewelryInformationState.InsertError:
                    JewelryStoneErrorBlock controls = new JewelryStoneErrorBlock();
                    AddChild(IoCSetup.Resolve<JewelryInformationIcon>(jewel, classType, false));
                    AddChild(new VBorderSpacingControl(5));
                    AddChild(new JewleryInformationBonuses(jewel.JewelsBoosts[classType]));
                    AddChild(new VBorderSpacingControl(5));
                    AddChild(controls);
                    AddChild(new JewleryInsertButtons());
                    // The error block's preferred height is added on top of the base and bonus
                    // heights, for example 513 + 40 + 2 × 34 = 621 for a 40-pixel block.
                    Size.Y = baseHeight + controls.PreferableSize.Y + jewel.JewelsBoosts[classType].Count*GetBonusHeight();
                    break;
            }

            // The base class runs after all children are added and the size is set.
            base.CreateControls();
        }

        /// <summary>
        /// Height per bonus line; virtual so subclasses can change the per-bonus growth.
        /// </summary>
        protected virtual int GetBonusHeight()
        {
            return 34;
        }

        protected virtual int GetBaseHeight(JewelryInformationDialog.JewelryInformationState state)
        {
            // Combination is 40 taller and InsertError 6 taller than the other three states; any
            // other value gives 0.
            switch (state)
            {
                case JewelryInformationDialog.JewelryInformationState.Information:
                    return 507;
                case JewelryInformationDialog.JewelryInformationState.Combination:
                    return 547;
                case JewelryInformationDialog.JewelryInformationState.Insert:
                    return 507;
                case JewelryInformationDialog.JewelryInformationState.Extract:
                    return 507;
                case JewelryInformationDialog.JewelryInformationState.InsertError:
                    return 513;
                default:
                    return 0;
            }
        }
    }

    public class JewelryInformationDialog : DynamicDialog
    {
        public JewelryInformationDialog()
            :base("EmptyDialogWithShading")
        {
        }

        protected override void CreateControls()
        {
            base.CreateControls();

            DialogCaptionControl caption = new DialogCaptionControl(Language.Jewellery_Dialog.StoneInfoCaption, "DialogCaption", 570);
            AddChild(caption);

            // The content is resolved through the container, so a registered subclass can replace
            // it.
            JewelryInformationContent content = IoCSetup.Resolve<JewelryInformationContent>();
            AddChild(content);
        }

        /// <summary>
        /// The numeric values are given explicitly, so each state keeps its number if the list is
        /// reordered.
        /// </summary>
        public enum JewelryInformationState
        {
            Information = 0,
            Combination = 1,
            Insert = 2,
            Extract = 3,
            InsertError = 4
        }
    }
}
