/*
 * Holds no state of its own and supplies the strings for the clan store dialog. Each property
 * looks up one fixed key in the shared Language.listId table and returns the result. Nothing is
 * cached, so every read repeats the lookup and reflects whatever the table holds at that moment.
 * Results depend only on the table's contents when a property is read, and no call order between
 * properties matters.
 */
using System;
using SimpleJson;

/// <summary>
/// Each property pairs one name with one key, and no two properties here share a key. Key numbers
/// do not follow the order of the declarations, so a property's place in the class says nothing
/// about which entry it reads.
/// </summary>
public class XClanStore_Dialog
{
        public string ClanPurchaseHistory
        {
            get
            {
                return Language.listId["id5839"];
            }
        }

        public string PlayerName
        {
            get
            {
                return Language.listId["id5856"];
            }
        }

        /// <summary>
        /// Purchased and Added take keys id12588 and id12587, far from the id5836 to id5861 block
        /// used by most properties here. Searching only that block of the table will not find these
        /// two entries.
        /// </summary>
        public string Purchased
        {
            get
            {
                return Language.listId["id12588"];
            }
        }

        public string ItemPurchasedFromStore
        {
            get
            {
                return Language.listId["id5854"];
            }
        }

        public string YouCanAddToLoyaltyPointsByCompletingClanTasksAndByHelpingYourFellowClansmen
        {
            get
            {
                return Language.listId["id5859"];
            }
        }

        public string ItemAddedToStore
        {
            get
            {
                return Language.listId["id5853"];
            }
        }

        /// <summary>
        /// The property name is only an identifier. The returned text comes from key id5837, so
        /// renaming the property leaves the text unchanged, and editing the table entry changes the
        /// text without touching the name.
        /// </summary>
        public string NewItemsAreAddedToTheClanStoreFromTheCatalogueByTheDecisionOf4thAnd5thRankPlayersInExchangeForLoyaltyPoints_OnceAddedThoseItemsMayBePurchasedWithProwessPointsByAllClanMembers
        {
            get
            {
                return Language.listId["id5837"];
            }
        }

        public string YouHave
        {
            get
            {
                return Language.listId["id5848"];
            }
        }

        public string Action
        {
            get
            {
                return Language.listId["id5857"];
            }
        }

        public string NoItemsAvailableAtTheMoment
        {
            get
            {
                return Language.listId["id5849"];
            }
        }

        /// <summary>
        /// Added reads id12587, one below Purchased, so the pair sits together in the table even
        /// though their properties are far apart in this class.
        /// </summary>
        public string Added
        {
            get
            {
                return Language.listId["id12587"];
            }
        }

        public string ClanStore
        {
            get
            {
                return Language.listId["id5836"];
            }
        }

        public string YouCanGetProwessPointsByCompletingClanTasksAndByHelpingYourFellowClansmen
        {
            get
            {
                return Language.listId["id5861"];
            }
        }

        public string Cost
        {
            get
            {
                return Language.listId["id5846"];
            }
        }

        public string InTheStore
        {
            get
            {
                return Language.listId["id5843"];
            }
        }

        public string Number
        {
            get
            {
                return Language.listId["id5845"];
            }
        }

        public string WhatsThis
        {
            get
            {
                return Language.listId["id5842"];
            }
        }

        /// <summary>
        /// Like the other long names here, this one is just a handle for key id5858. The getter
        /// adds nothing to the stored text.
        /// </summary>
        public string InThisSectionThe4thAnd5thRankPlayersClanChiefAndEldersCanProcureItemsUsingLoyaltyPointsAfterWhichOtherClanMembersCanPurchaseTheseItemsInTheClanStoreForProwessPoints
        {
            get
            {
                return Language.listId["id5858"];
            }
        }

        public string InTheClanStoreAnyMemberOfTheClanCanUseTheirProwessPointsToPurchaseItemsProcuredForThemFromTheItemCatalogueByTheClanChiefOrElders
        {
            get
            {
                return Language.listId["id5860"];
            }
        }

        public string Store
        {
            get
            {
                return Language.listId["id5838"];
            }
        }

        public string Date
        {
            get
            {
                return Language.listId["id5855"];
            }
        }

        public string AtTheMomentThereAreNoAvailableItemsButYouCanProcureThemFromTheItemCatalogue
        {
            get
            {
                return Language.listId["id5850"];
            }
        }

        public string Procurement
        {
            get
            {
                return Language.listId["id5844"];
            }
        }

        public string ThisSectionDisplaysItemsProcuredForTheClanStoreAsWellAsItemsPurchasedByJarls
        {
            get
            {
                return Language.listId["id5852"];
            }
        }

        public string PurchaseItem
        {
            get
            {
                return Language.listId["id5851"];
            }
        }

        public string ItemCatalogue
        {
            get
            {
                return Language.listId["id5840"];
            }
        }

        /// <summary>
        /// YetWasntMadeAnyPurchase reads id6291, the third key outside the main block, alongside
        /// the two used by Purchased and Added.
        /// </summary>
        public string YetWasntMadeAnyPurchase
        {
            get
            {
                return Language.listId["id6291"];
            }
        }
    /// <summary>
    /// There are no fields to set up, so a new instance is ready at once. Any two instances return
    /// the same strings for the same table contents.
    /// </summary>
    public XClanStore_Dialog()
    {
    }
}
