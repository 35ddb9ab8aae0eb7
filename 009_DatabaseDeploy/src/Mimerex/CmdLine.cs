/*
 * Parses command-line switches into parameters registered under integer ids. AddParam must
 * register each name and id before Parse runs. Parse accepts switches starting with '-' or '/',
 * matched by name without regard to case. Each switch takes at most the single token after it as
 * its value. Callers then read presence and value through the indexer or the helper methods.
 */
using System;
using System.Collections.Generic;

namespace Mimerex
{
	public class CmdLine : IDisposable
	{
		/// <summary>
		/// parameters
		/// </summary>
		private Dictionary<int, CmdLineParameter> _cmdLineParams = new Dictionary<int, CmdLineParameter>();

		public CmdLine()
		{

		}

		/// <summary>
		/// add required command line parameter
		/// </summary>
		public void AddParam(string param, int cmd)
		{
			// Rejects a second registration that reuses either the id or the exact name, by
			// throwing InvalidOperationException.
			foreach (KeyValuePair<int, CmdLineParameter> entry in _cmdLineParams)
			{
				if (entry.Key == cmd || entry.Value.Name.CompareTo(param) == 0)
					throw new InvalidOperationException();
			}

			CmdLineParameter p = new CmdLineParameter();
			p.Name = param;
			_cmdLineParams.Add(cmd, p);
		}

		public void Parse(string[] cmdline)
		{
			CmdLineParameter currentParam = null;
			foreach (string s in cmdline)
			{
				if ((s.Length > 0))
				{
					if ((s[0] == '-' || s[0] == '/'))
					{
						bool found = false;
						// Any token starting with '-' or '/' is treated as a switch name, so such
						// a token can never be a value. For example, "/conn" matches the
						// registered name "conn".
						string name = s.Substring(1).ToLower();
						foreach (CmdLineParameter p in _cmdLineParams.Values)
						{
							if (name.Equals(p.Name.ToLower()))
							{
								// A switch given twice throws, even if the first occurrence had no
								// value.
								if (p.IsPresent)
									throw new CmdLineException(string.Format("Error: multiple definition of '{0}'", name));
								p.IsPresent = true;
								currentParam = p;
								found = true;
								break;
							}
						}
						if (!found)
						{
							throw new CmdLineException(string.Format("Error: unknown parameter '{0}'", name));
						}
						continue;
					}
				}

				// A non-switch token binds to the switch just before it and clears it. For
				// example, "/langid 1 2" binds "1" and then throws for the unbound "2". A token
				// with no preceding switch also throws.
				if (currentParam != null)
				{
					currentParam.Value = s;
					currentParam = null;
				}
				else
					throw new CmdLineException(string.Format("Error: unbound value '{0}'", s));
			}
		}

		public bool IsPresent(int cmd)
		{
			return _cmdLineParams[cmd].IsPresent;
		}

		public string GetStringValue(int cmd)
		{
			return _cmdLineParams[cmd].Value;
		}

		public CmdLineParameter this[int cmd]
		{
			// The Dictionary lookup throws KeyNotFoundException for an id that was never
			// registered.
			get { return _cmdLineParams[cmd]; }
		}

		#region IDisposable Members

		public void Dispose()
		{

		}

		#endregion

		public class CmdLineParameter
		{
			internal CmdLineParameter()
			{
			}

			/// <summary>
			/// parameter name
			/// </summary>
			public virtual string Name { get; set; }

			/// <summary>
			/// is it present
			/// </summary>
			public virtual bool IsPresent { get; set; } = false;

			/// <summary>
			/// internal optional check of supported values
			/// </summary>
			public virtual bool CheckValues()
			{
				return true;
			}

			/// <summary>
			/// parameter value (can be null)
			/// </summary>
			public virtual string Value { get; set; } = null;
		}
	}

	public class CmdLineException : Exception
	{
		public CmdLineException(string message, Exception innerException)
			: base(message, innerException) { }

		public CmdLineException(string message) : base(message) { }

		public CmdLineException() { }

	}
}
