/*
 * Three of these types hold separate parts of a hero. HeroFixedData is filled once by its
 * constructor and then only read. HeroLiquidData is progress that callers set freely, starting
 * from zero values. HeroModel keeps the hero's face, body and horse objects and sets a victory
 * clip to play once on each. UnitDefenceElemental is a five-entry list of elemental defence
 * values, each starting at zero.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-hero values fixed at creation; with getters only, none of them can change afterwards.
/// </summary>
public class HeroFixedData : UnitFixedData
{
	/// <summary>
	/// Id and name go to the UnitFixedData base, and every other argument is stored unchanged in
	/// its own field. Because this is the only constructor, the field initializers below are always
	/// overwritten.
	/// </summary>
	public HeroFixedData(int id, string name, long srl, Constant.JOB_CLASS jobClass, string className, string portraitName,
		string facePrefabName, string faceMatName, string bodyMatName, string gender, string profile, string skillIconName,
		int moveSpeed,int atRange,int resImpact,int resHoly,int resFire,int resIce,int resLightning,Constant.ELEMENTAL_TYPE attackElementalType)
		: base(id, name)
	{
		_srl = srl;
		_jobClass = jobClass;
		_className = className;
		_portraitName = portraitName;
		_facePrefabName = facePrefabName;
		_faceMatName = faceMatName;
		_bodyMatName = bodyMatName;
		_gender = gender;
		_profile = profile;
		_skillIconName = skillIconName;
		_moveSpeed = moveSpeed;
		_atRange = atRange;
		_resImpact = resImpact;
		_resHoly = resHoly;
		_resFire = resFire;
		_resIce = resIce;
		_resLightning = resLightning;
		_attackElementalType = attackElementalType;
	}
	
    private long _srl;
    public long Srl
    {
        get { return _srl; }
    }


    /// <summary>
    /// JC_MAX here and ELEMENTAL_TYPE_NONE further down never appear in a built object, because the
    /// constructor assigns every field.
    /// </summary>
    private Constant.JOB_CLASS _jobClass = Constant.JOB_CLASS.JC_MAX;
    public Constant.JOB_CLASS JobClass
    {
        get { return _jobClass; }
    }

    private string _className = string.Empty;
    public string ClassName
    {
        get { return _className; }
    }

    private string _portraitName = string.Empty;
    /// <summary>
    /// The property name differs from the field, but MiniPortraitFile returns the portraitName
    /// constructor argument.
    /// </summary>
    public string MiniPortraitFile
    {
        get { return _portraitName; }
    }

    private string _facePrefabName = string.Empty;
    public string FacePrefabName
    {
        get { return _facePrefabName; }
    }

    private string _faceMatName = string.Empty;

    private string _bodyMatName = string.Empty;
    /// <summary>
    /// BodyMatFile likewise returns the bodyMatName argument unchanged.
    /// </summary>
    public string BodyMatFile
    {
        get { return _bodyMatName; }
    }

    private string _gender = string.Empty;
    public string Gender
    {
        get { return _gender; }
    }

    private string _profile = string.Empty;
    public string Profile
    {
        get { return _profile; }
    }

    private string _skillIconName = string.Empty;
    public string SkillIconName
    {
        get { return _skillIconName; }
    }

    private int _moveSpeed = 0;
    public int MoveSpeed
    {
        get { return _moveSpeed; }
    }

    private int _atRange = 0;
    public int AtRange
    {
        get { return _atRange; }
    }

    private int _resImpact = 0;
    public int ResImpact
    {
        get { return _resImpact; }
    }

    private int _resHoly = 0;
    public int ResHoly
    {
        get { return _resHoly; }
    }

    private int _resFire = 0;
    public int ResFire
    {
        get { return _resFire; }
    }

    private int _resIce = 0;
    public int ResIce
    {
        get { return _resIce; }
    }

    private int _resLightning = 0;
    public int ResLightning
    {
        get { return _resLightning; }
    }

    private Constant.ELEMENTAL_TYPE _attackElementalType = Constant.ELEMENTAL_TYPE.ELEMENTAL_TYPE_NONE;
    public Constant.ELEMENTAL_TYPE AttackElementalType
    {
        get { return _attackElementalType; }
    }
}

/// <summary>
/// Per-hero progress that changes during play.
/// </summary>
public class HeroLiquidData : UnitLiquidData
{
    /// <summary>
    /// A new hero's progress starts at level 0, exp 0, rank CR_NONE, enchant count 0, rank value 0,
    /// not training and skill id 0. Callers overwrite these from server data.
    /// </summary>
    public HeroLiquidData()
    {
        Level = 0;
        Exp = 0;
        Rank = Constant.COMMON_RANK.CR_NONE;
        EnchantCount = 0;
        RankValue = 0;
        IsTraining = false;
        SkillID = 0;
    }

    public int Level
    {
        get;
        set;
    }

    /// <summary>
    /// Exp is a long, while Level and the other counters are ints.
    /// </summary>
    public long Exp
    {
        get;
        set;
    }

    public Constant.COMMON_RANK Rank
    {
        get;
        set;
    }

    public int EnchantCount
    {
        get;
        set;
    }

    public int RankValue
    {
        get;
        set;
    }
    
	public bool IsTraining
	{
		get;
		set;
	}
	
	public int SkillID
	{
		get;
		set;
	}
}

/// <summary>
/// Holds the face, body and horse objects shown for a hero. Each setter prepares the victory
/// animation.
/// </summary>
public class HeroModel
{
    public HeroModel()
    {
    }
	
	private GameObject _face;
    /// <summary>
    /// The value must not be null and needs an Animation with a Deck_Victory or Victory clip.
    /// Deck_Victory is preferred, and the chosen clip is set to play once.
    /// </summary>
    public GameObject Face
    {
        get
        {
            return _face;
        }
        set
        {
            _face = value;
            // GetClip returns null when the clip is missing, so Victory is used only when
            // Deck_Victory is absent. If the object has no Animation component, or neither clip
            // exists, this setter throws before it returns, although _face has already been
            // assigned.
            if( null != _face.GetComponent<Animation>().GetClip("Deck_Victory") )
			{
	            // With WrapMode.Once the clip stops at its end instead of looping, so the victory
	            // pose plays a single time.
	            _face.GetComponent<Animation>()["Deck_Victory"].wrapMode = WrapMode.Once;
			}
			else
			{
				_face.GetComponent<Animation>()["Victory"].wrapMode = WrapMode.Once;
			}
        }
    }

    private GameObject _model;
    /// <summary>
    /// Same rules as Face, applied to the body model.
    /// </summary>
    public GameObject Model
    {
        get
        {
            return _model;
        }
        set
        {
            _model = value;
            // The body follows the same order as the face: Deck_Victory if present, otherwise
            // Victory.
            if( null != _model.GetComponent<Animation>().GetClip("Deck_Victory") )
			{
	            _model.GetComponent<Animation>()["Deck_Victory"].wrapMode = WrapMode.Once;
			}
			else
			{
				_model.GetComponent<Animation>()["Victory"].wrapMode = WrapMode.Once;
			}
        }
    }

    private GameObject _horse;
    public GameObject Horse
    {
        get
        {
            return _horse;
        }
        set
        {
            _horse = value;
            // Unlike Face and Model, a null horse is allowed and skips the clip setup.
            if (null != _horse)
            {
                // Once the horse passes the null check, it needs an Animation component with one
                // of the two clips, just as the face and body do.
                if( null != _horse.GetComponent<Animation>().GetClip("Deck_Victory") )
				{
	                _horse.GetComponent<Animation>()["Deck_Victory"].wrapMode = WrapMode.Once;
				}
				else
				{
					_horse.GetComponent<Animation>()["Victory"].wrapMode = WrapMode.Once;
				}
            }
        }
    }
}

/// <summary>
/// Starts with five zero entries, so indexes 0 to 4 can be read or set without adding first.
/// </summary>
public class UnitDefenceElemental
{
	/// <summary>
	/// The list can grow, but only indexes 0 to 4 exist until a caller adds more. Reading index 5
	/// first throws an ArgumentOutOfRangeException.
	/// </summary>
	public List<int> DefenceElementalList;
	
	public UnitDefenceElemental()
	{
		DefenceElementalList = new List<int>();
		DefenceElementalList.Add(0);
		DefenceElementalList.Add(0);
		DefenceElementalList.Add(0);
		DefenceElementalList.Add(0);
		DefenceElementalList.Add(0);
	}
}
