/*
 * Builds one timed ProposalData per element of the "bnk" array, all sharing the event's receive
 * time; a missing array leaves Proposals empty.
 */
using Server;
using SimpleJson;
using System.Collections.Generic;

namespace Data
{
    public class BankEventData
    {
        public readonly List<ProposalData> Proposals = new List<ProposalData>();

        public BankEventData(SocketEventData data)
        {
            var bankArray = data.GetArray("bnk");
            if (bankArray == null) return;

            for (int i = 0; i < bankArray.Count; i++)
                this.Proposals.Add(new ProposalData(bankArray[i], data.ReceiveTime));
        }
    }
}
