/*
 * Wraps a PdfSecurityHandler behind string, flag and enum accessors, and every getter and setter
 * forwards straight to that handler, so the scope keeps no copy of the values. The eight boolean
 * pairs each test or flip one FontStyle2 bit in the handler's permissions through Style and
 * SetStyle. Path, Name and Metrics go through ReadPath, ReadName and CurrentMetrics to reach the
 * handler's user password, owner password and algorithm. Suspend and Resume detach and restore the
 * handler, and IsReady reports whether one is attached and passes its own permission check.
 */
using LanriVia;
using System.IO;

namespace LanriVia
{
	internal class FontScope
	{
		private string primaryText;

		private string secondaryText;

		private PdfSecurityHandler handler;

		private ElementWalker walker;

		private PdfSecurityHandler savedHandler;

		/// <summary>
		/// Guards Suspend against running twice, so a second call cannot overwrite savedHandler
		/// with the null already placed in handler.
		/// </summary>
		private bool suspended;

		internal void Suspend()
		{
			if (!suspended)
			{
				savedHandler = handler;
				handler = null;
				suspended = true;
			}
		}

		internal void Resume()
		{
			if (suspended)
			{
				handler = savedHandler;
				suspended = false;
			}
		}

		/// <summary>
		/// Returns false while suspended or after SetFont has stored null; otherwise the handler's
		/// CheckPermissions decides.
		/// </summary>
		internal bool IsReady()
		{
			if (handler != null)
			{
				return handler.CheckPermissions();
			}
			return false;
		}

		public string Path()
		{
			return ReadPath();
		}

		public void SetPath(string value)
		{
			WritePath(value);
		}

		public string Name()
		{
			return ReadName();
		}

		public void SetName(string value)
		{
			WriteName(value);
		}

		public bool IsItalic()
		{
			return (Style() & FontStyle2.AllowAnnotations) != 0;
		}

		/// <summary>
		/// Read-modify-write on the shared flag set: OR adds AllowAnnotations, AND with its
		/// complement clears it, and all other bits pass through unchanged. The Set methods below
		/// follow the same pattern, each with its own flag.
		/// </summary>
		public void SetItalic(bool value)
		{
			if (value)
			{
				SetStyle(Style() | FontStyle2.AllowAnnotations);
			}
			else
			{
				SetStyle(Style() & ~FontStyle2.AllowAnnotations);
			}
		}

		public bool IsBold()
		{
			return (Style() & FontStyle2.AllowModify) != 0;
		}

		public void SetBold(bool value)
		{
			if (value)
			{
				SetStyle(Style() | FontStyle2.AllowModify);
			}
			else
			{
				SetStyle(Style() & ~FontStyle2.AllowModify);
			}
		}

		public bool IsUnderlined()
		{
			return (Style() & FontStyle2.AllowPrint) != 0;
		}

		public void SetUnderlined(bool value)
		{
			if (value)
			{
				SetStyle(Style() | FontStyle2.AllowPrint);
			}
			else
			{
				SetStyle(Style() & ~FontStyle2.AllowPrint);
			}
		}

		public bool IsStrikethrough()
		{
			return (Style() & FontStyle2.AllowHighQualityPrint) != 0;
		}

		public void SetStrikethrough(bool value)
		{
			if (value)
			{
				SetStyle(Style() | FontStyle2.AllowHighQualityPrint);
			}
			else
			{
				SetStyle(Style() & ~FontStyle2.AllowHighQualityPrint);
			}
		}

		public bool IsSubscript()
		{
			return (Style() & FontStyle2.AllowCopy) != 0;
		}

		public void SetSubscript(bool value)
		{
			if (value)
			{
				SetStyle(Style() | FontStyle2.AllowCopy);
			}
			else
			{
				SetStyle(Style() & ~FontStyle2.AllowCopy);
			}
		}

		public bool IsSuperscript()
		{
			return (Style() & FontStyle2.AllowAccessibility) != 0;
		}

		public void SetSuperscript(bool value)
		{
			if (value)
			{
				SetStyle(Style() | FontStyle2.AllowAccessibility);
			}
			else
			{
				SetStyle(Style() & ~FontStyle2.AllowAccessibility);
			}
		}

		public bool IsSmallCaps()
		{
			return (Style() & FontStyle2.AllowFillForms) != 0;
		}

		public void SetSmallCaps(bool value)
		{
			if (value)
			{
				SetStyle(Style() | FontStyle2.AllowFillForms);
			}
			else
			{
				SetStyle(Style() & ~FontStyle2.AllowFillForms);
			}
		}

		public bool IsAllCaps()
		{
			return (Style() & FontStyle2.AllowAssembly) != 0;
		}

		public void SetAllCaps(bool value)
		{
			if (value)
			{
				SetStyle(Style() | FontStyle2.AllowAssembly);
			}
			else
			{
				SetStyle(Style() & ~FontStyle2.AllowAssembly);
			}
		}

		public CipherAlgorithm Metrics()
		{
			return CurrentMetrics();
		}

		public void SetMetrics(CipherAlgorithm value)
		{
			SetCurrentMetrics(value);
		}

		public string ReadPath()
		{
			return handler.UserPassword();
		}

		public void WritePath(string value)
		{
			handler.SetUserPassword(value);
		}

		public string ReadName()
		{
			return handler.OwnerPassword();
		}

		public void WriteName(string value)
		{
			handler.SetOwnerPassword(value);
		}

		public FontStyle2 Style()
		{
			return handler.Permissions();
		}

		public void SetStyle(FontStyle2 value)
		{
			// Writes only when the flags differ, so setting a flag that is already on, or clearing
			// one that is already off, makes no SetPermissions call.
			if (handler.Permissions() != value)
			{
				handler.SetPermissions(value);
			}
		}

		internal PdfSecurityHandler Font()
		{
			return handler;
		}

		/// <summary>
		/// Replaces the handler outright; if the scope is suspended, a later Resume still puts
		/// savedHandler back over this value.
		/// </summary>
		internal void SetFont(PdfSecurityHandler value)
		{
			handler = value;
		}

		public CipherAlgorithm CurrentMetrics()
		{
			return handler.Algorithm();
		}

		public void SetCurrentMetrics(CipherAlgorithm value)
		{
			handler.SetAlgorithm(value);
		}

		public CryptFilterKind Layout()
		{
			return handler.CryptMethod();
		}

		public void SetLayout(CryptFilterKind value)
		{
			handler.SetCryptMethod(value);
		}

		/// <summary>
		/// Starts with a new handler, so the accessors can be used right after construction without
		/// calling SetFont.
		/// </summary>
		public FontScope(ElementWalker owner)
		{
			primaryText = string.Empty;
			secondaryText = string.Empty;
			handler = new PdfSecurityHandler();
			walker = owner;
		}
	}
}
