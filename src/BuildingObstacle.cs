/*
 * Building whose buttons become Remove only, after base Start.
 */
using UnityEngine;

public class BuildingObstacle : BuildingObject 
{
  protected override void Start()
  {
    base.Start();

    _Features = new FeatureButton[]
    {
      FeatureButton._RemoveButton
    };
  }
}
