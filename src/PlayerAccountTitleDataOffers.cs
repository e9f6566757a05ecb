/*
 * Serializable offer settings holding a single integer delay for switching the offer button.
 */
using System;

[Serializable]
public class PlayerAccountTitleDataOffers
{
	public int OfferButtonSwitchDelay;
};
