using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EffectManager : MonoBehaviour {
    bool _isInit = false;
    Dictionary<string, float> _effectTime;
    #region 기본 함수

    /// <summary>
    /// 초기화 함수
    /// </summary>
	public void Init ( bool useStructure ) {
        // Repeat calls do nothing once the pools are set up.
        if ( _isInit == false ) {
            _effectTime = new Dictionary<string, float>();
            // Dust01 gets at most 10 live instances and a default lifetime of 5 s.
            LoadEffect( "Dust01", 10, 5 );
            _isInit = true;
        } // if
    } // Init()

    /// <summary>
    /// 이펙트 로드
    /// </summary>
    void LoadEffect( string name, int maxCount, float effectTime ) {
        GameObject effect = AssetController.UniqueInstance.GetAsset<GameObject>( "Prefabs/Effect/Battle", name, false );
        // The pool is keyed by the prefab's name, but MaxInstances is set by the name argument.
        // The two must match.
        dfPoolManager.Pool.AddPool( effect.name, effect );   
        _effectTime.Add( effect.name, effectTime );
        // MaxCount 설정 함수                
        dfPoolManager.Pool[name].MaxInstances = maxCount;
    } // LoadEffect()

    public void PlayEffectRandom( string name, Vector3 position, float time, int timing ) {
        // Skips when the pool is full. Random.Range on ints excludes the upper bound, so timing 4
        // plays 1 time in 4, and timing 1 or less never plays.
        if ( dfPoolManager.Pool[name].MaxInstances > dfPoolManager.Pool[name].SpawnedCount ) {
            if ( Random.Range( 0, timing ) == 1 ) {
                StartCoroutine( PlayEffectCoroutine( name, position, time ) );
            } // if
        } // if
    } // PlayEffectRandom()

    IEnumerator PlayEffectCoroutine( string objName, Vector3 position, float time ) {        
        GameObject obj = dfPoolManager.Pool[objName].Spawn( position, Quaternion.identity, true );
        obj.GetComponent<ParticleSystem>().Play(true);
        // 지속 시간을 지정해줬다면 지정한 시간 이후에 이펙트 삭제
        if(time > 0) {
            yield return new WaitForSeconds( time );            
            dfPoolManager.Pool[objName].Despawn( obj );
        } // if
        // 지정한 값이 없다면 로드된 최고 지속시간 이후에 이펙트 삭제
        else
        {
            yield return new WaitForSeconds( _effectTime[objName] );            
            dfPoolManager.Pool[objName].Despawn( obj );
        } // else
    } // PlayEffectCoroutine()
    #endregion
} // class EffectManager
