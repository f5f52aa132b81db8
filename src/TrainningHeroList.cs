using UnityEngine;

/// <summary>
/// Hero-typed list; all behaviour comes from MelmevoList.
/// </summary>
public class TrainningHeroList : MelmevoList<Hero> 
{
}
