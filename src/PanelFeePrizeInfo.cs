using UnityEngine;

/// <summary>
/// The fee and the prize of an event match, side by side.
/// </summary>
public class PanelFeePrizeInfo : MonoBehaviour
{
    public PanelPriceInfo panelFeeInfo;
    public PanelPriceInfo panelPrizeInfo;
}
