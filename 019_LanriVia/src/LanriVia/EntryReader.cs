#pragma warning disable
using System;
using System.CodeDom.Compiler;
using System.Dynamic;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Security;

using DradaVexPdf;

namespace LanriVia
{
	internal class EntryReader
	{
		private string source;

		private string name;

		private string[] products;

		private string version;

		private string suffix;

		private bool neverExpires;

		private bool alwaysExpired;

		public EntryReader(string source, string name, string[] products, string version, string suffix)
		{
			this.source = source;
			this.name = name;
			this.products = products;
			this.version = version;
			this.suffix = suffix;
		}

		public string GetSource()
		{
			return source;
		}

		public void SetSource(string value)
		{
			source = value;
		}

		public string GetSuffix()
		{
			return suffix;
		}

		public LicenseEntry ReadEntry()
		{
			EntryParser parser = new EntryParser();
			LicenseEntry entry = parser.Parse(source);
			bool found = false;
			string[] allowed = products;
			for (int i = 0; i < allowed.Length; i++)
			{
				if (entry.GetProduct() == allowed[i])
				{
					found = true;
					break;
				}
			}
			if (!found)
			{
				throw new ParseException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
			}
			if (GetMajorVersion(entry.GetKey()) < GetMajorVersion(version) && entry.GetStatus() != ActivationStatus.Inactive)
			{
				throw new ParseException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
			}
			return entry;
		}

		public bool HasExpired()
		{
			if (alwaysExpired)
			{
				return true;
			}
			if (neverExpires)
			{
				return false;
			}
			if (source == null)
			{
				return true;
			}
			if (source.Length == 0)
			{
				return true;
			}
			LicenseEntry entry = ReadEntry();
			if (entry.GetLevel() == LicenseLevel.Limited)
			{
				DateTime now = DateTime.Now;
				if (now.CompareTo(entry.GetExpiry()) > 0)
				{
					throw new ParseException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
				}
			}
			return entry.GetStatus() == ActivationStatus.Inactive;
		}

		private static int GetMajorVersion(string value)
		{
			int dot = value.IndexOf('.');
			if (dot < 0)
			{
				return int.Parse(value);
			}
			return int.Parse(value.Substring(0, dot));
		}
	}
}
