#pragma warning disable
using System;
using System.CodeDom.Compiler;
using System.Dynamic;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Security;
using System.Text;

using DradaVexPdf;

namespace LanriVia
{
	internal class LicenseEntry
	{
		private ActivationStatus status;

		private LicenseLevel level;

		private string owner;

		private string product;

		private string key;

		private DateTime expiry = DateTime.MaxValue;

		public ActivationStatus GetStatus()
		{
			return status;
		}

		public void SetStatus(ActivationStatus value)
		{
			status = value;
		}

		public LicenseLevel GetLevel()
		{
			return level;
		}

		public void SetLevel(LicenseLevel value)
		{
			level = value;
		}

		public string GetProduct()
		{
			return product;
		}

		public void SetProduct(string value)
		{
			product = value;
		}

		public void SetOwner(string value)
		{
			owner = value;
		}

		public string GetKey()
		{
			return key;
		}

		public void SetKey(string value)
		{
			key = value;
		}

		public DateTime GetExpiry()
		{
			return expiry;
		}

		public void SetExpiry(DateTime value)
		{
			expiry = value;
		}

		public override string ToString()
		{
			StringBuilder builder = new StringBuilder(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
			builder.Append(key);
			builder.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
			builder.Append(status == ActivationStatus.Inactive ? RepeatingCanvasInPdfPageEventParams.DecodeString("", 3) : RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
			builder.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
			builder.Append(product);
			builder.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
			builder.Append(owner);
			builder.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
			builder.Append(expiry.ToString(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3)));
			return builder.ToString();
		}

		public static LicenseEntry Parse(string value)
		{
			string prefix = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);
			if (!value.StartsWith(prefix))
			{
				throw new ParseException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
			}
			value = value.Substring(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19).Length);
			LicenseEntry entry = new LicenseEntry();
			string[] parts = value.Split(new char[] { ' ' });
			entry.SetKey(parts[0]);
			entry.SetStatus(parts[1] == RepeatingCanvasInPdfPageEventParams.DecodeString("", 19) ? ActivationStatus.Inactive : ActivationStatus.Active);
			entry.SetProduct(parts[2]);
			entry.SetOwner(parts[3]);
			entry.SetExpiry(DateTime.ParseExact(parts[4], RepeatingCanvasInPdfPageEventParams.DecodeString("", 19), CultureInfo.InvariantCulture));
			DateTime entryExpiry = entry.GetExpiry();
			DateTime max = DateTime.MaxValue;
			bool unlimited = entryExpiry.Year == max.Year && entryExpiry.Month == max.Month && entryExpiry.Day == max.Day;
			entry.SetLevel(unlimited ? LicenseLevel.Unlimited : LicenseLevel.Limited);
			return entry;
		}
	}
}
