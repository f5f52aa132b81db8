/*
 * Extension methods on Transform that visit, clear, resize and message only the direct children.
 * RemoveChildren and ResizeChildren detach each child before calling Destroy, so childCount drops
 * at once even though Unity destroys the object later; their while loops rely on this to finish.
 */
#region using directives

using System;
using UnityEngine;

#endregion



public static class XformExtension
{
	//_parent 의 자식들에 대하여 action을 호출한다.
	public static void VisitChildren( this Transform _parent, Action< Transform > _action )
	{
		for( int ii = 0; ii < _parent.childCount; ii++ )
		{
			_action( _parent.GetChild( ii ) );
		}
	}

	//행렬의 각행의 첫번째 값은 child 의 시작 인덱스 두번째 값은 인덱스 끝
	public static void VisitChildren( this Transform _Parent, int[,] _rangeS, Action< Transform > _action )
	{
		// End index is exclusive: {{0,2},{4,5}} visits children 0, 1 and 4.
		if( _rangeS.GetLength( 1 ) != 2 )
		{
			throw new System.InvalidOperationException( " ranges must be [,2]" );
		}

		for( int childIndexofMatrix = 0; childIndexofMatrix < _rangeS.GetLength( 0 ); childIndexofMatrix++ )
		{
			for( int childIndex = _rangeS[ childIndexofMatrix, 0 ]; childIndex < _rangeS[ childIndexofMatrix, 1 ]; childIndex++ )
			{
				_action( _Parent.GetChild( childIndex ) );
			}
		}
	}

	public static void RemoveChildren( this Transform _Parent )
	{
		//_Parent.childCount 는 Child를 제거시 카운트가 감소하므로 while로 처리한다.
		Transform trs = null;
		while( _Parent.childCount != 0 )
		{
			trs = _Parent.GetChild( 0 );
			// Without detaching, the deferred Destroy leaves childCount unchanged and the loop
			// never ends.
			trs.parent = null;
			UnityEngine.Object.Destroy( trs.gameObject );
		}
	}

	public static void ResizeChildren( this Transform _Parent, int _size, GameObject _prefab )
	{
		GameObject tempGO = null;
		while( _Parent.childCount < _size )
		{
			tempGO = ( GameObject )GameObject.Instantiate( _prefab );
			tempGO.name = _prefab.name;
			Util.AddChildWithLocality( _Parent, tempGO.transform );
		}

		Transform trs = null;
		while( _Parent.childCount > _size )
		{
			// Surplus children are taken from the front: 5 children with _size 3 removes the first
			// two.
			trs = _Parent.GetChild( 0 );
			trs.parent = null;
			UnityEngine.Object.Destroy( trs.gameObject );
		}
	}

	public static void SendMessageToChildren( this Transform _parent, string _funcName, string _arg )
	{
		_parent.VisitChildren( ( Transform child ) =>
		{
			// Grandchildren are not reached, since only direct children are visited.
			child.SendMessage( _funcName, _arg );
		} );
	}
}
