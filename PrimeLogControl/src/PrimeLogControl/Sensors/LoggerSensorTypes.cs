/*
 * Converts between raw logger readings and calibrated pressure values for analogue sensors, and
 * builds the logging-function records for a channel. AnalogueSensorType holds the calibration
 * constants and passes raw values through unchanged. TransducerSensor overrides the conversion
 * pair to apply offset, PCAL, amplifier gain, an optional non-linear term, range and ground level.
 * GetLoggingFuncSetParams fills a caller-supplied array and packs each record into the LoggerData.
 * GetLoggingFuncCVR picks a CVR that treats an average over measurement interval 1 as a current
 * reading.
 */
using System ;
using System.Text ;

using DalleRex.PrimeLogComms ;

namespace DalleRex.PrimeLogControl.Sensors
{
	public class AnalogueSensorType
	{
		/// <summary>
		/// PCAL is used divided by 10000 in the conversions, so this default gives a factor of 1.
		/// </summary>
		private float m_fltPCAL = 10000 ;
		private float m_fltRange = 100 ;
		private float m_fltAmpGain = 100 ;
		private float m_fltOffset = 0 ;
		private float m_fltGroundLevel = 0 ;
		private enAnaSensType m_enType = enAnaSensType.SENSTYPE_NONE ;

		public AnalogueSensorType()
		{
			m_enType = enAnaSensType.SENSTYPE_NONE ;
		}

		public AnalogueSensorType( enAnaSensType type )
		{
			m_enType = type ;
		}

		#region Properties ------------------------------------------------------
		public enAnaSensType enType
		{
			get 
			{
				return m_enType ;
			}
		}
		
		public float PCAL
		{
			get 
			{
				return m_fltPCAL ;
			}
			set 
			{
				m_fltPCAL = value; 
			}
		}

		public float Offset
		{
			get 
			{
				return m_fltOffset ;
			}
			set 
			{
				m_fltOffset = value ;
			}
		}

		public float Range
		{
			get 
			{
				return m_fltRange ;
			}
			set 
			{
				m_fltRange = value ;
			}
		}

		public float GroundLevel
		{
			get 
			{
				return m_fltGroundLevel ;
			}
			set 
			{
				m_fltGroundLevel = value ;
			}
		}

		public float AmpGain
		{
			get 
			{
				return m_fltAmpGain ;
			}
			set 
			{
				m_fltAmpGain = value ;
			}
		}
		#endregion Properties ---------------------------------------------------


		#region Methds ----------------------------------------------------------
		/// <summary>
		/// Returns the number of records written: 0 when both logging modes are LOG_NOTHING or the
		/// function type is not FUNC_AVERAGE, otherwise 2. The caller's array must hold at least
		/// two entries.
		/// </summary>
		public int GetLoggingFuncSetParams( LoggerData a_objLoggerData, ref DataLogging [] a_LoggingFuncParams)
		{
			int intCnt = 0 ;
			
			if( a_objLoggerData.LoggingMode != enLogFuncMode.LOG_NOTHING ||
				a_objLoggerData.PhantomLoggingMode != enLogFuncMode.LOG_NOTHING )
			{
				enLogFuncType intLogType = a_objLoggerData.LoggingFunctionType ;
				switch ( intLogType )
				{
				case enLogFuncType.FUNC_AVERAGE:
					// At interval 1 the current reading is listed first with MeasureInt 1, and the
					// average follows with MeasureInt 0 and the sample-period index for 60.
					if( a_objLoggerData.MeasurementInterval == 1 )
					{

						a_LoggingFuncParams[intCnt].CVR = sCVRFunction.CVR_ANALOG_CUR ;
						a_LoggingFuncParams[intCnt].MeasureInt = 1 ;
						a_LoggingFuncParams[intCnt++].SamplePeriod = System.Convert.ToByte( PLUtility.Instance.MeasIntToSampPer(a_objLoggerData.MeasurementInterval) ) ;

						a_LoggingFuncParams[intCnt].CVR = sCVRFunction.CVR_ANALOG_AVG ;
						a_LoggingFuncParams[intCnt].MeasureInt = 0 ;
						a_LoggingFuncParams[intCnt++].SamplePeriod = System.Convert.ToByte( PLUtility.Instance.SampPerToIndex(60) ) ;
					}
					else
					{
						// Otherwise the average carries the real interval, and the current reading
						// takes its sample period from the interval table's
						// AnalogueSamplePercentage.
						a_LoggingFuncParams[intCnt].CVR = sCVRFunction.CVR_ANALOG_AVG ;
						a_LoggingFuncParams[intCnt].MeasureInt = System.Convert.ToByte(  a_objLoggerData.MeasurementInterval ) ;
						a_LoggingFuncParams[intCnt].SamplePeriod = System.Convert.ToByte( PLUtility.Instance.MeasIntToSampPer(a_objLoggerData.MeasurementInterval )) ;
						intCnt++ ;

						a_LoggingFuncParams[intCnt].CVR = sCVRFunction.CVR_ANALOG_CUR ;
						a_LoggingFuncParams[intCnt].MeasureInt = 0 ;
						a_LoggingFuncParams[intCnt++].SamplePeriod = System.Convert.ToByte( PLUtility.Instance.MeasureInterval[a_objLoggerData.MeasurementInterval].AnalogueSamplePercentage ) ;
					}
					break;
				default:
					break;					
				}
			
				for( int intSetParam = 0 ; intSetParam < intCnt ; intSetParam++ )
				{
					int intPacketSize = PLUtility.Instance.CVRToDataSize( a_LoggingFuncParams[intSetParam].CVR ) ;
					a_LoggingFuncParams[intSetParam].SettlingTime = 0 ;
					// The data size is stored in the top three bits; Convert.ToByte throws
					// OverflowException if the size exceeds 7.
					a_LoggingFuncParams[intSetParam].LogParam =  System.Convert.ToByte( intPacketSize << 5 ) ;
					// The record is packed only after SettlingTime and LogParam are set, so those
					// fields are part of what gets packed.
					a_objLoggerData.PackLoggingFunc( a_LoggingFuncParams[intSetParam] ) ;
				}
			}

			return intCnt ;
		}

