/*
 * Component holding UI references for one prize entry's amount, rank and name.
 */
using UnityEngine;
using UnityEngine.UI;

	public class EventPrizeMoney : MonoBehaviour
	{

		public GameEnginePlayerAccountCurrencyLabelRepresentation labelPrize;
		public Text labelRank;
		public Text labelName;
	}
