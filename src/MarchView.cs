/*
 * Shows one march on the map: a unit model, a moving icon, a tinted underline and a direction
 * arrow between the march's start and end cells. Init stores the MarchViewData, chooses the prefab
 * and colour, and converts both grid points to local positions. It then shrinks the path by
 * Padding at each end and draws the arrow once. After that, Update calls UpdateWalkers every
 * frame, which moves and turns the icon from the data's remaining time. Create builds an instance
 * from a Resources prefab.
 */
using System.Collections.Generic;
using Data;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

/// <summary>
/// Отображает марш для заданного вью
/// </summary>
public class MarchView : MonoBehaviour
{
    /// <summary>
    /// This z offset is applied to the view's local position in Init.
    /// </summary>
    private const float MINIMAL_DISTANCE = -0.01f;
    public Rigidbody body;
    public ArrowHelper5 arrow;
    public GameObject icon;
    public MarchViewData marchData;
    public GameObject EnemyMarchPrefab;
    public GameObject HeroMarchPrefab;
    public GameObject AttackMarchPrefab;
    public GameObject SpyMarchPrefab;
    public GameObject SupportMarchPrefab;
    public Transform UnitsLoadPoint;
    GameObject instantiatedUnits;
    public Color[] UnderlineColors;
    public MeshRenderer UnderlineRenderer;
    public float Padding = 1f;

    /// <summary>
    /// When true, each UpdateWalkers call asks the kingdom view to look at the icon. UpdateWalkers
    /// clears it for marches it does not display.
    /// </summary>
    [System.NonSerialized]
    public bool Tracking;
    public Vector2 startPositionAbsolute = Vector2.zero;
    public Vector2 endPositionAbsolute = Vector2.zero;

    public Vector2 startPosition = Vector2.zero;
    public Vector2 endPosition = Vector2.zero;


    /// <summary>
    /// The path endpoints pulled inward by Padding, or both set to the midpoint on short paths. The
    /// icon moves only between these two points.
    /// </summary>
    protected Vector2 startPositionPadding = Vector2.zero;
    protected Vector2 endPositionPadding = Vector2.zero;

    Color currentColor = Color.white;

    Material destroyMaterial;

    public void Init(MarchViewData data)
    {
        // SetColorAndPrefab must run before the arrow and underline are drawn, because it sets the
        // currentColor they both use.
        marchData = data;
        currentColor = UnderlineColors[0];
        SetColorAndPrefab();

        Point tempPoint = marchData.EndPoint;
        endPosition = marchData.EndPoint.Vector2();
        endPositionAbsolute = endPosition;
        // Rows are halved and flipped, and even rows shift half a cell right. For example, the
        // point (3,4) maps to (3.5,-2) and (3,5) maps to (3,-2.5).
        endPosition.y = -endPosition.y / 2f;

        if (tempPoint.Y % 2 == 0)
        {
            endPosition.x += 0.5f;
        }

        tempPoint = marchData.StartPoint;
        startPosition = tempPoint.Vector2();
        startPositionAbsolute = startPosition;

        startPosition.y = -startPosition.y / 2;

        if (tempPoint.Y % 2 == 0)
        {
            startPosition.x += 0.5f;
        }
        Vector2 normDir = startPosition - endPosition;
        // Paths shorter than twice the Padding collapse both padded points to the midpoint, so
        // they cannot cross over.
        if (normDir.magnitude < 2 * Padding)
        {
            startPositionPadding = endPositionPadding = (startPosition + endPosition) / 2;
        }
        else
        {
            // direction points from end to start, so subtracting it from the start and adding it
            // to the end both move inward. For example, start (0,0), end (4,0) and Padding 1 give
            // (1,0) and (3,0).
            Vector2 direction = normDir.normalized;

            startPositionPadding = startPosition - direction * Padding;
            endPositionPadding = endPosition + direction * Padding;
        }
        UpdateArrow();
        UpdateWalkers();
        transform.localPosition = new Vector3(0, 0, MINIMAL_DISTANCE);
    }

