/*
 * Tests the hydraulic applications that turn a measured head into a flow through CalAppValue.
 * Results are checked to between one and four decimal places. Heads outside an application's
 * working range return LoggingFunction.NO_VALUE instead of a number, so callers must test for that
 * marker before using a result.
 */
using DalleRex.CommonData;
using DalleRex.PrimeLogControl;
using Xunit;

namespace PrimeLog.Tests
{
    /// <summary>
    /// Each fact constructs its applications directly, with no logger.
    /// </summary>
    public class FlowApplicationTests
    {
        [Fact]
        public void WeirsFlumesAndFormulasTurnHeadIntoFlow()
        {
            VNotchWeir vNotch = new VNotchWeir(1f, 90f, 1f, 2.5f, 0.05f);
            // A head of 0.1 gives about 4.415. Doubling the head to 0.2 more than quadruples the
            // flow, and 0.01 is outside the range and gives NO_VALUE.
            Assert.Equal(4.415, vNotch.CalAppValue(0.1), 2);
            Assert.True(vNotch.CalAppValue(0.2) > 4 * vNotch.CalAppValue(0.1));
            Assert.Equal(LoggingFunction.NO_VALUE, vNotch.CalAppValue(0.01));
            // Raising the second constructor argument from 90 to 100 raises the flow at the same
            // head.
            Assert.True(new VNotchWeir(1f, 100f, 1f, 2.5f, 0.05f).CalAppValue(0.1) > vNotch.CalAppValue(0.1));

            RectangularWeir rectangular = new RectangularWeir(1f, 1f, 2.5f, 0f);
            Assert.Equal(57.54, rectangular.CalAppValue(0.1), 1);
            // A head of 3.0 falls outside this weir's range and gives NO_VALUE.
            Assert.Equal(LoggingFunction.NO_VALUE, rectangular.CalAppValue(3.0));

            ConstrictedRectangularWeir constricted = new ConstrictedRectangularWeir();
            Assert.Equal(56.44, constricted.CalAppValue(0.1), 1);
            Assert.Equal(LoggingFunction.NO_VALUE, constricted.CalAppValue(-0.1));
            // A first argument of 4 gives a flow between the results for 8 and 2.6667, so across
            // this range the flow moves steadily with that argument.
            double narrow = new ConstrictedRectangularWeir(4f, 0.1f, 1f, 2.5f, 0f).CalAppValue(0.1);
            Assert.InRange(narrow, new ConstrictedRectangularWeir(8f, 0.1f, 1f, 2.5f, 0f).CalAppValue(0.1), new ConstrictedRectangularWeir(2.6667f, 0.1f, 1f, 2.5f, 0f).CalAppValue(0.1));

            VenturiChannel venturi = new VenturiChannel(1f, 1f, 1f, 2.5f, 0f);
            Assert.Equal(53.90, venturi.CalAppValue(0.1), 1);
            Assert.Equal(LoggingFunction.NO_VALUE, venturi.CalAppValue(2.6));

            PolynomialFormula polynomial = new PolynomialFormula(2f, 1f, 0f, 0.5f, 2f, 2.5f, 0f);
            // At a head of 0.5 the expected result is 2 × 0.5 × 0.25 + 0.5 = 0.75.
            Assert.Equal(2 * 0.5 * 0.25 + 0.5, polynomial.CalAppValue(0.5), 4);
            Assert.Equal(LoggingFunction.NO_VALUE, polynomial.CalAppValue(3.0));
        }

        [Fact]
        public void LookupTableInterpolatesInItsUnits()
        {
            float[] heights = { 0f, 0.2f, 0.4f };
            float[] flows = { 0f, 864f, 2592f };
            // Heights are in metres and flows in cubic metres per day. Results equal the
            // interpolated daily flow divided by 86.4: at 0.3 the midpoint of 864 and 2592 is
            // 1728, and 1728 / 86.4 = 20.
            LookupTable table = new LookupTable(3, ref heights, ref flows, new DataUnitsType(DataUnitsEnum.LEVEL_METRES), new DataUnitsType(DataUnitsEnum.DATAUNITS_CUBICMETRESPERDAY));
            Assert.Equal(20.0, table.CalAppValue(0.3), 3);
            Assert.Equal(7.5, table.CalAppValue(0.15), 3);
            Assert.Equal(0.0, table.CalAppValue(0.0), 3);
            // A negative head gives NO_VALUE. A head above the last point is extrapolated from the
            // last segment: at 0.5, 2592 + 864 = 3456, and 3456 / 86.4 = 40.
            Assert.Equal(LoggingFunction.NO_VALUE, table.CalAppValue(-0.05));
            Assert.Equal(40.0, table.CalAppValue(0.5), 3);
        }
    }
}
