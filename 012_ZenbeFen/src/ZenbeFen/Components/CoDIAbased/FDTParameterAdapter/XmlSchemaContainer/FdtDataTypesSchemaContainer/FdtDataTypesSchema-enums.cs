namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.XmlSchemaContainer.FdtDataTypesSchemaContainer
{
	/// <summary>
	/// The FDT data types, in the order of their numbers: structured is 18.
	/// </summary>
	public enum dataType
	{
		@byte,
		@float,
		@double,
		@int,
		unsigned,
		enumerator,
		bitEnumerator,
		index,
		ascii,
		packedAscii,
		password,
		bitString,
		hexString,
		date,
		time,
		dateAndTime,
		duration,
		binary,
		structured,
		dtmSpecific,
	}

	/// <summary>
	/// The direction of a process channel: 0 input, 1 output.
	/// </summary>
	public enum signalType
	{
		input,
		output,
	}

	/// <summary>
	/// The limit an alarm watches.
	/// </summary>
	public enum alarmType
	{
		lowLowLimit,
		lowLimit,
		highLimit,
		highHighLimit,
	}

	/// <summary>
	/// Whether a status bit is set when true or when false.
	/// </summary>
	public enum logic
	{
		positive,
		negative,
	}
}
