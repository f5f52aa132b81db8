/*
 * Pairs a building serial with the window type used for it; both are set once in the constructor
 * and are only read afterwards.
 */
using UnityEngine;

public class ProduceBuildingInfo
{
    private long _srl = (long)-1;
    private UIWindow _uiWindowType = UIWindow.NONE;

    public ProduceBuildingInfo(long srl, UIWindow type)
    {
        _srl          = srl;
        _uiWindowType = type;
    }

    public long Srl { 
        get
        { return _srl; }
    }

    public UIWindow UIWindowType
    {
        get { return _uiWindowType; }
    }

}
