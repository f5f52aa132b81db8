/*
 * Builds a ring of production buildings from eight structure types in a fixed order, leaving out
 * any that are upgrading, and tracks which one is current so that previous and next wrap around.
 * SetBuildingInfoList must run before any property is read, because it fills the list, sets the
 * current index and caches that building's level. Only SetBuildingInfoList changes the current
 * index; the Prev and Next properties just look at the neighbours. Destroy nulls the list, so no
 * member can be used after it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProduceBuildingWindowManager : ClassSingleton<ProduceBuildingWindowManager> {
	
    private List<ProduceBuildingInfo> _produceBuildingInfoList;
    /// <summary>
    /// Stays -1 until SetBuildingInfoList has run.
    /// </summary>
    private int                       _currentIndex = -1;
    /// <summary>
    /// A snapshot taken in SetBuildingInfoList; it does not follow later level changes.
    /// </summary>
    private int                       _currentBuildingLevel  = -1;

    public ProduceBuildingWindowManager() 
    {
        _produceBuildingInfoList = new List<ProduceBuildingInfo>();
    }

    /// <summary>
    /// Wraps at the start: with three entries, index 1 gives entry 0 and index 0 gives entry 2.
    /// </summary>
    public ProduceBuildingInfo PrevBuildingInfo {
        get
        {
            ProduceBuildingInfo info = null;

            if(_currentIndex != 0)
            {
                info = _produceBuildingInfoList[_currentIndex - 1];
            }
            else
            {
                info = _produceBuildingInfoList[_produceBuildingInfoList.Count - 1];
            }

            return info;
        }
    }

    /// <summary>
    /// Wraps at the end: with three entries, index 2 gives entry 0; with a single entry, Prev and
    /// Next both return the current entry itself.
    /// </summary>
    public ProduceBuildingInfo NextBuildingInfo
    {
        get
        {
            ProduceBuildingInfo info = null;

            if(_currentIndex != _produceBuildingInfoList.Count - 1)
            {
                info = _produceBuildingInfoList[_currentIndex + 1];
            }
            else
            {
                info = _produceBuildingInfoList[0];
            }

            return info;
        }
    }

    public long CurrentBuildingSrl
    {
        get{return _produceBuildingInfoList[_currentIndex].Srl;}
    }

    public int CurrentBuildingLevel
    {
        get{ return _currentBuildingLevel; }
    }



    public override void Destroy()
    {
        _produceBuildingInfoList.Clear();
        _produceBuildingInfoList = null;

        base.Destroy();
    }

    /// <summary>
    /// Rebuilds the ring from the structures as they are now, then positions on the building whose
    /// serial was passed in.
    /// </summary>
    public void SetBuildingInfoList(long buildingSrl)
    { 
        // Cleared first so that repeated calls do not stack duplicate entries.
        _produceBuildingInfoList.Clear();

        List<Structure> structList = null;

        // Ring order is weapon smithy, smithy, store, magic tower, temple, carpenter, training
        // ground, academy, and within a type it is the order the structure manager returns.
        structList = ClassSingleton<StructureManger>.Instance.GetCertainTypeList( (byte)Constant.STRUCTURE_TYPE.BUILDING_WEAPON_SMITHY  );

        for (int i = 0; i < structList.Count; ++i)
        {
			// Upgrading buildings are left out, so navigation never lands on one.
			if(structList[i].IsUpgrading)
				continue;

            ProduceBuildingInfo produceInfo = new ProduceBuildingInfo(structList[i].FixedData.Srl, UIWindow.WEAPON_FORGE  );
            _produceBuildingInfoList.Add(produceInfo);
        }

        structList = ClassSingleton<StructureManger>.Instance.GetCertainTypeList((byte)Constant.STRUCTURE_TYPE.BUILDING_SMITHY);

        for (int i = 0; i < structList.Count; ++i)
        {
            if (structList[i].IsUpgrading)
                continue;

            ProduceBuildingInfo produceInfo = new ProduceBuildingInfo(structList[i].FixedData.Srl, UIWindow.ARMOR_FORGE);
            _produceBuildingInfoList.Add(produceInfo);
        }

		structList = ClassSingleton<StructureManger>.Instance.GetCertainTypeList((byte)Constant.STRUCTURE_TYPE.BUILDING_STORE);
		
		for (int i = 0; i < structList.Count; ++i)
		{
			if(structList[i].IsUpgrading)
				continue;
			
			ProduceBuildingInfo produceInfo = new ProduceBuildingInfo(structList[i].FixedData.Srl, UIWindow.GOODS_STORE  );
			_produceBuildingInfoList.Add(produceInfo);
		}

		structList = ClassSingleton<StructureManger>.Instance.GetCertainTypeList( (byte)Constant.STRUCTURE_TYPE.BUILDING_MAGIC_TOWER  );
		
		for (int i = 0; i < structList.Count; ++i)
		{
			if(structList[i].IsUpgrading)
				continue;
			
			ProduceBuildingInfo produceInfo = new ProduceBuildingInfo(structList[i].FixedData.Srl, UIWindow.WIZARD_TOWER  );
			_produceBuildingInfoList.Add(produceInfo);
		}

		structList = ClassSingleton<StructureManger>.Instance.GetCertainTypeList( (byte)Constant.STRUCTURE_TYPE.BUILDING_TEMPLE  );
		
		for (int i = 0; i < structList.Count; ++i)
		{
			if(structList[i].IsUpgrading)
				continue;
			
			ProduceBuildingInfo produceInfo = new ProduceBuildingInfo(structList[i].FixedData.Srl, UIWindow.TEMPLE  );
			_produceBuildingInfoList.Add(produceInfo);
		}

		structList = ClassSingleton<StructureManger>.Instance.GetCertainTypeList( (byte)Constant.STRUCTURE_TYPE.BUILDING_CARPENTER  );
		
		for (int i = 0; i < structList.Count; ++i)
		{
			if(structList[i].IsUpgrading)
				continue;
			
			ProduceBuildingInfo produceInfo = new ProduceBuildingInfo(structList[i].FixedData.Srl, UIWindow.CARPENTER  );
			_produceBuildingInfoList.Add(produceInfo);
		}

        structList = ClassSingleton<StructureManger>.Instance.GetCertainTypeList((byte)Constant.STRUCTURE_TYPE.BUILDING_TRAINING_GROUND);

        for (int i = 0; i < structList.Count; ++i)
        {
            if (structList[i].IsUpgrading)
                continue;

            ProduceBuildingInfo produceInfo = new ProduceBuildingInfo(structList[i].FixedData.Srl, UIWindow.BARRACK);
            _produceBuildingInfoList.Add(produceInfo);
        }

		structList = ClassSingleton<StructureManger>.Instance.GetCertainTypeList( (byte)Constant.STRUCTURE_TYPE.BUILDING_ACADEMY  );
		
		for (int i = 0; i < structList.Count; ++i)
		{
			if(structList[i].IsUpgrading)
				continue;
			
			ProduceBuildingInfo produceInfo = new ProduceBuildingInfo(structList[i].FixedData.Srl, UIWindow.ACADEMY  );
			_produceBuildingInfoList.Add(produceInfo);
		}

        // Position is matched by serial, so the index reflects where that building fell in the
        // type order above.
        _currentIndex = _produceBuildingInfoList.FindIndex(obj => obj.Srl == buildingSrl);

        // The level is read from the structure manager at this moment and is kept for
        // CurrentBuildingLevel.
        _currentBuildingLevel = ClassSingleton<StructureManger>.Instance.GetStruct(_produceBuildingInfoList[_currentIndex].Srl).Level;
    }
}