    private void SetColorAndPrefab()
    {
        // Holds indexes into UnderlineColors: 3 for foreign marches, 0–4 for own ones. The array
        // therefore needs at least five entries.
        int markColorPos = 0;
        float MARCH_TRANSPARENCY = 1f;
        bool isMyCity = false;
        GameObject currentPrefab = EnemyMarchPrefab;
        if (!marchData.IsMyMarch)
        {
            // A foreign march that ends on one of the user's cities is drawn at 60% alpha and
            // picks its prefab and colour like the user's own marches.
            markColorPos = 3;
            //проверяем, наши ли города затронуты? если да, делаем марш полупрозрачным

            foreach (KeyValuePair<int, CityData> pair in CoreBase.Game.User.Cities)
            {
                CityData city = pair.Value;
                if (city.Point == marchData.EndPoint)
                {
                    isMyCity = true;
                    MARCH_TRANSPARENCY = 0.6f; //60%
                    break;
                }

            }
        }
        if (marchData.Type == MarchType.Hero)
        {
            currentPrefab = HeroMarchPrefab;
        }
        // Types not listed in the switch keep the defaults already chosen: the enemy or hero
        // prefab and index 0 or 3.
        if (isMyCity || marchData.IsMyMarch)
        {
            switch (marchData.Type)
            {
                case MarchType.Attack:
                case MarchType.EliminateCamp:
                case MarchType.Spying:
                    currentPrefab = AttackMarchPrefab;
                    markColorPos = 0;
                    break;
                case MarchType.Abandonment:
                case MarchType.Relocation:
                    currentPrefab = AttackMarchPrefab;
                    markColorPos = 1;
                    break;
                case MarchType.Arrest:
                    currentPrefab = SpyMarchPrefab;
                    markColorPos = 4;
                    break;
                case MarchType.Reinforcement:
                    currentPrefab = SupportMarchPrefab;
                    markColorPos = 2;
                    break;
                case MarchType.Hero:
                    currentPrefab = HeroMarchPrefab;
                    markColorPos = 0;
                    break;
            }
        }

        UpdateAnimation(currentPrefab);

        currentColor = UnderlineColors[markColorPos];
        currentColor.a *= MARCH_TRANSPARENCY;
    }

    void OnDisable()
    {
        ClearLoadedUnits();
    }

