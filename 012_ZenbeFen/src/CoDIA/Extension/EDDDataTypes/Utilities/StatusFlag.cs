/*
 * Names status flags as fixed strings; Xml maps validity only to Ok or Invalid, so it never
 * returns Warning or Error.
 */
namespace CoDIA.Extension.EDDDataTypes.Utilities
{
	#region class StatusFlag


	public abstract class StatusFlag
	{
		#region members

		public const string Ok 		= "ok";
		public const string Warning = "warning";
		public const string Error 	= "error";
		public const string Invalid	= "invalid";

		#endregion
		#region methods
		
		public static string Xml(bool valid)
		{
			if (!valid) return Invalid;
			
			return Ok;
		}
		
		#endregion
	}


	#endregion
}
