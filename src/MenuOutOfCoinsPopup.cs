/*
 * Popup subclass whose open handler only runs its base class's behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuOutOfCoinsPopup : GameEngineOutOfCoinsPopup
{
    public override void OnMenuOpened()
    {
        base.OnMenuOpened();


    }

}