		public int GetLoggingFuncCVR( LoggerData a_objLoggerData )
		{

			// Only the remainder by 3 selects the channel, so channel 4 maps to 1.
			int intChannel = (int) a_objLoggerData.ChannelNumber % 3 ;
			
			// This mirrors GetLoggingFuncSetParams, which lists the current reading first for an
			// average at interval 1.
			if( a_objLoggerData.MeasurementInterval == 1 &&	a_objLoggerData.LoggingFunctionType == enLogFuncType.FUNC_AVERAGE )
			{
				return (int) PLUtility.Instance.ChannelToCVR( (enChanNum)intChannel, enLogFuncType.FUNC_CURRENT ) ;
			}

			return (int) PLUtility.Instance.ChannelToCVR( (enChanNum)intChannel, a_objLoggerData.LoggingFunctionType ) ;
		}
		#endregion Methods ------------------------------------------------------

		#region Utility Methods -------------------------------------------------
		/// <summary>
		/// In the base type the offset and ground-level flags are ignored and the raw count is
		/// returned as is.
		/// </summary>
		public virtual double CalPressureValue( uint a_intValue, bool a_bolUseOffset, bool a_bolUseGrndLevel )
		{
			double dblRet = System.Convert.ToDouble( a_intValue ) ;

			return dblRet ;
		}

		/// <summary>
		/// Convert.ToInt32 rounds to the nearest integer, with halves going to even, and throws
		/// OverflowException when the value is out of range.
		/// </summary>
		public virtual int UnCalPressureValue( double a_dblValue, bool a_bolUseOffset, bool a_bolGrndLevel )
		{
			return System.Convert.ToInt32( a_dblValue ) ;
		}

		/// <summary>
		/// Reinterprets the bits as signed, so 0xFFFFFFFF becomes -1.
		/// </summary>
		public int ConvertValue( uint a_uintValue )
		{
			Byte [] bytesValue = BitConverter.GetBytes( a_uintValue ) ;
			return BitConverter.ToInt32( bytesValue, 0 ) ;
		}

		#endregion Utility Methods ----------------------------------------------
	}

	public class TransducerSensor : AnalogueSensorType
	{
		private float m_fltNonLinear ;

		public float NonLinear
		{
			get 
			{
				return m_fltNonLinear ; 
			}
			set 
			{
				m_fltNonLinear = value ;
			}
		}

		public TransducerSensor() : base( enAnaSensType.SENSTYPE_TRANSDUCER )
		{
		}

