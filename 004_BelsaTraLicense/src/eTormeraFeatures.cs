/*
 * Numeric identifiers for application features, grouped by area in blocks of hundreds.
 */
namespace BelsaTra.License
{
    internal enum eTormeraFeatures
    {
        AppStart = 1,
        /// <summary>
        /// A member without an explicit value takes the previous value plus one, so AppExit is 2
        /// and BuyButton is 3.
        /// </summary>
        AppExit,
        BuyButton,
        Advertising,

        RadioRipping = 100,
        RadioRipMoreThanSevenStations,

        SearchDownloadAudio = 200,
        SearchDownloadVideo,

        WishlistHunting = 300,
        WishlistAutoload,

        WebCatchAudioSites = 400,
        WebCatchFreeVideoSites,
        WebCatchOtherVideoSites,
        /// <summary>
        /// Set explicitly to 404, so 403 belongs to no member.
        /// </summary>
        WebUnprotectCapturedVideoCheckBox = 404,
        WebRedirectRTMPELinksToScreenCapture = 405,
		WebAudioStreamRecorder = 406,
		WebScreenCapture = 407,

        ConvertAudioUnprotectedLicensed = 600,
        ConvertAudioUnprotectedLicenseFree,
        ConvertAudioProtected,

        /// <summary>
        /// Starts at 604, which leaves 603 unused after ConvertAudioProtected at 602.
        /// </summary>
        ConvertVideoUnprotectedLicensed = 604,
        ConvertVideoUnprotectedLicenseFree,
        ConvertVideoProtected,

        /// <summary>
        /// 607 and 608 are unused; ConvertVCDWriter and ConvertDVDRipping follow as 610 and 611.
        /// </summary>
        ConvertFindDRM = 609,
        ConvertVCDWriter,
        ConvertDVDRipping,

        CodecSelectLicensedMPEG4Audio = 700,
        CodecUseLicensedMPEG4AudioEncoder,
        CodecUseLicensedMPEG4AudioDecoder,
        CodecSelectLicensedMPEG4Video,
        CodecUseLicensedMPEG4VideoEncoder,

        /// <summary>
        /// Continues the 700 block implicitly: this member is 705 and CodecRestrictedMetaProfiles
        /// is 707.
        /// </summary>
        CodecSelectLicensedH264Video,
        CodecUseLicensedH264VideoEncoder,
		CodecRestrictedMetaProfiles,

        MOTagging = 1000,
        MOReorganize,

        TestExcludedFeature = 9900,
        TestLicenseOnDemand
    }
}
