/*
 * A dialog whose width stays 570 and whose height is the sum of the controls registered through
 * AddCompactControl. Each UpdateControls adds up the positive PreferableSize.Y of every visible
 * registered control, then repositions the dialog. For example, heights 40 and 200 plus a hidden
 * 80 give 240. CreateControls empties the list so a rebuild starts fresh. Registration ignores
 * null and duplicates and returns the control, so it can wrap AddChild.
 */
using System.Collections.Generic;
using System.Linq;

    public class CompactDialog : DynamicDialog
    {
        protected Point _compactSize = new Point(570, 0);

        private readonly List<DynamicControl> _compactList = new List<DynamicControl>();

        public CompactDialog(string prefabName = null) :
            base(!string.IsNullOrEmpty(prefabName) ? prefabName : "EmptyDialogWithShading")
        {}

        public override Point PreferableSize { get { return _compactSize; } }

        protected override void CreateControls()
        {
            base.CreateControls();
            _compactList.Clear();
        }

        protected DynamicControl AddCompactControl(DynamicControl control)
        {
            if (control == null)
            {
                return null;
            }
            if (_compactList.Contains(control))
            {
                return control;
            }
            _compactList.Add(control);
            return control;
        }

        protected void CalculateCompact()
        {
            _compactSize.Y = 0;
            foreach (var control in _compactList)
            {
                if (!control.Visible)
                {
                    continue;
                }
                var size = control.PreferableSize;
                if (size.Y > 0)
                {
                    _compactSize.Y += size.Y;
                }
            }
        }

        protected override void UpdateControls()
        {
            base.UpdateControls();
            CalculateCompact();
            UpdatePosition();
        }

        protected void ClearCompactList()
        {
            _compactList.Clear();
        }
    }
