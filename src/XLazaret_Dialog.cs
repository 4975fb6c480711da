/*
 * Supplies the strings for the Lazaret dialog. Each property looks up one fixed key in the shared
 * Language.listId table on every read and caches nothing, so results always match the table's
 * current contents. There is no state and no required call order.
 */
using SimpleJson;

public class XLazaret_Dialog
{
        public string JarlYouDontHaveWoundedWarriors
        {
            get
            {
                return Language.listId["id2268"];
            }
        }

        public string CostOfRecovery
        {
            get
            {
                return Language.listId["id2265"];
            }
        }

        public string EmptyResurrectionTabText
        {
            get
            {
                return Language.listId["id8090"];
            }
        }

        public string RidConfirmText
        {
            get
            {
                return Language.listId["id8300"];
            }
        }

        public string WoundedAndCapacity
        {
            get
            {
                return Language.listId["id11336"];
            }
        }

        public string RecoveringWarriors
        {
            get
            {
                return Language.listId["id2266"];
            }
        }

        public string Tab_Recovery
        {
            get
            {
                return Language.listId["id2258"];
            }
        }

        public string Amount
        {
            get
            {
                return Language.listId["id12456"];
            }
        }

        /// <summary>
        /// Tab_Info and Tab_Recovery use id2257 and id2258. Tab_Resurrection instead uses id8087,
        /// with TextForResurrectionTab at id8088 and EmptyResurrectionTabText at id8090 beside it.
        /// </summary>
        public string Tab_Info
        {
            get
            {
                return Language.listId["id2257"];
            }
        }

        public string TextForResurrectionTab
        {
            get
            {
                return Language.listId["id8088"];
            }
        }

        public string Tab_Resurrection
        {
            get
            {
                return Language.listId["id8087"];
            }
        }

        /// <summary>
        /// GetRidCaption, RidText and RidConfirmText read the consecutive keys id8298, id8299 and
        /// id8300.
        /// </summary>
        public string GetRidCaption
        {
            get
            {
                return Language.listId["id8298"];
            }
        }

        public string RidText
        {
            get
            {
                return Language.listId["id8299"];
            }
        }
    public XLazaret_Dialog()
    {
    }
}
