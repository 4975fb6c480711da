/*
 * Redeclares CreateControls with new and only calls the base; calls made through the base type
 * skip it.
 */
using Braredex.Vikings.Server.API;
using UnityEngine;

namespace Veltelix
{
    public class HospitalResurrectBlock : global::HospitalResurrectBlock
    {
        protected new void CreateControls()
        {
            base.CreateControls();
        }
    }
}
