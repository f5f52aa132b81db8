/*
 * Builds a flat 54 by 54 line grid at startup, fully transparent, and fades its alpha in or out on
 * request. ShowGrid and HideGrid start the Show or Hide coroutine; the two coroutines share
 * alphacount, and the flags stop a fade from starting twice or when the grid is already in that
 * state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class GridDraw : MonoBehaviour
{
    [SerializeField]
    private LineRenderer _gridLine;
    public Vector3 _startPoint;
    private List<LineRenderer> _lineList;
    private bool _isShow;
    private bool _showStart;
    private bool _hideStart;
    float alphacount;
	// Use this for initialization
	void Start () 
    {
        _lineList = new List<LineRenderer>();
        // Shifts the start by -0.5 on x and z; the y of _startPoint is ignored and every line sits
        // at height 0.01.
        Vector3 tempStartPoint = new Vector3(-0.5f + _startPoint.x, 0, -0.5f + _startPoint.z);
        int count = 0;

        // i runs from 0 to 54 inclusive, giving 55 lines per direction, each 54 units long; names
        // run from "line :1" to "line :110".
        for (int i = 0; i <= 54; i++)
        {
            LineRenderer lineIter = Instantiate(_gridLine) as LineRenderer;
            lineIter.SetPosition(0, new Vector3(tempStartPoint.x + i, 0.01f, tempStartPoint.z));
            lineIter.SetPosition(1, new Vector3(tempStartPoint.x + i, 0.01f, tempStartPoint.z + 54));
            lineIter.transform.parent = transform;
            count++;
            lineIter.name = "line :" + count.ToString();
            _lineList.Add(lineIter);
        }

        for (int i = 0; i <= 54; i++)
        {
            LineRenderer lineIter = Instantiate(_gridLine) as LineRenderer;
            lineIter.SetPosition(0, new Vector3(tempStartPoint.x, 0.01f, tempStartPoint.z + i));
            lineIter.SetPosition(1, new Vector3(tempStartPoint.x + 54, 0.01f, tempStartPoint.z + i));
            lineIter.transform.parent = transform;
            count++;
            lineIter.name = "line :" + count.ToString();
            _lineList.Add(lineIter);
        }

        foreach (LineRenderer iter in _lineList)
        {
            iter.SetColors(new Color(1, 1, 1, 0), new Color(1, 1, 1, 0));
        }
    }

    /// <summary>
    /// Each frame applies alphacount, then raises it by the elapsed time until it reaches 0.6;
    /// starting from 0 this takes about 0.6 seconds. alphacount keeps its value between fades.
    /// </summary>
    IEnumerator Show()
    {
		_showStart = true;

        while (alphacount < 0.6f)
        {
            yield return null;
            foreach (LineRenderer iter in _lineList)
            {
                iter.SetColors(new Color(1, 1, 1, alphacount / 1), new Color(1, 1, 1, alphacount / 1));
            }
            alphacount += Time.deltaTime;
        }

        _isShow = true;
		_showStart = false;
    }

    /// <summary>
    /// Falls at twice the rate, so from about 0.6 it takes about 0.3 seconds; the loop stops once
    /// alphacount goes below 0, leaving it slightly negative, and the last color applied is the
    /// value before that final step.
    /// </summary>
    IEnumerator Hide()
    {
		_hideStart = true;

        while (alphacount >= 0)
        {
            yield return null;
            foreach (LineRenderer iter in _lineList)
            {
                iter.SetColors(new Color(1, 1, 1, alphacount / 1), new Color(1, 1, 1, alphacount / 1));
            }
            alphacount -= Time.deltaTime * 2;
        }
        _isShow = false;
		_hideStart = false;
    }

    public void ShowGrid()
    {
		if (_showStart)
			return;

        if (_isShow)
            return;

        StartCoroutine(Show());
    }

    public void HideGrid()
    {
		if (_hideStart)
			return;

        if (_isShow == false)
            return;

        StartCoroutine(Hide());
    }
}
