/*
 * Defines a reward popup menu that only defers to its base class when opened.
 */
using UnityEngine;

public class MenuRewardPopup : GameEngineRewardPopup
{
    public override void OnMenuOpened()
    {
        base.OnMenuOpened();
    }
}
