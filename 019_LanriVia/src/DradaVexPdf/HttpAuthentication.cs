namespace DradaVexPdf {
	public class HttpAuthentication {
		private string username;
		private string password;
		private bool useCurrentUserCredentials = true;
		public string Username {
			get {
				return username;
			}
			set {
				username = value;
			}
		}
		public string Password {
			get {
				return password;
			}
			set {
				password = value;
			}
		}
		public bool UseCurrentUserCredentials {
			get {
				return useCurrentUserCredentials;
			}
			set {
				useCurrentUserCredentials = value;
			}
		}
	}
}