    void ClearLoadedUnits()
    {
        if (instantiatedUnits != null)
        {
            Destroy(instantiatedUnits);
        }
        instantiatedUnits = null;
    }
    void UpdateAnimation(GameObject currentPrefab)
    {
        // The copy is reused when its name matches the prefab. This works because the name is
        // reset to the prefab's name on creation, replacing Unity's "(Clone)" suffix.
        if (instantiatedUnits != null && currentPrefab.name == instantiatedUnits.name)
        {
            if (marchData.Type == MarchType.Hero)
            {
                Animation anim = instantiatedUnits.GetComponentInChildren<Animation>();
                // Switches the hero only when its clip disagrees with the march direction, so a
                // clip that is already running is not restarted every frame.
                if (anim.IsPlaying("Walk") && marchData.Direction == MarchDirection.Attack)
                {
                    anim.Play("Attack");
                }
                else if (anim.IsPlaying("Attack") && marchData.Direction != MarchDirection.Attack)
                {
                    anim.Play("Walk");
                }
            }

        }
        else
        {

            // A prefab change destroys the old model before the new one is created, so only one
            // model exists at a time.
            ClearLoadedUnits();

            if (currentPrefab != null)
            {
                instantiatedUnits = Instantiate(currentPrefab);
                instantiatedUnits.name = currentPrefab.name;
                if (instantiatedUnits != null)
                {
                    if (marchData.Type == MarchType.Hero)
                    {
                        Animation anim = instantiatedUnits.GetComponentInChildren<Animation>();
                        anim.Play(marchData.Direction == MarchDirection.Attack ? "Attack" : "Walk");
                    }

                    Helper.AttachToParent(instantiatedUnits.transform, UnitsLoadPoint);
                }

            }

        }
    }
    void UpdateWalkers()
    {
        // Only hero marches and marches going forward or returning get an icon. For every other
        // case the icon is hidden and tracking stops.
        if (!(marchData.Type == MarchType.Hero || marchData.Direction == MarchDirection.Forward || marchData.Direction == MarchDirection.Return))
        {
            Tracking = false;
            icon.SetActive(false);
            return;
        }

        icon.SetActive(true);

        if (marchData.Direction == MarchDirection.Forward)
        {
            // Vector2.Lerp clamps t to [0,1]. At the start, remaining equals total, so t is 1 and
            // the icon is at the start. At arrival t is 0, so it sits at the end. Return uses the
            // same parameter with the ends swapped.
            icon.transform.localPosition = Vector2.Lerp(endPositionPadding, startPositionPadding, marchData.RemainingTime / marchData.TotalTime);
        }
        else if (marchData.Direction == MarchDirection.Return)
        {
            icon.transform.localPosition = Vector2.Lerp(startPositionPadding, endPositionPadding, marchData.RemainingTime / marchData.TotalTime);
        }
        else if (marchData.Direction == MarchDirection.Attack)
        {
            icon.transform.localPosition = endPositionPadding;
        }

        if (Tracking)
        {
            KingdomView_v2.Instance.LookAtPoint(marchData.StartPoint, icon.transform.localPosition, 0.1f);
        }

        // The renderer's material copy is kept in destroyMaterial so OnDestroy can release it.
        // This copy is reassigned each frame with the current colour and a fixed render queue.
        destroyMaterial = UnderlineRenderer.material;
        destroyMaterial.renderQueue = 1750;
        destroyMaterial.color = currentColor;
        UnderlineRenderer.material = destroyMaterial;

        Vector3 rotation = new Vector3(0, -90, 90);
        Vector2 dirVec = (marchData.Direction == MarchDirection.Return ? startPosition : endPosition) -
                    (Vector2)icon.transform.localPosition;
        // Vector2.Angle is unsigned, so the sign comes from dirVec.y. The icon faces the start
        // point when returning and the end point otherwise.
        rotation.x = Vector2.Angle(Vector3.left, dirVec);

        if (dirVec.y > 0)
        {
            rotation.x = -rotation.x;
        }
        icon.transform.localEulerAngles = rotation;

        //Attack monster
        if (marchData.Type == MarchType.Hero && marchData.Direction == MarchDirection.Attack)
        {
            if (marchData.EndPoint != null)
            {
                CoreBase.Game.KingdomManager.AttackMonster(marchData.EndPoint, rotation.x, marchData.Sender == null ? CoreBase.Game.User.Id : marchData.Sender.Id);
            }
        }
    }
    void UpdateArrow()
    {
        if (arrow == null || marchData == null)
        {
            return;
        }
        // Only forward and returning marches show the arrow. Returning swaps the ends so it points
        // back toward the start.
        switch (marchData.Direction)
        {
            case MarchDirection.Forward:
                arrow.gameObject.SetActive(true);
                arrow.Init(startPosition, endPosition, currentColor);
                break;
            case MarchDirection.Return:
                arrow.gameObject.SetActive(true);
                arrow.Init(endPosition, startPosition, currentColor);
                break;
            default:
                arrow.gameObject.SetActive(false);
                break;
        }
    }
    private void Update()
    {
        if (marchData == null)
        {
            return;
        }

        UpdateWalkers();
    }

    void OnDestroy()
    {
        // Releases the material copy made in UpdateWalkers.
        Destroy(destroyMaterial);
    }

    public static MarchView Create(GameObject parent)
    {
        // The cast assumes this Resources path loads a GameObject prefab that carries a MarchView
        // component.
        var GO = (GameObject)Instantiate(Resources.Load("ViewPrefabs/GlobalMap/MarchPrefab5"));
        GO.transform.parent = parent.transform;
        var mv = GO.GetComponent<MarchView>();
        return mv;
    }
}
