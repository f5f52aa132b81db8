/*
 * Holds one material-list reward entry, with LordExp at -1 so non-experience entries fail the
 * row's 0 < LordExp check, plus the list type showing these entries.
 */
using UnityEngine;

public class NewMaterialListData
{
	public NewMaterialListData()
	{
		this.MaterialItem	= null;
		this.RuneItem		= null;
		this.CubicItem		= null;
		this.ConsumeItem	= null;
		this.LordExp		= -1;
	}

	public MaterialItem	MaterialItem	{ get; set; }	
	public RuneItem		RuneItem		{ get; set; }	
	public CubicItem	CubicItem		{ get; set; }	
	public ConsumeItem	ConsumeItem		{ get; set; }	
	public int			LordExp			{ get; set; }	
}

public class NewMaterialList : MelmevoList<NewMaterialListData> 
{
}
