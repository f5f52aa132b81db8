/*
 * Plays the Unpack animation on this object and shows the unpack particle raised by 3 units. Once
 * the animation stops, Update runs the end callback, destroys the given object and removes the
 * structure with the stored serial. Update does nothing until StartDestroyAnim has been called,
 * since that call supplies the animation, object and serial.
 */
using UnityEngine;

public class TreasureController : MonoBehaviour 
{
	public TPRemoveBuilding.OnAnimEndAction	_actionAnimEnd;
	
	Animation _animUnpack;
	GameObject _objectDestroy;
	public GameObject _objUnpackParticle;
	bool bDoDestroyAnim;
	long _nSrl;

	void Start () 
	{
		
	}

	public void StartDestroyAnim(long nSrl, GameObject objectDestroy, TPRemoveBuilding.OnAnimEndAction actionAnimEnd)
	{
        _nSrl = nSrl;
		_actionAnimEnd = actionAnimEnd;

		_animUnpack	= gameObject.GetComponent<Animation>();
		_animUnpack.Play("Unpack");
		_objectDestroy = objectDestroy;
		
		_objUnpackParticle.SetActive(true);
		var pos = _objUnpackParticle.transform.localPosition;
		pos.y = pos.y + 3f;
		_objUnpackParticle.transform.localPosition = pos;
		
		bDoDestroyAnim = true;
	}
	
	void Update () 
	{
		if(bDoDestroyAnim == false)
			return;
			
		if(_animUnpack.IsPlaying("Unpack") == false)
		{
			if (_actionAnimEnd != null)
				_actionAnimEnd();

			Destroy(_objectDestroy);
			ClassSingleton<StructureManger>.Instance.RemoveStructure(_nSrl);
		}
		
	}
}
