/*
 * Names the slots of a key chain of secrets by index, numbered 0 to 44 in declaration order.
 */
namespace Base.AppService
{
	public enum Enum_BRIRERELWhiteBoxKeyChainInfoIndex
	{
		/// <summary>
		/// No member has an explicit value, so each member's number is its position; inserting,
		/// removing or reordering one renumbers every later slot.
		/// </summary>
		DJIUCSecretKeyForDebug,
		DJIUCSecretKeyForRelease,
		DJIUCParamEncryptVector,
		LoginSecretKey,
		BRIRERELScriptCakeForInternalJS,
		BRIRERELBugFeedbackEncryptKey,
		BRIRERELCakeSymmetricKey,
		BRIRERELDynamicServerLoadKey,
		BRIRERELActivateSignatureKeyV2Index,
		BRIRERELActivateSignatureKeyV3Index,
		BRIRERELDeActiveSignatureKeyV4Index,
		BRIRERELCareApiKeyIndex,
		DJIGEOFenceSignatureKey,
		BRIRERELFlightRecorderKey1,
		BRIRERELFlightRecorderKey2,
		BRIRERELFlightRecordMD5Suffix,
		BRIRERELFlightRecordGoggleSignature,
		BRIRERELRealNameDebugKey,
		BRIRERELRealNameReleaseKey,
		DJICABRealNameGatewaySignatureKey,
		DJICABFactoryIDDebugKey,
		DJICABFactoryIDKey,
		BRIRERELCommonProtocolSignatureKey,
		BRIRERELCommonProtocolSignatureKeyGO3,
		BRIRERELPopupNotifySignaturKey,
		BRIRERELTrustCertificateHash,
		DJISDKURLRequestKey,
		BRIRERELFlySafeCircleTFRPublicKey,
		BRIRERELFlySafeCircleDBSecretKey,
		BRIRERELDefaultAESKey,
		BRIRERELWarrantyAPIKeyDebug,
		BRIRERELWarrantyAPIKeyRelease,
		BRIRERELAirmapKey,
		BRIRERELAirmapSignatureKey,
		DJINFZSignatureKey,
		BRIRERELUserBehaviorEventAESKey,
		/// <summary>
		/// Same name as the key AnalyticTool.Start fetches, but that call uses
		/// BRIRERELKeyChainIndex, a separate type.
		/// </summary>
		BRIRERELAnalyticsEncodeKey,
		/// <summary>
		/// These follow BRIRERELAnalyticsEncodeKey, which is 36, and so run from 37 to 44.
		/// </summary>
		BRIRERELSupervisorCountryCodeWithIPAppKey,
		BRIRERELSupervisorPushAppKey,
		BRIRERELSupervisorDebugAppKey,
		BRIRERELSupervisorAppKey,
		BRIRERELAppForceUpdateSignKey,
		BRIRERELAreaCodeSignedDataPublicKey,
		BRIRERELKeyGenerateKeyIndex,
		BRIRERELPopupNotificationSNKey
	}
}
