// Stand-in for the classes of the absent native engine (kernel, licence manager, radio ripper, podcast
// engine, wishlist): the C++/CLI renderings reach them only through pointers and byte offsets, so empty
// structs (plus the nested types and enum members the code names) suffice. The jobs run through the
// managed data models instead.

// kernel
public struct AnsiString { }
public struct CBasePage { }
public struct CBaseTabStatusDlg { }
public struct CRSModule { }
public struct CTranslatableStrings { }
public struct CUniqueTormeraId { }
public struct IPowerManager { }
public struct IRSConfigListener { }
public struct IRunnable { }
public struct ISkinParser { }
public struct ITormeraManager { }
public struct ITormeraTabs { }
public struct IUrlOpener { }
public struct NativeHandle { }
public struct ObjectRoot { }
public struct RSConfig { }
public struct RSConfigKey { }
public struct ITormeraTabComponent { public enum ETabComponent { TAB_COMPONENT_ITormera_Tab_v1 } }
namespace ManagedUtilLib
{
    public struct ProcessInfo { }
}
namespace AudioCutterCore
{
    public struct IAudioCutterCore { }
}
namespace Fingerprint
{
    public struct FingerprintCutInformation { }
}
namespace BelsaTra.Tormera
{
    public enum TormeraState {  }
}

// licence
public struct CRSLicenseManagerImpl { }
public struct CRSLicenseValidator { }
public struct IRSLicenseManagerListener { }
public struct CFeatureLimitations { public enum eFeatureLimitation { NOT_AUTHORIZED, OSS, OPERATIONAL, ENDURING } }
public struct IRSLicenseManager { public struct SRSLicenseInfo { } public struct SRSLicenseOverrides { public enum eForceFlags { FF_NONE, FF_FORCE_OSS } } }
public enum eRSProduct {  }
public enum eTormeraViews { CD, NT, PE, LISTENER }
namespace RSLicense
{
    public enum eTormeraFeatures { AF_MAIN_PLAYER, AF_MIN_PLAYER, AF_CRYSTALIZER }
}

// radio ripper
public struct CAutoRipConfig { }
public struct CCountryCodeHelper { }
public struct CDBDownloader { }
public struct CDBUpdateConfig { }
public struct CRadioTab { }
public struct CRipPage { }
public struct CRipperDllApp { }
public struct CRipperListener { }
public struct CRipperTormeraComponentDll { }
public struct CServerInfo { }
public struct CServerInfoOperationManager { }
public struct CServerMap { }
public struct CStationsTopArtistsQuery { }
public struct RipJobDataRoot { }
public struct DataModelRoot { }
public struct CRecordingTimer { public enum eRipJobStatus { } public enum eRipJobStopCode { } }
public struct CSHServerInfo { public enum StreamType { } }
public struct CStationsDbFacade { public enum eOrderStationsBy { } }
public struct IRecTimerNotifier { public enum eNotifyCode { } public enum eNotifyMessage { } }
public enum eServerStopCode {  }

// podcasts
public struct CEpisode { }
public struct CPSDownloadItem { }
public struct CPSEpisodeDownloadItemProgress { }
public struct CPSFile { }
public struct CPodcast { }
public struct CPodcastsTormeraComponentDll { }
public struct CPodspider { }
public struct CPodspiderFolders { }
public struct CPodspiderListener { }
public struct CPodspiderUI { }
public struct CRSPodspider { }
public struct EpisodeRoot { }
public struct PodcastRoot { }
public struct PodcastStatus { }
public struct UniqueIdArray { }
namespace Podcasts
{
    public struct PodcastsDataModelAdapter { }
}

// wishlist
public struct CMusicFinderTab { }
public struct CMusicFinderTormeraComponentDll { }
public struct CWishBase { }
public struct CWishList { }
public struct ExtractingAlbumsWishSynonymsVisitor { }
public struct ExtractingSynonymArtistVisitor { }
public struct ExtractingTracksWishSynonymsVisitor { }
public struct IWishList { }
public struct Track { }
public struct fuzzy_equalTracks { }