		public TransducerSensor( float a_fltPCAL, float a_fltGroundLevel, 
			float a_fltOffset, float a_fltAmpGain, float a_fltRange ) : base( enAnaSensType.SENSTYPE_TRANSDUCER )
		{
			PCAL = a_fltPCAL ;
			GroundLevel	= a_fltGroundLevel ;
			Offset = a_fltOffset ;
			AmpGain = a_fltAmpGain ;
			Range = a_fltRange ;
		}

		public override double CalPressureValue( uint a_intValue, 
			bool a_bolUseOffset, bool a_bolUseGrndLevel )
		{
			// Only the low 16 bits are compared against the three marker values, and each match
			// returns its Logger constant without any scaling.
			if( ( a_intValue & 0xFFFF ) == 0x8282)
			{
				return Logger.FLOAT_NO_VALUE ;
			}
			if( ( a_intValue & 0xFFFF ) == 0x8181)
			{
				return Logger.FLOAT_UNDER_RANGE ;
			}
			if( ( a_intValue & 0xFFFF ) == 0x7f7F)
			{
				return Logger.FLOAT_OVER_RANGE ;
			}

			double fltRet ;

			int intTemp = ConvertValue( System.Convert.ToUInt32( a_intValue ) ) ;

			fltRet = System.Convert.ToDouble( intTemp ) ;
			if( a_bolUseOffset )
			{
				fltRet -= Offset ;
			}

			// A zero count after the offset skips scaling entirely, so the result is 0 plus any
			// ground level.
			if( fltRet != 0.0 )
			{
				float fltPCAL = PCAL / 10000 ;
				// Worked example with no non-linear term: raw 50, PCAL 10000, AmpGain 100 and
				// Range 10 gives 50 / 1 / 100 = 0.5, then 0.5 × 10 = 5.
				fltRet /= fltPCAL ;
				fltRet /= AmpGain ;

				double nonLin = NonLinear ;
				// The correction is NonLinear / 4096 / 100 × −8 × PCAL/10000 × AmpGain × x × (x −
				// 1), where x is the linear normalised value. It is added in raw counts, and the
				// division is then repeated from the signed count.
				if( nonLin != 0.0 )
				{
					nonLin /= 4096.0 ;
					nonLin /= Convert.ToSingle( 100.0 ) ;
					nonLin *= Convert.ToSingle( -8.0 ) ;
					nonLin *= PCAL / 10000.0 ;
					nonLin *= AmpGain ;
					nonLin *= fltRet ;
					nonLin *= fltRet - 1 ;

					if( a_bolUseOffset )
					{
						fltRet = System.Convert.ToDouble(
							intTemp - Offset + nonLin ) ;
					}
					else
					{
						fltRet = System.Convert.ToDouble(
							intTemp  + nonLin ) ;
					}

					fltRet /= PCAL / 10000.0 ;
					fltRet /= AmpGain ;
				}
				// Range is applied last, after the non-linear correction.
				fltRet *= Range ;
			}

			if( a_bolUseGrndLevel && GroundLevel != 0 )
			{
				fltRet += GroundLevel ;
			}

			return fltRet ;
		}

		public override int UnCalPressureValue( double a_dblValue, 
			bool a_bolUseOffset, bool a_bolUseGrndLevel )
		{
			// The input passes through float precision before the inverse steps run in reverse
			// order.
			double dblValue = Convert.ToSingle( a_dblValue ) ;
			
			// check ground level is to be used
			if( a_bolUseGrndLevel && GroundLevel != 0 )
			{
				dblValue -= GroundLevel ;
			}
			dblValue /= Range ;

			// The same correction formula is evaluated here at the calibrated value, not the
			// linear one. A round trip therefore reproduces the raw count exactly only when
			// NonLinear is 0, apart from rounding.
			double nonLin = NonLinear ;
			if( nonLin != 0.0 )
			{
				nonLin /= 4096.0 ;
				nonLin /= 100.0 ;
				nonLin *= -8.0 ;
				nonLin *= PCAL / 10000.0 ;
				nonLin *= AmpGain ;
				nonLin *= dblValue ;
				nonLin *= dblValue - 1 ;
			}
			dblValue *= AmpGain ;
			dblValue *= PCAL / 10000.0 ;
			dblValue -= nonLin ;
			
			// check whether to use offset
			if( a_bolUseOffset )
			{
				dblValue += Offset ;
			}
			// Rounds to the nearest integer, halves to even; a zero Range yields infinity or NaN,
			// which makes this conversion throw.
			return Convert.ToInt32( dblValue ) ;
		}


	}
}
