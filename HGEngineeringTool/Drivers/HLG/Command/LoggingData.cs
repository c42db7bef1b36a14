/*
 * Holds one logged reading's number, error code and value, set only by the constructor.
 */
namespace HGEngineeringTool.Drivers.HLG.Command
{
	public class LoggingData
	{
		public LoggingData(byte no, byte errorCode, int value)
		{
			No = no;
			ErrorCode = errorCode;
			Value = value;
		}

		public byte No { get; private set; }

		public byte ErrorCode { get; private set; }

		public int Value { get; private set; }
	}
}
