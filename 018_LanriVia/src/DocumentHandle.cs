namespace LanriVia
{
	internal class DocumentHandle
	{
		internal DocumentSource Source;

		private DocumentHandle()
		{
		}

		internal static DocumentHandle Create(DocumentSource source)
		{
			DocumentHandle handle = new DocumentHandle();
			handle.Source = source;
			return handle;
		}

		public void SetScale(float scale)
		{
			this.Source.SetScale(scale);
		}
	}

	internal class PageSettings
	{
		private System.Drawing.Color background = System.Drawing.Color.Empty;

		private float scale = 50f;

		private bool enabled;

		internal System.Collections.ArrayList Items = new System.Collections.ArrayList();

		private int lastIndex;

		private int pageCount;

		public bool IsEnabled()
		{
			return enabled;
		}

		public System.Drawing.Color Background()
		{
			return background;
		}

		public float Scale()
		{
			return scale;
		}

		public int Count()
		{
			return lastIndex + 1;
		}

		public int PageCount()
		{
			return pageCount;
		}
	}

	internal class TableSettings
	{
		private System.Drawing.Color background = System.Drawing.Color.Empty;

		private float padding = 50f;

		private bool enabled;

		internal System.Collections.ArrayList cells = new System.Collections.ArrayList();

		private int lastRowIndex;

		private int height;

		public bool IsEnabled()
		{
			return enabled;
		}

		public System.Drawing.Color Background()
		{
			return background;
		}

		public float Padding()
		{
			return padding;
		}

		public int RowCount()
		{
			return lastRowIndex + 1;
		}

		public int Height()
		{
			return height;
		}
	}

	internal class LicenseValidator
	{
		private string licenseKey;

		private string licenseName;

		private string[] products;

		private string version;

		private string signature;

		private bool loaded;

		private bool evaluationMode;

		public LicenseValidator(string licenseKey, string licenseName, string[] products, string version, string signature)
		{
			this.licenseKey = licenseKey;
			this.licenseName = licenseName;
			this.products = products;
			this.version = version;
			this.signature = signature;
		}

		public string Signature()
		{
			return signature;
		}

		public void IsLoaded(bool value)
		{
			this.loaded = value;
		}

		public LicenseInfo ReadLicense()
		{
			LicenseParser parser = new LicenseParser();
			LicenseInfo info = parser.Parse(this.licenseKey);
			bool found = false;
			string[] names = this.products;
			for (int i = 0; i < names.Length; i++)
			{
				if (info.Owner() == names[i])
				{
					found = true;
					break;
				}
			}
			if (!found)
			{
				throw new PdfFormatException(DradaVexPdf.PdfDocumentControl.DecryptString("\0\"““", 2));
			}
			int licensedMajor = GetMajorVersion(info.Version());
			int currentMajor = GetMajorVersion(this.version);
			if (licensedMajor < currentMajor && info.Level() != ProtectionLevel.Trial)
			{
				throw new PdfFormatException(DradaVexPdf.PdfDocumentControl.DecryptString("\0\"““", 2));
			}
			return info;
		}

		public bool IsValid()
		{
			if (this.evaluationMode)
			{
				return true;
			}
			if (this.loaded)
			{
				return false;
			}
			if (this.licenseKey == null)
			{
				return true;
			}
			if (this.licenseKey.Length == 0)
			{
				return true;
			}
			bool result = true;
			LicenseInfo info = this.ReadLicense();
			if (info.Access() == Restriction.Limited)
			{
				System.DateTime now = System.DateTime.Now;
				if (now.CompareTo(info.Expiry()) > 0)
				{
					throw new PdfFormatException(DradaVexPdf.PdfDocumentControl.DecryptString("鑔\0靖", 7));
				}
			}
			if (info.Level() != ProtectionLevel.Trial)
			{
				result = false;
			}
			return result;
		}

		private static int GetMajorVersion(string value)
		{
			int dot = value.IndexOf('.');
			if (dot >= 0)
			{
				return int.Parse(value.Substring(0, dot));
			}
			return int.Parse(value);
		}
	}

	internal class PayloadCodec
	{
		public static string DecodePayload(string text)
		{
			byte[] data = System.Convert.FromBase64String(StripPadding(text));
			byte[] result = new byte[data.Length - 1];
			byte seed = (byte)(data[0] ^ 0xBD);
			for (int i = 1; i < data.Length; i++)
			{
				result[i - 1] = (byte)(data[i] ^ 0xBD ^ seed);
			}
			return GetText(result);
		}

		private static string StripPadding(string text)
		{
			if (text == null)
			{
				return null;
			}
			int position = 8;
			while (position < text.Length - 1)
			{
				text = text.Remove(position, 1);
				position += 8;
			}
			return text;
		}

		private static string GetText(byte[] bytes)
		{
			System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
			return encoding.GetString(bytes);
		}
	}

	internal class LicenseParser
	{
		public LicenseInfo Parse(string license)
		{
			LicenseInfo result;
			try
			{
				string text = PayloadCodec.DecodePayload(license);
				result = LicenseInfo.Parse(text);
			}
			catch (System.Exception ex)
			{
				throw new PdfFormatException(string.Format(DradaVexPdf.PdfDocumentControl.DecryptString("텛肏膉爮", 18), license, ex.Message));
			}
			return result;
		}
	}

	internal class LicenseInfo
	{
		private ProtectionLevel level;

		private Restriction access;

		private string product;

		private string owner;

		private string version;

		private System.DateTime expiry = System.DateTime.MaxValue;

		public ProtectionLevel Level()
		{
			return level;
		}

		public void Level(ProtectionLevel value)
		{
			this.level = value;
		}

		public Restriction Access()
		{
			return access;
		}

		public void Access(Restriction value)
		{
			this.access = value;
		}

		public string Owner()
		{
			return owner;
		}

		public void Access(string value)
		{
			this.owner = value;
		}

		public void Product(string value)
		{
			this.product = value;
		}

		public string Version()
		{
			return version;
		}

		public void Version(string value)
		{
			this.version = value;
		}

		public System.DateTime Expiry()
		{
			return expiry;
		}

		public void Expiry(System.DateTime value)
		{
			this.expiry = value;
		}

		public override string ToString()
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(DradaVexPdf.PdfDocumentControl.DecryptString("\0鎓鏕頗鑙鑎颙鑙靘鑛鏚", 5));
			stringBuilder.Append(this.version);
			stringBuilder.Append(DradaVexPdf.PdfDocumentControl.DecryptString("鎘", 5));
			string value;
			if (this.level == ProtectionLevel.Trial)
			{
				value = DradaVexPdf.PdfDocumentControl.DecryptString("鎗靑鏈鎍鑖頙鎜頙鍡剅", 5);
			}
			else
			{
				value = DradaVexPdf.PdfDocumentControl.DecryptString("鑏颙鑂頙鑃頙", 5);
			}
			stringBuilder.Append(value);
			stringBuilder.Append(DradaVexPdf.PdfDocumentControl.DecryptString("鑂頙鑃頙", 5));
			stringBuilder.Append(this.owner);
			stringBuilder.Append(DradaVexPdf.PdfDocumentControl.DecryptString("鑂頙鑃頙", 5));
			stringBuilder.Append(this.product);
			stringBuilder.Append(DradaVexPdf.PdfDocumentControl.DecryptString("鑂頙鑃頙", 5));
			stringBuilder.Append(this.expiry.ToString(DradaVexPdf.PdfDocumentControl.DecryptString("静陑", 5)));
			return stringBuilder.ToString();
		}

		public static LicenseInfo Parse(string text)
		{
			string prefix = DradaVexPdf.PdfDocumentControl.DecryptString("览览航", 12);
			if (!text.StartsWith(prefix))
			{
				throw new PdfFormatException(DradaVexPdf.PdfDocumentControl.DecryptString("", 12));
			}
			text = text.Substring(DradaVexPdf.PdfDocumentControl.DecryptString("览览航", 12).Length);
			LicenseInfo info = new LicenseInfo();
			string[] parts = text.Split(new char[] { ' ' });
			info.Version(parts[0]);
			info.Level(parts[1] == DradaVexPdf.PdfDocumentControl.DecryptString("陽陓航", 12) ? ProtectionLevel.Trial : ProtectionLevel.Full);
			info.Access(parts[2]);
			info.Product(parts[3]);
			info.Expiry(System.DateTime.ParseExact(parts[4], DradaVexPdf.PdfDocumentControl.DecryptString("눞눐눈눔눮", 12), System.Globalization.CultureInfo.InvariantCulture));
			System.DateTime expiryDate = info.Expiry();
			bool unlimited = expiryDate.Year == System.DateTime.MaxValue.Year
				&& expiryDate.Month == System.DateTime.MaxValue.Month
				&& expiryDate.Day == System.DateTime.MaxValue.Day;
			info.Access(unlimited ? Restriction.Unlimited : Restriction.Limited);
			return info;
		}
	}
}
