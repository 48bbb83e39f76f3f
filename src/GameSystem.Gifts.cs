using UnityEngine;

/// <summary>
/// The start's part for gifts and the Insta Dress event: the prefabs of the camera bird and its cam points,
/// and the Insta Dress pop-ups' buttons.
/// </summary>
public partial class GameSystem
{
    static partial void BuildGifts()
    {
        Resources.RegisterPrefab("Objects/CamBird", () =>
        {
            CamBird camBird = SceneBuilder.Create<CamBird>("CamBird", null);
            camBird.gameObject.AddComponent<BoxCollider>();
            camBird.gameObject.AddComponent<FlyerScreenPoint>();
            // A tap finds flying bonuses on the bird layer (StageManager.m_birdLayer, the mask of that one layer).
            for (int mask = ManagerBase<StageManager>.Instance.m_birdLayer; mask > 1; mask >>= 1)
                camBird.gameObject.layer++;
            return camBird.gameObject;
        });
        Resources.RegisterPrefab("Objects/CamPointObj", () => SceneBuilder.Create<CamPointObject>("CamPointObj", null).gameObject);

        // The pop-ups' buttons send their clicks to their pop-up; the upgrade button holds the pop-up's button text
        // and the cost; the outfit's buy buttons are in its button group.
        InstaDressAdsUI ads = s_ui.m_instaDressAdsUI;
        InstaDressCamUpgradePopUp upgrade = s_ui.m_instaDressCamUpgradePopUp;
        InstaDressDetailUI detail = s_ui.m_instaDressDetailUI;
        ClickTarget(ads, ads.m_okBtn, ads.m_watchAdBtn, ads.m_okAfterAdBtn);
        ClickTarget(upgrade, upgrade.m_upgradeButton);
        ClickTarget(s_ui.m_instaDressUI, s_ui.m_instaDressUI.m_upgradeCamBirdBtn);
        ClickTarget(detail, detail.m_redeemButton, detail.m_bigRedeemButton, detail.m_buyNowButton);
        Object.Destroy(upgrade.m_buttonTxt.gameObject);
        upgrade.m_buttonTxt = upgrade.m_upgradeButton.m_text;
        upgrade.m_costIconTxt.transform.SetParent(upgrade.m_upgradeButton.transform, false);
        foreach (Component part in new Component[] { detail.m_redeemButton, detail.m_bigRedeemButton, detail.m_buyNowButton, detail.m_buyNowGemIconTxt })
            part.transform.SetParent(detail.m_buttonGroup.transform, false);
    }

    static void ClickTarget(PopUpBase popUp, params ButtonBase[] buttons)
    {
        foreach (ButtonBase button in buttons)
            button.m_tk2dUIItem.sendMessageTarget = popUp.gameObject;
    }
}
