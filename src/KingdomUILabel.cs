using UnityEngine;

/// <summary>
/// The floating caption of a kingdom on the kingdoms map: "Name #id", drawn in the player's kingdom's
/// color, the competition enemy's color or the common one, with an additional line (the king's name)
/// that the map's info switch shows or hides. KingdomsInfoView takes it from a pool and moves it
/// over its marker every frame.
/// </summary>
public class KingdomUILabel : MonoBehaviour
{
    public UILabel Label;
    public UILabel AdditionalLabel;
    public string CommonColor = "FCE49D";
    public string MyColor = "7CD13B";
    public string EnemyColor = "E0321E";

    private Transform _transform;
    private static Camera _camera;
    private bool _additionalInfoVisible;

    public Data.KingdomData Data { get; private set; }

    private Transform cachedTransform
    {
        get
        {
            if (_transform == null)
                _transform = transform;
            return _transform;
        }
    }

    public void Init(Data.KingdomData data)
    {
        Data = data;
        SetColor(data.KingdomId == CoreBase.Game.User.CurrentCity.KingdomId ? MyColor
            : data.KingdomId == CoreBase.Game.CompetitionsManager.EnemyKingdomId ? EnemyColor : CommonColor);
        if (AdditionalLabel != null)
            AdditionalLabel.text = data.King != null ? data.King.Name : string.Empty;
    }

    public void SetAsMy()
    {
        SetColor(MyColor);
    }

    public void SetAsEnemy()
    {
        SetColor(EnemyColor);
    }

    /// <summary>Shows or hides the additional line when the switch changed.</summary>
    public void SetAdditionalInfoVisible(bool visible)
    {
        if (_additionalInfoVisible != visible)
            SetAdditionalInfoVisibleForce(visible);
    }

    /// <summary>Shows or hides the additional line whatever its state (a label taken from the pool).</summary>
    public void SetAdditionalInfoVisibleForce(bool visible)
    {
        _additionalInfoVisible = visible;
        if (AdditionalLabel != null)
            AdditionalLabel.gameObject.SetActive(visible);
    }

    public void UpdatePosition(Vector3 screenPosition)
    {
        if (!_camera)
            _camera = UICamera.list[0].GetComponent<Camera>();

        cachedTransform.localPosition = LocationUIController.Panel.worldToLocal.MultiplyPoint3x4(_camera.ScreenToWorldPoint(screenPosition));
    }

    private void SetColor(string color)
    {
        if (Label != null && Data != null)
            Label.text = string.Format("[{0}]{1} #{2}[-]", color, Data.Name, Data.KingdomId);
    }
}
