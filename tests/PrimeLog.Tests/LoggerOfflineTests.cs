using System;
using System.Linq;
using System.Windows.Forms;
using DalleRex.CommonData;
using DalleRex.PrimeLogComms;
using DalleRex.PrimeLogControl;
using DalleRex.PrimeLogControl.Sensors;
using Xunit;

namespace PrimeLog.Tests
{
    public class LoggerOfflineTests
    {
        private static readonly JulianConversion Julian = new JulianConversion();

        [Fact]
        public void ConfigurationModelFollowsTheLoggerType()
        {
            Logger logger = new Logger();
            Assert.Equal(6, logger.Channels);
            logger.SetLoggerType(enLoggerType.PrimeLog_2);
            Assert.Equal(3, logger.Channels);
            Assert.Equal(new[] { true, true, true, false, false, false }, logger.LoggChannel.Select(p => p.ChannelAvailable));
            Assert.Equal(new[] { true, true, false, false }, logger.DigOutput.Select(p => p.OutputAvailable));

            Channel analogue = logger.LoggChannel[(int)enChanNum.CHANNEL_ANA1];
            analogue.AnaSensor.SetSensor((int)enAnaSens.PRES_10BAR);
            Assert.IsType<TransducerSensor>(analogue.AnaSensor.Sensor);
            Assert.Equal((int)DalleRex.PrimeLogComms.enAnRange.AN_PRESSURE_10, analogue.AnaSensor.SensorNumber);
            Assert.True(analogue.SetApplication((int)enAnaApp.APP_VNOTCHWEIR));
            Assert.IsType<VNotchWeir>(analogue.AnaSensor.Application);
            Assert.Equal(LoggingFunctionEnum.FLOW_TOTAL, analogue.m_objLoggerData[(int)enLogFuncType.FUNC_TOTAL].MeasurementType);
            Assert.True(analogue.Derived(enLogFuncType.FUNC_TOTAL));

            Channel digital = logger.LoggChannel[(int)enChanNum.CHANNEL_DIG1A];
            Assert.IsType<FlowMeter>(digital.DigSensor.Application);
            Assert.True(digital.SetApplication((int)CmdHostDigitalInfo.enDigApp.APP_RAINGAUGE));
            Assert.IsType<RainGauge>(digital.DigSensor.Application);
        }
    
        [Fact]
        public void HostBlocksCarryAChannelToAnotherLogger()
        {
            Logger source = new Logger();
            Channel analogue = source.LoggChannel[(int)enChanNum.CHANNEL_ANA1];
            analogue.AnaSensor.SetSensor((int)enAnaSens.PRES_10BAR);
            analogue.SetApplication((int)enAnaApp.APP_RECTWEIR);
            analogue.AnaSensor.Application = new RectangularWeir(1.2f, 0.5f, 2f, 0.05f);
            analogue.AnaSensor.Sensor.Offset = 12f;
            analogue.AnaSensor.Sensor.GroundLevel = 0.3f;
            analogue.m_objLoggerData[(int)enLogFuncType.FUNC_AVERAGE].MeasurementInterval = 16;
            analogue.m_objLoggerData[(int)enLogFuncType.FUNC_TOTAL].MeasurementInterval = 19;

            Channel digital = source.LoggChannel[(int)enChanNum.CHANNEL_DIG2A];
            FlowMeter meter = (FlowMeter)digital.DigSensor.Application;
            meter.SetMeterType(4);
            meter.FCAL = 2.5f;
            meter.LowFlows = true;
            digital.m_objLoggerData[(int)enLogFuncType.FUNC_MAXIMUM].MeasurementInterval = 10;

            byte[] analogueBlock = source.PackData(CmdHostInfo.enHostBlock.Analogue1, new byte[64]);
            byte[] digitalBlock = source.PackData(CmdHostInfo.enHostBlock.Digital3, new byte[64]);

            Logger copy = new Logger { Version = 2 };
            copy.UnPackData(CmdHostInfo.enHostBlock.HOST_ANALOGUE1, analogueBlock);
            copy.UnPackData(CmdHostInfo.enHostBlock.HOST_DIGOUT1, digitalBlock);

            Channel analogueCopy = copy.LoggChannel[(int)enChanNum.CHANNEL_ANA1];
            Assert.Equal((int)enAnaSens.PRES_10BAR, analogueCopy.AnaSensor.SensorIndex);
            Assert.Equal(12f, analogueCopy.AnaSensor.Sensor.Offset);
            Assert.Equal(0.3f, analogueCopy.AnaSensor.Sensor.GroundLevel);
            RectangularWeir weir = Assert.IsType<RectangularWeir>(analogueCopy.AnaSensor.Application);
            Assert.Equal(1.2f, weir.Width);
            Assert.Equal(0.05f, weir.MinHead);
            Assert.Equal(16, analogueCopy.m_objLoggerData[(int)enLogFuncType.FUNC_AVERAGE].MeasurementInterval);
            Assert.Equal(19, analogueCopy.m_objLoggerData[(int)enLogFuncType.FUNC_TOTAL].MeasurementInterval);

            FlowMeter meterCopy = Assert.IsType<FlowMeter>(copy.LoggChannel[(int)enChanNum.CHANNEL_DIG2A].DigSensor.Application);
            Assert.Equal(2.5f, meterCopy.FCAL);
            Assert.True(meterCopy.LowFlows);
            Assert.Equal(meter.SensorNumber, meterCopy.SensorNumber);
            Assert.Equal(10, copy.LoggChannel[(int)enChanNum.CHANNEL_DIG2A].m_objLoggerData[(int)enLogFuncType.FUNC_MAXIMUM].MeasurementInterval);
        }
    }
}
