/*
 * Reads and writes a width that prefers a UIWidget and otherwise uses a UIPanel's clip region;
 * both components are looked up once, on first use.
 */
using UnityEngine;

public class NGUIWidthBinding : TwoWayCustomBindingTemplate<int> {
	UIWidget w;
	UIPanel p;
	bool needInit = true;

    public override int GetValue()
    {
		if(needInit){
			needInit = false;
			w = gameObject.GetComponent<UIWidget>();
			p = gameObject.GetComponent<UIPanel>();
		}
		
		if(w){
        	return w.width;
		}
		
		if(p){
			return (int)p.width;
		}
		
		return 0;
    }

    protected override void ApplyNewValue(int newValue)
    {
		if(needInit){
			needInit = false;
			w = gameObject.GetComponent<UIWidget>();
			p = gameObject.GetComponent<UIPanel>();
		}
		
		if(w){
        	w.width = newValue;
		}else if(p){
			// Vector4 is a struct, so the changed copy must be assigned back for the panel to take
			// the new width.
			Vector4 cr = p.baseClipRegion;
			cr.z = newValue;
			p.baseClipRegion = cr;
		}
    }
}
