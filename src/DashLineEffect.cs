/*
 * Draws a two-point line from a start to a target, lifted half a unit on y, and scales the
 * material's tiling by the line's length so the dashes keep a fixed density. A SetLinePos overload
 * must run first to store the points and mark the line initialised. After that, while the line is
 * shown, LateUpdate follows the start transform and either the target transform or the fixed end
 * point.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DashLineEffect : MonoBehaviour
{
	public int columns = 1;
	public int rows = 1;
	public float framesPerSecond = 30.0f;

	/// <summary>
	/// With EffectSpeed 10, the first tiling step takes this to 11, which wraps to 0.
	/// </summary>
	int index = 10;

	List<Vector3> _posList;

	[SerializeField]
	Renderer _renderer;

	[SerializeField]
	LineRenderer _lineRender;

	public Transform _targetTm;
	public Transform _startTm;

	bool _isInit;

	bool _isShow;

	public bool Show
	{
		get { return _isShow; }
		set { _isShow = value; }
	}

	public int EffectSpeed;

	/// <summary>
	/// Dash repeats per world unit, so a 3-unit line gets a tiling of 6.
	/// </summary>
	float _dotScale = 2f;

	void Start()
	{
		if (_posList == null)
			new List<Vector3>();

		_lineRender.useWorldSpace = false;
	}

	public void LateUpdate()
	{
		if (!_isInit || !_isShow)
			return;

		if (_targetTm != null && _startTm != null)
		{
			UpdateLine(_startTm.position, _targetTm.position);
		}
		else if (_targetTm == null && _startTm != null)
		{
			// With no target transform, the end stays at the point stored by SetLinePos.
			UpdateLine(_startTm.position, _posList[1]);
		}
	}

	public void SetLinePos(Vector3 startPos, Vector3 endPos)
	{
		if (_posList == null)
			_posList = new List<Vector3>();

		_posList.Clear();
		_posList.Add(startPos);
		_posList.Add(endPos);

		if (_lineRender != null)
		{
			_lineRender.SetVertexCount(2);
			_lineRender.SetPosition(0, new Vector3(_posList[0].x, _posList[0].y + 0.5f, _posList[0].z));
			_lineRender.SetPosition(1, new Vector3(_posList[1].x, _posList[1].y + 0.5f, _posList[1].z));
		}

		if (_renderer != null)
		{
			// sharedMaterial changes the material asset for every renderer that shares it, not
			// only this line.
			_renderer.sharedMaterial.mainTextureScale = new Vector2(Vector3.Distance(_posList[0], _posList[1]) * _dotScale, 1);
		}

		_isInit = true;
	}

	public void SetLinePos(Transform startTm, Transform targetTm)
	{
		_startTm = startTm;
		_targetTm = targetTm;

		SetLinePos(_startTm.position, _targetTm.position);
	}

	public void SetLinePos(Transform startTm, Vector3 targetPos)
	{
		_startTm = startTm;
		_targetTm = null;

		SetLinePos(_startTm.position, targetPos);
	}

	void UpdateLine(Vector3 startPos, Vector3 endPos)
	{
		if (_posList != null && _posList.Count >= 2)
		{
			_posList[0] = startPos;
			_posList[1] = endPos;
		}
		else
		{
			if (_posList == null)
				_posList = new List<Vector3>();

			_posList.Clear();
			_posList.Add(startPos);
			_posList.Add(endPos);
		}

		_lineRender.SetPosition(0, new Vector3(_posList[0].x, _posList[0].y + 0.5f, _posList[0].z));
		_lineRender.SetPosition(1, new Vector3(_posList[1].x, _posList[1].y + 0.5f, _posList[1].z));
		_renderer.sharedMaterial.mainTextureScale = new Vector2(Vector3.Distance(_posList[0], _posList[1]) * _dotScale, 1);
	}

	/// <summary>
	/// Scrolls the texture offset left in EffectSpeed steps: with EffectSpeed 10, the offset runs
	/// 0, -0.1 through -0.9 and then repeats, one step every 1/framesPerSecond seconds.
	/// </summary>
	IEnumerator UpdateTiling()
	{
		while (true)
		{
			if (_isInit && _isShow)
			{
				index++;
				if (index >= EffectSpeed)
				{
					index = 0;
				}
				Vector2 offset = new Vector2(-(float)index / (float)EffectSpeed, 0);
				GetComponent<Renderer>().sharedMaterial.SetTextureOffset("_MainTex", offset);
			}
			yield return new WaitForSeconds(1.0f / framesPerSecond);
		}
	}
}
