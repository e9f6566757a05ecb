/*
 * Pairs a serializable group-stage setup with an asset that finds the flag sprite whose name
 * matches a country code, ignoring case; an empty or unmatched code gives null.
 */
using System;
using UnityEngine;

[Serializable]
	public class GroupPhase
	{
		public bool hasGroupPhase;

		public int groups;

		public int teamsPerGroup;

		public TeamDefinition[] groupPhaseTeams;
	}




	[Serializable]
	[CreateAssetMenu(fileName = "CountryFlags", menuName = "Zendator/Create CountryFlags", order = 1)]
	public class CountryFlags : ScriptableObject
	{
		public Sprite[] countryFlags;

		public Sprite GetFlagForCountryCode (string isoCountryCode)
		{
			if (string.IsNullOrEmpty (isoCountryCode)) {
				return null;
			}

			isoCountryCode = isoCountryCode.ToLower ();
			foreach (Sprite sprite in countryFlags) {
				// The first sprite whose lowercased name equals the code wins.
				if (sprite.name.ToLower () == isoCountryCode) {
					return sprite;
				}
			}

			return null;
		}
	}
