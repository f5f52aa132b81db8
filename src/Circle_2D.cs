/*
 * A 2D circle whose Vector2 y maps to world z when drawn, with overlap, containment and
 * random-placement helpers. Overloads taking plain values forward to the ref versions, so each
 * test is implemented once. The random helpers build on Contain: RandomCreateContainPoint keeps
 * sampling until a point lands inside. The radius-based circle maker shrinks this circle by the
 * requested radius, so any center sampled there keeps the new circle fully inside.
 */
using UnityEngine;
using System;

[Serializable]
public sealed class Circle_2D
{
	/// <summary>
	/// The center is not stored by serialization; only the radius and the debug color are.
	/// </summary>
	[NonSerialized]
    public Vector2		_point;
	public float		_radius;

	public Color		_debugColor;

	//-----------------------------------------

	public Circle_2D()
	{
		_point.Set(0, 0);
		_radius	= 0;
	}

	public Circle_2D(ref	Vector2 point, ref float radius)
	{
		_point	= point;
		_radius	= radius;
	}

	public Circle_2D(Vector2 point, float radius) : this(ref	point, ref	radius)
	{
	}

	public Circle_2D(ref	float x, ref	float y, ref float radius) : this(new Vector2(x, y), radius)
	{
	}

	public Circle_2D(float x, float y, float radius) : this(ref	x, ref	y, ref	radius)	
	{
	}
	
	//-DebugDraw, y는 기본 0h
	public void DebugDraw(float y = 0)
	{
		// A zero radius draws nothing.
		if(_radius != 0)
		{
			Vector3 VectorUp 			= new Vector3(_point.x + _radius, y, _point.y);
			Vector3 VectorDown		= VectorUp;

			Vector3 VectorLower		= Vector3.zero;
			Vector3 VectorLowerDown	= Vector3.zero;
			VectorLower.y		= y;
			VectorLowerDown.y	= y;

			// The step is radius/10, so X walks from +r to -r in about 21 samples. For r = 5 and a
			// step of 0.5, that is 5, 4.5, … down to -5, drawing the upper and lower arcs.
			float Average					= _radius / 10;

			//윗-아래로 하면 값이 -로 내려감
			//아래-윗 하면 앞의 값이 크므로 -가 됨.
			//10개 값을 찾아 라인을 그어줌
			for(float X = _radius ; X >= -_radius ; X -= Average)			
			{
				// Half-chord height sqrt(r² − X²); it is 0 at the first sample, so both arcs start
				// at the rightmost point.
				float nCalc = Mathf.Sqrt(Mathf.Pow(_radius, 2) - Mathf.Pow(X, 2));
				
				VectorLower.x		= _point.x + X;
				VectorLower.z 		= _point.y + nCalc;	//원의 포인트는 +가되어야함 
				VectorLowerDown.x	= VectorLower.x;
				VectorLowerDown.z	= _point.y - nCalc;	//아래는 뺏음

				Debug.DrawLine(VectorUp, VectorLower, _debugColor);
				Debug.DrawLine(VectorDown, VectorLowerDown, _debugColor);

				VectorUp	= VectorLower;
				VectorDown	= VectorLowerDown;
			}
		}
	}
	
	//충돌했는지를 알림
	public bool  Collision(ref Circle_2D circle)
	{
		// Distance between the centers. Touching counts as a collision: centers 3 apart with radii
		// 1 and 2 give 3 ≤ 3, which is true.
		float Result = Mathf.Sqrt(Mathf.Pow((_point.x - circle._point.x), 2) + Mathf.Pow((_point.y - circle._point.y), 2));
		if(Result <= (_radius + circle._radius))
		{
			return true;
		}
		return false;
	}

	public bool  Collision(Circle_2D circle)
	{
		return Collision(ref	circle);
	}
	
