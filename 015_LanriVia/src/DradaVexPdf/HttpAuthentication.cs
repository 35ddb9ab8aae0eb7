/*
 * Carries the credentials for web authentication. A flag chooses between the current user's
 * credentials and the explicit name and password.
 */
namespace DradaVexPdf
{
	/// <summary>
	/// Stores http authentication credentials.
	/// </summary>
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
	public class HttpAuthentication
	{
		/// <summary>
		/// Gets or sets the user name used for http authentication.
		/// </summary>
		public string Username
		{
			get { return username; }
			set { username = value; }
		}
		/// <summary>
		/// Stays null until it is set; nothing here requires a name when the flag is false.
		/// </summary>
		private string username;

		/// <summary>
		/// Gets or sets the password used for http authentication.
		/// </summary>
		public string Password
		{
			get { return password; }
			set { password = value; }
		}
		private string password;

		/// <summary>
		/// Gets or sets a boolean value indicating if the current user credentials are used for http authentication.
		/// </summary>
		/// <remarks>
		/// <para>
		/// The default value is true.
		/// </para>
		/// </remarks>
		public bool UseCurrentUserCredentials
		{
			get { return useCurrentUserCredentials; }
			set { useCurrentUserCredentials = value; }
		}
		/// <summary>
		/// The field initializer makes a new instance use the current user's credentials until this
		/// is set to false.
		/// </summary>
		private bool useCurrentUserCredentials = true;
	}
}
