/*
 * Reserves a fixed-size slot (768 by 212 unless other sizes are given) for one search result.
 * Enable and Disable create or discard its AllianceSearchItemControl. The data and sent flag are
 * kept here so a recreated row starts in the same state.
 */
using Data;

    public class AllianceSearchItemControlContainer : FixedSizeDynamicContent
    {
        private readonly AllianceData _allianceData;
        private bool _alreadySendRequest;
        private AllianceSearchItemControl _allianceSearchItem;
        
        public AllianceSearchItemControlContainer(AllianceData allianceData, bool alreadySendRequest, int width = 768, int height = 212) : base(null, new Point(width, height))
        {
            _allianceData = allianceData;
            _alreadySendRequest = alreadySendRequest;
        }

        public void Enable()
        {
            if (_allianceSearchItem != null)
                return;
            // The row is resolved through IoCSetup with the stored data and flag. Enable does
            // nothing while a row already exists.
            _allianceSearchItem = AddChild(IoCSetup.Resolve<AllianceSearchItemControl>(_allianceData, _alreadySendRequest)) as AllianceSearchItemControl;
        }

        public void Disable()
        {
            if (_allianceSearchItem != null)
                _allianceSearchItem.Clean();
            _allianceSearchItem = null;
        }

        public void BlockSendRequest(bool block)
        {           
            // The flag is stored even when no row is live, so the next Enable creates the row
            // already blocked.
            _alreadySendRequest = block;
            if (_allianceSearchItem == null)
                return;
            _allianceSearchItem.BlockSendRequest(block);
        }

        protected override void CreateControls()
        {
            base.CreateControls();
            UIWidget.pivot = UIWidget.Pivot.TopLeft;
            Enable();
        }
    }
