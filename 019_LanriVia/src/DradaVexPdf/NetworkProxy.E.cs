namespace DradaVexPdf {
	/// <summary>
    /// Represents a network proxy
	/// </summary>
	public class NetworkProxy {
	    /// <summary>
		/// Gets or sets the host for the network proxy
	    /// </summary>
	    public string Host {
	      get { return m_host; }
	      set { m_host = value; }
	    }

	    /// <summary>
		/// Gets or sets the port
	    /// </summary>
	    public int Port {
	      // Port starts at zero until set.
	      get { return m_port; }
	      set { m_port = value; }
	    }

	    /// <summary>
		/// Gets or sets the protocol
	    /// </summary>
	    public ProxyProtocol Protocol {
	      get { return m_protocol; }
	      set { m_protocol = value; }
	    }

	    /// <summary>
		/// Gets or sets the authentication username
	    /// </summary>
	    public string Username {
	      get { return m_username; }
	      set { m_username = value; }
	    }

	    /// <summary>
        /// Gets or sets the authentication password
	    /// </summary>
	    public string Password {
	      get { return m_password; }
	      set { m_password = value; }
	    }

	    /// <summary>
		/// Gets or sets the hosts that bypass the proxy server
	    /// </summary>
	    public string[] ExcludedHosts {
	      // The array is returned and stored as is, so changing its items after setting also
	      // changes the hosts this proxy skips.
	      get { return m_excludedHosts; }
	      set { m_excludedHosts = value; }
	    }

      /// <summary>
      /// Host, username and password start as empty strings, so they are not null unless assigned
      /// null.
      /// </summary>
      private string m_host = string.Empty;
      private int m_port;
      private string m_username = string.Empty;
      private string m_password = string.Empty;
      private ProxyProtocol m_protocol;
      /// <summary>
      /// Excluded hosts start null, not as an empty array, so readers must allow for null.
      /// </summary>
      private string[] m_excludedHosts;
   }
}
