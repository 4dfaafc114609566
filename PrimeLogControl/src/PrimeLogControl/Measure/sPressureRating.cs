/*
 * Pairs a display string with an enAnaSens pressure range and builds the fixed list of ranges
 * offered when a pressure channel is configured. The static PressureRatings property creates a new
 * array of fourteen entries on every read. Both modes use the same order and the same enAnaSens
 * values, so list positions line up whichever mode is active. When
 * GARVOVANUtilities.IsGARVOVANVersion() is true, each text is built by CreateGARVOVANDescription
 * from a bar figure converted to PSI; otherwise each text is a resource string looked up by key.
 */
using System.Resources;
using System.Reflection;
using DalleRex.CommonData;
using Valmebex.Utilities;

namespace DalleRex.PrimeLogControl.Measure
{
    /// <summary>
    /// A structure that holds the description and value of
    /// the strings we use in pressure channel configuration
    /// </summary>
    public class sPressureRating
    {
        private string m_strRatingDesc;
        private enAnaSens m_intSenseIndex;

        /// <summary>
        /// Both values are stored as given; no check is made on the text or the enum value.
        /// </summary>
        public sPressureRating(string a_strRatingDesc, enAnaSens a_intSenseIndex)
        {
            m_strRatingDesc = a_strRatingDesc;
            m_intSenseIndex = a_intSenseIndex;
        }

        public string RatingDescription
        {
            get
            {
                return m_strRatingDesc;
            }
            set
            {
                m_strRatingDesc = value;
            }
        }

        public enAnaSens SenseIndex
        {
            get
            {
                return m_intSenseIndex;
            }
            set
            {
                m_intSenseIndex = value;
            }
        }

        /// <summary>
        /// Callers get their own array on each read, so changing an entry does not affect later
        /// reads.
        /// </summary>
        public static sPressureRating[] PressureRatings
        {
            get
            {
                sPressureRating[] pressureRatingArray;
                
                // A new ResourceManager is made on each read of the property. GetString looks keys
                // up for the current UI culture and returns null for a key that is not in the
                // resources, which would leave that entry with a null description.
                ResourceManager resourceManager = new ResourceManager("PrimeLogControl.Language", Assembly.GetExecutingAssembly());
                
                if (GARVOVANUtilities.IsGARVOVANVersion())
                {
                    // add descriptions that reflect the fact that GARVOVAN is in PSI, not Bar
                    pressureRatingArray = new sPressureRating[] { 
                                new sPressureRating(CreateGARVOVANDescription(1.5, resourceManager), enAnaSens.PRES_1POINT5BAR), 
                                new sPressureRating(CreateGARVOVANDescription(2.0, resourceManager), enAnaSens.PRES_2BAR), 
                                new sPressureRating(CreateGARVOVANDescription(3.0, resourceManager), enAnaSens.PRES_3BAR), 
                                new sPressureRating(CreateGARVOVANDescription(3.5, resourceManager), enAnaSens.PRES_3POINT5BAR), 
                                new sPressureRating(CreateGARVOVANDescription(5.0, resourceManager), enAnaSens.PRES_5BAR), 
                                new sPressureRating(CreateGARVOVANDescription(7.0, resourceManager), enAnaSens.PRES_7BAR), 
                                new sPressureRating(CreateGARVOVANDescription(10.0, resourceManager), enAnaSens.PRES_10BAR), 
                                new sPressureRating(CreateGARVOVANDescription(15.0, resourceManager), enAnaSens.PRES_15BAR), 
                                new sPressureRating(CreateGARVOVANDescription(16.0, resourceManager), enAnaSens.PRES_16BAR),
                                new sPressureRating(CreateGARVOVANDescription(20.0, resourceManager), enAnaSens.PRES_20BAR),
                                new sPressureRating(CreateGARVOVANDescription(25.0, resourceManager), enAnaSens.PRES_25BAR),
                                new sPressureRating(CreateGARVOVANDescription(30.0, resourceManager), enAnaSens.PRES_30BAR),
                                new sPressureRating(CreateGARVOVANDescription(35.0, resourceManager), enAnaSens.PRES_35BAR),
                                new sPressureRating(CreateGARVOVANDescription(60.0, resourceManager), enAnaSens.PRES_60BAR)
                            };
                }
                else
                {
                    // Fixed texts are read from one resource key per range, from 1.5 to 60 bar.
                    pressureRatingArray = new sPressureRating[] { 
                                new sPressureRating(resourceManager.GetString("sr1Point5Bar"), enAnaSens.PRES_1POINT5BAR), 
                                new sPressureRating(resourceManager.GetString("sr2Bar"), enAnaSens.PRES_2BAR), 
                                new sPressureRating(resourceManager.GetString("sr3Bar"),enAnaSens.PRES_3BAR), 
                                new sPressureRating(resourceManager.GetString("sr3Point5Bar"),enAnaSens.PRES_3POINT5BAR), 
                                new sPressureRating(resourceManager.GetString("sr5Bar"),enAnaSens.PRES_5BAR), 
                                new sPressureRating(resourceManager.GetString("sr7Bar"),enAnaSens.PRES_7BAR), 
                                new sPressureRating(resourceManager.GetString("sr10Bar"),enAnaSens.PRES_10BAR), 
                                new sPressureRating(resourceManager.GetString("sr15Bar"),enAnaSens.PRES_15BAR), 
                                new sPressureRating(resourceManager.GetString("sr16Bar"),enAnaSens.PRES_16BAR),
                                new sPressureRating(resourceManager.GetString("sr20Bar"),enAnaSens.PRES_20BAR),
                                new sPressureRating(resourceManager.GetString("sr25Bar"),enAnaSens.PRES_25BAR),
                                new sPressureRating(resourceManager.GetString("sr30Bar"),enAnaSens.PRES_30BAR),
                                new sPressureRating(resourceManager.GetString("sr35Bar"),enAnaSens.PRES_35BAR),
                                new sPressureRating(resourceManager.GetString("sr60Bar"),enAnaSens.PRES_60BAR)
                            };
                }

                return pressureRatingArray;
            }
        }

        /// <summary>
        /// Formats the converted value with two decimals, followed by the srPSI resource text. If
        /// ConvertUnits returned 29.0076 for 2.0 bar, the result would be "29.01 " followed by that
        /// text; the decimal separator follows the current culture.
        /// </summary>
        private static string CreateGARVOVANDescription(double dBarValue, ResourceManager resourceManager)
        {
            return string.Format("{0:F2} {1}", DataUnitsType.ConvertUnits(dBarValue, DataUnitsEnum.unitsBAR, DataUnitsEnum.unitsPSI), resourceManager.GetString("srPSI"));
        }
    }
}
