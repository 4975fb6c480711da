/*
 * Unity component holding four UITexture references assigned in the inspector.
 */
using UnityEngine;

public class MaterialHelper : MonoBehaviour
{
    public UITexture FirsTexture;
    public UITexture SecondTexture;
    public UITexture ThirdTexture;
    public UITexture FourthTexture;
}