	//포함되어있는지를 알림
	public bool  Contain(ref Circle_2D circle)
	{
		float Result = Mathf.Sqrt(Mathf.Pow((_point.x - circle._point.x), 2) + Mathf.Pow((_point.y - circle._point.y), 2));
		
		// The other circle's farthest reach from this center must fit within this radius. For r =
		// 5, another circle at distance 2 with radius 3 gives 5 ≤ 5, which counts as contained.
		float ResultLength = Result + circle._radius;

		if(ResultLength <= _radius)
			return true;

		return false;
	}

	public bool  Contain(Circle_2D circle)
	{
		return Contain(ref	circle);
	}

	public bool  Contain(ref Vector2 point)
	{
		// Compares squared distance to squared radius, so no square root is needed; points on the
		// boundary count as inside.
		return Mathf.Pow(point.x - _point.x, 2) + Mathf.Pow(point.y - _point.y, 2) <= Mathf.Pow(_radius, 2);
	}

	public bool  Contain(Vector2 point)
	{
		return Contain(ref point);
	}

	public bool  Contain(ref float x, ref float y)
	{
		Vector2 point = new Vector2(x, y);
		return Contain(ref	point);
	}

	public bool  Contain(float x, float y)
	{
		return Contain(ref	x, ref	y);
	}
	//-------------------------------
	//원안에 포함될 수 있는 포인트를 임의로 만듬
	public Vector2		RandomCreateContainPoint()
	{
		Vector2 point = new Vector2();

		do
		{
            // Samples uniformly in the bounding square; about π/4 of the samples land inside. A
            // zero radius returns the center on the first try.
            point.Set(_point.x + UnityEngine.Random.Range(-_radius, _radius) , _point.y + UnityEngine.Random.Range(-_radius, _radius));	
		}
		while(!Contain(ref	point));

		return point;
	}
	
	//원안에 포함될 수 있는 원을 만듬(포인트가 0이어도 만듬)
	public Circle_2D		RandomCreateContainCircle(ref Vector2 point)
	{
		Circle_2D retuner = new Circle_2D();

		// A point outside this circle gives a zero-radius circle at the origin.
		if(Contain(ref	point))
		{
			retuner._point	= point;
            // The gap from the point to this circle's edge. For r = 10 and a point at distance 4,
            // the gap is 6, and a radius drawn from [0, 6] keeps the new circle inside.
            retuner._radius = _radius - Mathf.Sqrt(Mathf.Pow(_point.x - point.x, 2) + Mathf.Pow(_point.y - point.y, 2));
            retuner._radius = UnityEngine.Random.Range(0, retuner._radius);
		}
		return retuner;
	}

	public Circle_2D		RandomCreateContainCircle(Vector2 point)
	{
        return RandomCreateContainCircle(ref point);
	}

	public Circle_2D		RandomCreateContainCircle(ref float x, ref float y)
	{
		return RandomCreateContainCircle(new Vector2(x, y));
	}

	public Circle_2D		RandomCreateContainCircle(float x, float y)
	{
		return RandomCreateContainCircle(ref x, ref y);
	}

	//radius 값만큼 포함할 수 있는 원이면 만듬
	public Circle_2D		RandomCreateContainCircle(ref float radius)
	{
		Circle_2D retuner = new Circle_2D();

		// The requested radius must be strictly smaller than this radius; otherwise the result is
		// a zero circle at the origin.
		if(radius < _radius)
		{
			// Centers within r − radius keep the whole new circle inside. For r = 10 and radius 3,
			// centers fall within 7.
			Circle_2D	now_circle = new Circle_2D(_point, _radius - radius);
			retuner._point	= now_circle.RandomCreateContainPoint();
			retuner._radius	= radius;
		}
		return retuner;
	}

	public Circle_2D       RandomCreateContainCircle(float radius)
	{
		return RandomCreateContainCircle(ref radius);
	}

	//아무 파라메터가 없다면 아무 포인트와 radius 값
	public  Circle_2D		RandomCreateContainCircle()
	{
        // The float Range is inclusive, so a draw of exactly _radius fails the strict check and
        // yields a zero circle.
        float radius = UnityEngine.Random.Range(0f, _radius);
		return RandomCreateContainCircle(ref radius);
	}	
}
