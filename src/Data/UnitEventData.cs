/*
 * Builds UnitData entries for one city from either a socket event or a raw node, stamping each
 * with the receive time and the city id.
 */
using System;
using System.Collections.Generic;
using Server;
using SimpleJson;

namespace Data
{
	public class UnitEventData
	{
		public readonly List<UnitData> List = new List<UnitData> ();

		public UnitEventData (SocketEventData data)
		{
			this.Process (data.Data, data.ReceiveTime);
		}

		public UnitEventData (JSONNode data, DateTime receiveTime)
		{
			this.Process (data, receiveTime);
		}

		public Int32 CityId { get; private set; }

		private void Process (JSONNode data, DateTime receiveTime)
		{
			this.CityId = data ["cid"].AsInt;

			var value = data.ContainsKey ("unt") ? data ["unt"].AsArray : null;
			// "unt" wins when present; "utq" is tried only when it is not, and with neither the
			// list stays empty.
			if (value == null) value = data.ContainsKey ("utq") ? data ["utq"].AsArray : null;
			if (value == null) return;

			foreach (JSONNode i in value) {
				var item = new UnitData (i, receiveTime) {
					CityId = this.CityId
				};

				this.List.Add (item);
			}
		}
	}
}
