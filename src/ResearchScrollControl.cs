/*
 * Unity component that resolves a helper in Awake and forwards Awake, Start and Update to it,
 * passing itself along with its Origin and Target scroll views.
 */
using UnityEngine;

public class ResearchScrollControl : MonoBehaviour
{
    public UIScrollView Origin;
    public UIScrollView Target;

    private IResearchScrollControlHelper _helper;

    private void Awake()
    {
        _helper = IoCSetup.Resolve<IResearchScrollControlHelper>();
        _helper.Awake(this);
    }

    private void Start()
    {
        _helper.Start(this);
    }

    private void Update()
    {
        _helper.Update(this);
    }
}
