/*
 * Declares five delegate types; HeroMixEnchantSelectHeroSrlCheck alone returns a value, a long,
 * and the rest return void.
 */
using UnityEngine;

#region setui

public delegate void ReflashGameResourceUI();

#endregion

#region itemmix/itemtranscend/itemmixsuccess

public delegate void SetDevelopmentType(DevelopmentType type);

#endregion

#region hero_enchant

public delegate long HeroMixEnchantSelectHeroSrlCheck();

#endregion

#region Window_BuyingHero

public delegate void ReflashDeck();
public delegate void ProcessingBackBtn();

#endregion
