/// <summary>
/// Names each UI panel, including UIFindRedPacketSNPanel and UITipsMerchantRedSN, which match the
/// names of panel classes deriving from BasePanel. Members take implicit values counting up from
/// zero in declaration order, so inserting or reordering entries changes the number of every member
/// after that point.
/// </summary>
public enum UIPanelType
{
    UILoginPanel,
    UIPopUpPanel,
    UITestPanel,
    UIMainPanel,
    UIUserInfoPanel,
    UILookRedPacketInfoPanel,
    UIGamePanel,
    UIShowMerchantInfoPanel,
    UIHelpPanel,
    UINavigationPanel,
    UIAboutPanel,
    UIUserMemberPanel,
    UIMemberPanel,
    UIReceiveIncomePanel,
    UIDetailCommissionByMerchantPanel,
    UIMorePanel,
    UISignInPanel,
    UIFeedbackPanel,
    UIUpdatePanel,
    UIRulePanel,
    UIAppStoreAuditLoginPanel,
    UINearbyMerchantPanel,
    UIGetMerchantRedPacketPanel,
    UIWalletPanel,
    UIPayShopPanel,
    UIWithdrawalPanel,
    UIApplyMerchantPanel,
    UIMerchantInfoPanel,
    UIMerchantDataPanel,
    UIUserMoneyRedPacketPanel,
    UIMerchantMoneyRedPacketPanel,
    UIMerchantCouponPanel,
    UIMerchantInquireRedPacketPanel,
    UISharedPanel,
    UIDetailsPanel,
    UIOpenPhotoPanel,
    UIReconnectPanel,
    UIFindRedPacketSNPanel,

    //商家兑换码提示
    UITipsMerchantRedSN,
    UIShowRedPacketPanel
}
