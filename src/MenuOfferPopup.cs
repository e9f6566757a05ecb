/*
 * Offer popup that only forwards OnMenuOpened to its GameEngineMenuOfferPopup base.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuOfferPopup : GameEngineMenuOfferPopup {
    public override void OnMenuOpened () {
        base.OnMenuOpened();
    }
}
