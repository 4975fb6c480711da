/*
 * Lays out widgets in a row: their widths plus spacing give the total width, the row is offset by
 * the pivot, and each widget's local x is set according to its own pivot. Update checks every
 * frame, also in the editor, but the layout is redone only when forced, when the list count
 * changes or when a cached width differs.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class WidgetHorizontalLayout : MonoBehaviour
{

    public enum PivotType
    {
        Left,
        Center,
        Right,
    }

    /// <summary>
    /// Spacing entry i is added after widget i. Entries past the last widget still count toward the
    /// total width.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    public int[] Spacing;

    public UIWidget[] List;

    public PivotType Pivot = PivotType.Center;

    /// <summary>
    /// Widths seen at the last layout, used to detect changes.
    /// </summary>
    private readonly List<int> _widths = new List<int>();

    private void Start()
    {
        Reposition(true);
    }

    private void Update()
    {
        Reposition(false);
    }

    public void Reposition(bool force = false)
    {
        if (List == null || List.Length == 0)
            return;

        // A count change refills the cache and counts as a change, so the layout runs again even
        // when not forced.
        bool countChanged = _widths.Count != List.Length;
        if (force || countChanged)
        {
            _widths.Clear();
            for (int i = 0; i < List.Length; i++)
                _widths.Add(List[i].width);
        }

        bool hasChanges = countChanged;

        for (int i = 0; i < List.Length; i++)
        {
            if (_widths[i] == List[i].width)
                continue;

            hasChanges = true;
            break;
        }

        if (!force && !hasChanges)
            return;

        int width = 0;
        for (int i = 0; i < List.Length; i++)
        {
            int w = List[i].width;
            _widths[i] = w;
            width += w;
        }

        for (int i = 0; i < Spacing.Length; i++)
            width += Spacing[i];

        // Example: widths 100 and 50 with Spacing [10] give a total of 160, so Center starts at
        // -80. A left-pivoted first widget lands at -80. The second, center-pivoted, lands at
        // -80+100+10+25 = 55.
        int startX = -width / 2;
        if (Pivot == PivotType.Left)
            startX = 0;
        else if (Pivot == PivotType.Right)
            startX = -width;

        for (int i = 0; i < List.Length; i++)
        {
            var p = List[i].transform.localPosition;
            switch (List[i].pivot)
            {
                case UIWidget.Pivot.TopLeft:
                case UIWidget.Pivot.Left:
                case UIWidget.Pivot.BottomLeft:
                    p.x = startX;
                    break;
                case UIWidget.Pivot.Top:
                case UIWidget.Pivot.Center:
                case UIWidget.Pivot.Bottom:
                    // Integer division, so an odd width puts a centred widget half a unit left.
                    p.x = startX + List[i].width / 2;
                    break;
                case UIWidget.Pivot.TopRight:
                case UIWidget.Pivot.Right:
                case UIWidget.Pivot.BottomRight:
                    p.x = startX + List[i].width;
                    break;
            }
            p.x = Mathf.Round(p.x);
            List[i].transform.localPosition = p;
            startX += List[i].width;
            if (i < Spacing.Length)
                startX += Spacing[i];
        }
    }
}
