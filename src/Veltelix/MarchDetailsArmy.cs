/*
 * Fixes the army details width at 722. Stronghold scout marches get a fixed size of 722 by 283,
 * while other marches keep the base height.
 */
using Data;
using Braredex.Vikings.Server.API;
using UnityEngine;

namespace Veltelix
{
    public class MarchDetailsArmy : global::MarchDetailsArmy
    {
        public MarchDetailsArmy(MarchBaseData march) : base(march)
        {
        }

		public override Point PreferableSize
		{
			get
			{
				if (_marchBase.Type == MarchType.strongholdScout)
				{
					return new Point(722,283);
				}
				Point result = base.PreferableSize;
				result.X = 722;
				return result;
			}
		}
	}
}
