using DalleRex.PrimeLogControl;
using Xunit;

namespace PrimeLog.Tests
{
    public class LoggerModelTests
    {
        [Fact]
        public void NewLoggerIsAFourChannelModel()
        {
            Logger logger = new Logger();
            Assert.Equal(6, logger.LoggChannel.Length);
            Assert.Equal(enLoggerType.PrimeLog_4, logger.LoggerType);
        }
    }
}
