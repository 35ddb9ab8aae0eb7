/*
 * Checks a license string held in name: LoadLicense decodes it to a PageStamp, requires the
 * stamp's title to be in the allowed list and compares its version with the product version, and
 * IsValid adds the unlock and block overrides, the expiry date and a final flag test.
 */
using System;

namespace LanriVia
{
	internal class TrialChecker
	{
		private string name;

		private string extraData;

		private string[] allowedTitles;

		private string version;

		private string owner;

		private bool isBlocked;

		private bool isUnlocked;

		public TrialChecker(string name, string extraData, string[] allowedTitles, string version, string owner)
		{
			this.name = name;
			this.extraData = extraData;
			this.allowedTitles = allowedTitles;
			this.version = version;
			this.owner = owner;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public string GetName()
		{
			return this.name;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void SetName(string value)
		{
			this.name = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public string GetOwner()
		{
			return this.owner;
		}

		public PageStamp LoadLicense()
		{
			LicenseLoader loader = new LicenseLoader();
			PageStamp stamp = loader.Load(this.name);
			bool found = false;
			string[] titles = this.allowedTitles;
			// A null allowedTitles array throws here, and an empty one rejects every license.
			for (int index = 0; index < titles.Length; index++)
			{
				if (stamp.Title() == titles[index])
				{
					found = true;
					break;
				}
			}
			if (!found)
			{
				throw new LicenseException(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
			}
			// Example: stamp version "5.1" against product "4.9" gives 5 >= 4 and passes; an older
			// stamp passes only when its flag is zero.
			if (TrialChecker.ParseMajorVersion(stamp.Name()) >= TrialChecker.ParseMajorVersion(this.version))
			{
				return stamp;
			}
			if (stamp.Flag() == 0)
			{
				return stamp;
			}
			throw new LicenseException(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
		}

		public bool IsValid()
		{
			// Unlocked is checked before blocked, so it wins when both are set; a null or empty
			// license string counts as valid.
			if (this.isUnlocked)
			{
				return true;
			}
			if (this.isBlocked)
			{
				return false;
			}
			if (this.name == null)
			{
				return true;
			}
			if (this.name.Length == 0)
			{
				return true;
			}
			bool result = true;
			PageStamp stamp = this.LoadLicense();
			if (stamp.Mode() == CacheLifetime.Limited)
			{
				DateTime now = DateTime.Now;
				// A Limited stamp is rejected by exception once the local time is past the stamp's
				// date.
				if (now.CompareTo(stamp.IssueDate()) > 0)
				{
					throw new LicenseException(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
				}
			}
			if (stamp.Flag() != 0)
			{
				result = false;
			}
			return result;
		}

		private static int ParseMajorVersion(string value)
		{
			// Only the text before the first dot is parsed, so "3.2.1" yields 3, and non-numeric
			// text throws FormatException.
			int dotIndex = value.IndexOf('.');
			if (dotIndex < 0)
			{
				return int.Parse(value);
			}
			return int.Parse(value.Substring(0, dotIndex));
		}
	}
}
