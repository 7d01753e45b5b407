/*
 * Builds, for each registration level, the message shown when a feature is restricted. Init fills
 * five static tables once: one common table and one for each product view. Each FeatureTexts
 * instance merges the common table with the table for its view into one dictionary, and product
 * rows overwrite common entries for the same feature and level. GetFeatureRestrictionText looks up
 * a key of the form "Feature_L<level>", falls back to a default message, and fills in the product
 * and feature placeholders. Init must run before any instance is constructed, because the import
 * loop reads these static tables.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace BelsaTra.License.BuyNow
{
    using global::BuyNow.Properties;

    /// <summary>
    /// An instance is tied to the view passed to its constructor, and its dictionary is not changed
    /// after construction.
    /// </summary>
    internal class FeatureTexts
    {
        // The columns of the restriction texts for each feature m: Feature name (as string), restriction text for reg. levels 0-4
        private static String[][] CommonFeatureRestrictionTextIDs;
        /// <summary>
        /// The product tables use the same row layout as the common table: column 0 is the feature
        /// name and columns 1 to 5 hold levels 0 to 4. A null cell adds nothing for that level, so
        /// any common text or the default message still applies.
        /// </summary>
        private static String[][] AOFeatureRestrictionTextIDs;
        private static String[][] RTFeatureRestrictionTextIDs;
        private static String[][] TBFeatureRestrictionTextIDs;
        private static String[][] MRFeatureRestrictionTextIDs;

        /// <summary>
        /// Keys look like "WebScreenCapture_L2". Values are raw resource texts that still contain
        /// the &lt;product&gt; and &lt;feature&gt; placeholders, which are replaced at lookup time.
        /// </summary>
        private Dictionary<string, string> FeatureRestrictionTexts;

        /// <summary>
        /// Resource texts are read once here, so the tables keep the strings as the resources
        /// resolved them when this call ran; calling Init again rebuilds all five tables. Instances
        /// built earlier keep their own copied dictionaries.
        /// </summary>
        public static void Init()
        {
            // initialize feature restriction texts
            CommonFeatureRestrictionTextIDs = new String[][]
                {
                    new String[] {eTormeraFeatures.AppStart.ToString(),
                                Resources.RestrInfoWelcome,
                                Resources.RestrInfoSpecialOffer,
                                Resources.RestrInfoSpecialOffer,
                                Resources.RestrInfoSpecialOffer,
                                null
                    },
                    new String[] {eTormeraFeatures.AppExit.ToString(),
                                Resources.RestrInfoExit,
                                Resources.RestrInfoExit,
                                Resources.RestrInfoExit,
                                Resources.RestrInfoExit,
                                null
                    },
                    new String[] {eTormeraFeatures.BuyButton.ToString(),
                                Resources.RestrInfoBuy,
                                Resources.RestrInfoBuy,
                                Resources.RestrInfoBuy,
                                Resources.RestrInfoBuy,
                                null
                    },

                    // recording
                    new String[] {eTormeraFeatures.RadioRipMoreThanSevenStations.ToString(), null, Resources.RestrInfoOnly7, null, null, null},
                    new String[] {eTormeraFeatures.WebScreenCapture.ToString(), 
                                Resources.RestrInfo60s, 
                                null, 
                                Resources.RestrInfo60s,
                                Resources.RestrInfo60s,
                                null
                    },

                    // convert
                    new String[] {eTormeraFeatures.ConvertAudioUnprotectedLicensed.ToString(), 
                                Resources.RestrInfo60s, 
                                Resources.RestrInfoFileType,
                                Resources.RestrInfoFileType,
                                null,
                                null
                    },
                    new String[] {eTormeraFeatures.ConvertAudioProtected.ToString(), 
                                Resources.RestrInfo60s, 
                                Resources.RestrInfoFileType,
                                Resources.RestrInfoFileType,
                                null,
                                null
                    },
                    new String[] {eTormeraFeatures.ConvertVCDWriter.ToString(), 
                                Resources.RestrInfo60s,
                                null,
                                null,
                                null,
                                null
                    },
                    new String[] {eTormeraFeatures.ConvertVideoUnprotectedLicensed.ToString(), 
                                Resources.RestrInfo60s, 
                                Resources.RestrInfoFileType,
                                Resources.RestrInfo60s,
                                Resources.RestrInfo60s,
                                null
                    },
                    new String[] {eTormeraFeatures.ConvertVideoProtected.ToString(), 
                                Resources.RestrInfo60s, 
                                Resources.RestrInfoFileType,
                                Resources.RestrInfo60s,
                                Resources.RestrInfo60s,
                                null
                    },
                    new String[] {eTormeraFeatures.ConvertVideoUnprotectedLicenseFree.ToString(), 
                                Resources.RestrInfo60s, 
                                null,
                                null,
                                Resources.RestrInfo60s,
                                null
                    },
                    new String[] {eTormeraFeatures.ConvertFindDRM.ToString(), 
                                null,
                                null,
                                Resources.RestrInfoFileType,
                                null,
                                null
                    },
                    new String[] {eTormeraFeatures.ConvertDVDRipping.ToString(), 
                                Resources.RestrInfo60s, 
                                null, 
                                Resources.RestrInfo60s,
                                Resources.RestrInfo60s,
                                null
                    },

                    // codecs
                    new String[] {eTormeraFeatures.CodecSelectLicensedMPEG4Audio.ToString(), 
                                Resources.RestrInfoCodec,
                                Resources.RestrInfoCodec,
                                Resources.RestrInfoCodec,
                                Resources.RestrInfoCodec,
                                Resources.RestrInfoCodec
                    },
                    new String[] {eTormeraFeatures.CodecUseLicensedMPEG4AudioDecoder.ToString(), 
                                Resources.RestrInfoCodec,
                                Resources.RestrInfoCodec,
                                Resources.RestrInfoCodec,
                                Resources.RestrInfoCodec,
                                Resources.RestrInfoCodec
                    },
                    new String[] {eTormeraFeatures.CodecUseLicensedMPEG4AudioEncoder.ToString(), 
                                Resources.RestrInfoCodec,
                                Resources.RestrInfoCodec,
                                Resources.RestrInfoCodec,
                                Resources.RestrInfoCodec,
                                Resources.RestrInfoCodec
                    },
                    new String[] {eTormeraFeatures.CodecSelectLicensedMPEG4Video.ToString(), 
                                Resources.RestrInfoCodec,
                                Resources.RestrInfoCodec,
                                Resources.RestrInfoCodec,
                                Resources.RestrInfoCodec,
                                Resources.RestrInfoCodec
                    },
                    new String[] {eTormeraFeatures.CodecUseLicensedMPEG4VideoEncoder.ToString(),
                                Resources.RestrInfoCodec,
                                Resources.RestrInfoCodec,
                                Resources.RestrInfoCodec,
                                Resources.RestrInfoCodec,
                                Resources.RestrInfoCodec
                    },
                    new String[] {eTormeraFeatures.CodecSelectLicensedH264Video.ToString(), 
                                Resources.RestrInfoCodec,
                                Resources.RestrInfoCodec,
                                Resources.RestrInfoCodec,
                                Resources.RestrInfoCodec,
                                Resources.RestrInfoCodec
                    },
                    new String[] {eTormeraFeatures.CodecUseLicensedH264VideoEncoder.ToString(), 
                                Resources.RestrInfoCodec,
                                Resources.RestrInfoCodec,
                                Resources.RestrInfoCodec,
                                Resources.RestrInfoCodec,
                                Resources.RestrInfoCodec
                    },
                };

            // Table used for the TormeraOne view. Example: WebCatchOtherVideoSites at level 3
            // yields RestrInfoPremiumExpired. At level 4 the cell is null and the common table has
            // no row for this feature, so the lookup returns the default text.
            AOFeatureRestrictionTextIDs = new String[][]
                {
                    new String[] {eTormeraFeatures.RadioRipping.ToString(),       Resources.RestrInfoAOExpired, null, null, null, null},
                    new String[] {eTormeraFeatures.SearchDownloadAudio.ToString(),Resources.RestrInfoAOExpired, Resources.RestrInfoDownloadAudio, null, null, null},
                    new String[] {eTormeraFeatures.SearchDownloadVideo.ToString(),Resources.RestrInfoAOExpired, null, null, null, null},
                    new String[] {eTormeraFeatures.WebCatchAudioSites.ToString(), Resources.RestrInfoAOExpired, null, null, null, null},
                    new String[] {eTormeraFeatures.WebCatchOtherVideoSites.ToString(),
                                    Resources.RestrInfoAOExpired,
                                    Resources.RestrInfoWebVideo,
                                    Resources.RestrInfoAOExpired,
                                    Resources.RestrInfoPremiumExpired,
                                    null},
                    new String[] {eTormeraFeatures.WebAudioStreamRecorder.ToString(), Resources.RestrInfoAOExpired, null, null, null, null},
                };

            // Table used for the Radiotracker view. WebCatchAudioSites sets RestrInfoDefault
            // explicitly at levels 1 and 4, and levels 2 and 3 fall through to the default when
            // looked up.
            RTFeatureRestrictionTextIDs = new String[][]
                {
                    new String[] {eTormeraFeatures.RadioRipping.ToString(),        Resources.RestrInfoRTExpired, null, null, null, null},
                    new String[] {eTormeraFeatures.WebCatchAudioSites.ToString(),  Resources.RestrInfoRTExpired, Resources.RestrInfoDefault, null, null, Resources.RestrInfoDefault},
                };

            // Table used for the Tunebite view. It has no rows for RadioRipping or the
            // search-download features, so those resolve through the common table or the default.
            TBFeatureRestrictionTextIDs = new String[][]
                {
                    new String[] {eTormeraFeatures.WebCatchAudioSites.ToString(),           Resources.RestrInfoTBExpired, null, null, null, null},
                    new String[] {eTormeraFeatures.WebCatchOtherVideoSites.ToString(), 
                                                                            Resources.RestrInfoTBExpired,
                                                                            Resources.RestrInfoWebVideo,
                                                                            Resources.RestrInfoTBExpired,
                                                                            Resources.RestrInfoPremiumExpired,
                                                                            null},
                    new String[] {eTormeraFeatures.WebAudioStreamRecorder.ToString(),       Resources.RestrInfoTBExpired, null, null, null, Resources.RestrInfoDefault},
                };

            // Table used for the Mediaraptor view. Unlike the other product tables,
            // WebAudioStreamRecorder uses the default text at level 0 instead of an expired
            // message.
            MRFeatureRestrictionTextIDs = new String[][]
                {
                    new String[] {eTormeraFeatures.SearchDownloadAudio.ToString(),  Resources.RestrInfoMRExpired, Resources.RestrInfoDownloadAudio, null, null, null},
                    new String[] {eTormeraFeatures.SearchDownloadVideo.ToString(),  Resources.RestrInfoMRExpired, null, null, null, null},
                    new String[] {eTormeraFeatures.WebCatchAudioSites.ToString(),   Resources.RestrInfoMRExpired, Resources.RestrInfoDefault, null, null, Resources.RestrInfoDefault},
                    new String[] {eTormeraFeatures.WebCatchOtherVideoSites.ToString(), 
                                                                    Resources.RestrInfoMRExpired,
                                                                    Resources.RestrInfoWebVideo,
                                                                    Resources.RestrInfoMRExpired,
                                                                    Resources.RestrInfoPremiumExpired,
                                                                    null},
                    new String[] {eTormeraFeatures.WebAudioStreamRecorder.ToString(), Resources.RestrInfoDefault, null, null, null, null},
                };
        }

        /// <summary>
        /// The common table is imported first and the product table second. Because the dictionary
        /// indexer overwrites existing keys, product text wins for the same feature and level.
        /// Undefined, or any view without a case, gets only the common texts.
        /// </summary>
        public FeatureTexts(TormeraView activeTormeraView)
        {
            FeatureRestrictionTexts = new Dictionary<string, string>();

            // Import common feature restriction texts (product independent)
            ImportFeatureRestrictionMatrix(CommonFeatureRestrictionTextIDs);

            // Import the product specific feature restrictions
            switch (activeTormeraView)
            {
                case TormeraView.TormeraOne:    ImportFeatureRestrictionMatrix(AOFeatureRestrictionTextIDs);    break;
                case TormeraView.Tunebite:      ImportFeatureRestrictionMatrix(TBFeatureRestrictionTextIDs);    break;
                case TormeraView.Radiotracker:  ImportFeatureRestrictionMatrix(RTFeatureRestrictionTextIDs);    break;
                case TormeraView.Mediaraptor:   ImportFeatureRestrictionMatrix(MRFeatureRestrictionTextIDs);    break;
            }
        }

        /// <summary>
        /// All codec variants of one format share a single display name. Other features fall back
        /// to the enum identifier itself, which is not a localized resource.
        /// </summary>
        public static string GetFeatureName(eTormeraFeatures feature)
        {
            switch (feature)
            {
                case eTormeraFeatures.RadioRipping:
                    return Resources.FeatNameRadioRipping;
                case eTormeraFeatures.CodecSelectLicensedMPEG4Audio:
                case eTormeraFeatures.CodecUseLicensedMPEG4AudioEncoder:
                case eTormeraFeatures.CodecUseLicensedMPEG4AudioDecoder:
                    return Resources.FeatNameMPEG4Audio;
                case eTormeraFeatures.CodecSelectLicensedMPEG4Video:
                case eTormeraFeatures.CodecUseLicensedMPEG4VideoEncoder:
                    return Resources.FeatNameMPEG4Video;
                case eTormeraFeatures.CodecSelectLicensedH264Video:
                case eTormeraFeatures.CodecUseLicensedH264VideoEncoder:
                    return Resources.FeatNameH264;
                default:
                    return feature.ToString();
            }
        }

        /// <summary>
        /// The key is built in the same form as in ImportFeatureRestrictionMatrix, so a level
        /// outside 0 to 4 never matches and yields the default. Example: ConvertVCDWriter at level
        /// 0 gives key "ConvertVCDWriter_L0" and RestrInfo60s, while level 1 finds no key because
        /// that cell was null, so the default is used.
        /// </summary>
        public String GetFeatureRestrictionText(eTormeraFeatures feature, int regLevel, String productName)
        {
            string key = feature.ToString() + "_L" + Convert.ToString(regLevel);
            string restriction;
            if (FeatureRestrictionTexts.ContainsKey(key))
            {
                restriction = FeatureRestrictionTexts[key];
            }
            else
            {
                // The default text also goes through the placeholder replacement below.
                restriction = Resources.RestrInfoDefault;
            }
            // Product is replaced before feature, so a product name that itself contains
            // "<feature>" gets that text replaced as well. A null productName removes the
            // placeholder.
            restriction = restriction.Replace("<product>", productName);
            // Replacement is ordinal and case-sensitive, so only the exact lowercase tags are
            // filled in.
            restriction = restriction.Replace("<feature>", GetFeatureName(feature));
            return restriction;
        }

        /// <summary>
        /// Copies each non-null cell of a table into the dictionary under
        /// "&lt;feature&gt;_L&lt;level&gt;". Each row needs at least MAX_LEVEL + 2 entries,
        /// otherwise indexing throws; every row shown has six.
        /// </summary>
        private void ImportFeatureRestrictionMatrix(string[][] featureRestrictionTextMatrix)
        {
            foreach (string[] featureRestrictionTexts in featureRestrictionTextMatrix)
            {
                string featureKey = featureRestrictionTexts[0];
                // i runs from 0 to MAX_LEVEL inclusive, and cell i + 1 holds the text for level i
                // because column 0 is the feature name.
                for (int i = 0; i <= MAX_LEVEL; ++i)
                {
                    string restriction = featureRestrictionTexts[i + 1];
                    // Skipping null keeps any text imported earlier for this key, which is how
                    // product tables add to the common table without erasing it.
                    if (restriction != null)
                    {
                        string key = featureKey + "_L" + i;
                        FeatureRestrictionTexts[key] = restriction;
                    }
                }
            }
        }

        /// <summary>
        /// The highest registration level stored; levels 0 through 4 give five text columns per
        /// row.
        /// </summary>
        private static int MAX_LEVEL = 4;
    }
}
