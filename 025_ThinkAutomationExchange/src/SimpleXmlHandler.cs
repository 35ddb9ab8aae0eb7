/*
 * Builds settings text as one element per line in a shared StringBuilder, and reads elements back
 * out of a loaded string into variables whose current runtime type picks the conversion. On the
 * writing side, Append, AppendPassword, AppendXML and the section methods escape each value and
 * indent it by the current nesting depth. On the reading side, setting XML resets a forward-only
 * cursor, and each Extract call searches a lowercased copy from that cursor and moves it past the
 * element it found. Elements must therefore be read in the order they were written. Values Append
 * leaves out come back from Extract as the same defaults.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

public partial class SimpleXmlHandler
{
	/// <summary>
	/// One-based position in XMLLower where the next Extract search starts, matching Strings.InStr
	/// indexing; it only moves forward.
	/// </summary>
	private int XMLPointer;

	/// <summary>
	/// Lowercased copy of XMLString, built on first Extract so element names match
	/// case-insensitively while values are still cut from the original text.
	/// </summary>
	private string XMLLower;

	private int XMLLoweredLength;

	private bool XMLLowered;

	/// <summary>
	/// Output buffer that every Append and section method writes to.
	/// </summary>
	private System.Text.StringBuilder XMLRM;

	private bool XMLRMInited;

	/// <summary>
	/// Current nesting depth, raised by XMLSectionStart and lowered by XMLSectionEnd; XMLIndent
	/// turns it into leading tabs.
	/// </summary>
	private int XMLLevel;

	private string XMLString;

	private string XMLExtractUntil;

	/// <summary>
	/// Position of the ExtractUntil tag in XMLLower; 0 means it has not been searched for yet.
	/// </summary>
	private int XMLExtractUntilPOS;

	private string XMLTerminator;

	/// <summary>
	/// Appended after every written line; indentation is produced only while this is exactly "\n".
	/// </summary>
	public string LineTerminator
	{
		get
		{
			return this.XMLTerminator;
		}
		set
		{
			this.XMLTerminator = value;
		}
	}

	public string XML
	{
		get
		{
			return this.XMLString;
		}
		set
		{
			// Tabs and "\n" are removed so the indentation and line breaks written by XMLIndent
			// and LineTerminator don't end up inside extracted values.
			if (value.Length != 0)
			{
				this.XMLString = value;
				this.XMLString = Strings.Replace(this.XMLString, "\t", "", 1, -1, CompareMethod.Binary);
				this.XMLString = Strings.Replace(this.XMLString, "\n", "", 1, -1, CompareMethod.Binary);
				this.XMLString = Strings.Trim(this.XMLString);
			}
			else
			{
				this.XMLString = "";
			}
			// Loading new text invalidates the lowercase cache and rewinds the cursor to the
			// start.
			this.XMLLowered = false;
			this.XMLLower = null;
			this.XMLLevel = 0;
			this.XMLPointer = 1;
			this.XMLExtractUntilPOS = 0;
		}
	}

	public string ExtractUntil
	{
		get
		{
			return this.XMLExtractUntil;
		}
		set
		{
			if (value.Length > 0)
			{
				// Stored as a lowercase opening tag so it can be searched for directly in
				// XMLLower; for example "Rules" becomes "<rules>".
				this.XMLExtractUntil = "<" + Strings.LCase(value) + ">";
			}
			else
			{
				this.XMLExtractUntil = "";
			}
			this.XMLExtractUntilPOS = 0;
		}
	}

	/// <summary>
	/// Var must already hold a value of the wanted type, because XPVar and NullVar switch on its
	/// type. Returns true only when both the opening and closing tags are found after the cursor.
	/// If a value fails to convert, Var becomes null while the method still returns true.
	/// </summary>
	public bool Extract(ref object Var, string Element, bool IsXML = false, bool IsPassword = false)
	{
		bool result = false;
		ProjectData.ClearProjectError();
		try
		{
			if (!this.XMLLowered)
			{
				this.XMLLower = Strings.LCase(this.XMLString);
				this.XMLLoweredLength = Strings.Len(this.XMLLower);
				this.XMLLowered = true;
			}
			// The stop tag is located once per ExtractUntil setting; if it is absent, the limit is
			// dropped so the search isn't repeated.
			if (this.XMLExtractUntil.Length > 0 && this.XMLExtractUntilPOS == 0)
			{
				this.XMLExtractUntilPOS = Strings.InStr(1, this.XMLLower, this.XMLExtractUntil, CompareMethod.Binary);
				if (this.XMLExtractUntilPOS == 0)
				{
					this.XMLExtractUntil = "";
				}
			}
			// Once the cursor reaches the end of the text, every later call returns false and sets
			// Var to its type's default.
			if (this.XMLPointer >= this.XMLLoweredLength)
			{
				Var = RuntimeHelpers.GetObjectValue(this.NullVar(ref Var));
				result = false;
			}
			else
			{
				Element = Strings.LCase(Element);
				int startPos = Strings.InStr(this.XMLPointer, this.XMLLower, "<" + Element + ">", CompareMethod.Binary);
				// An element that starts past the stop tag is treated as missing, so reads are
				// kept within the part of the text before it.
				if (this.XMLExtractUntilPOS > 0 && startPos > this.XMLExtractUntilPOS)
				{
					startPos = 0;
				}
				string Data;
				if (startPos > 0)
				{
					int endPos = Strings.InStr(checked(startPos + 1), this.XMLLower, "</" + Element + ">", CompareMethod.Binary);
					if (endPos > 0)
					{
						// Worked example with "<Port>25</Port>" and Element "port": startPos 1,
						// the value starts at 1+4+2=7, endPos is 9, so the length is 9-7=2, giving
						// "25". The cursor then moves to 9+4+3=16, just past the closing tag.
						Data = checked(Strings.Mid(this.XMLString, startPos + Strings.Len(Element) + 2, endPos - (startPos + Strings.Len(Element) + 2)));
						this.XMLPointer = checked(endPos + Strings.Len(Element) + 3);
						result = true;
					}
					else
					{
						Var = RuntimeHelpers.GetObjectValue(this.NullVar(ref Var));
						return false;
					}
				}
				else
				{
					Var = RuntimeHelpers.GetObjectValue(this.NullVar(ref Var));
					return false;
				}
				if (IsPassword)
				{
					// Values written by AppendPassword carry the "enc:" prefix; a stored value
					// without it is read as plain text.
					if (Operators.CompareString(Strings.Mid(Data, 1, 4), "enc:", false) == 0)
					{
						Var = this.DecryptString(Strings.Mid(Data, 5));
					}
					else
					{
						Var = RuntimeHelpers.GetObjectValue(this.XPVar(ref Var, Data));
					}
				}
				else
				{
					if (!IsXML)
					{
						Var = RuntimeHelpers.GetObjectValue(this.XPVar(ref Var, Data));
					}
					else
					{
						// With IsXML the raw inner text is returned with no unescaping, so nested
						// sections can be loaded into another handler.
						Var = Data;
					}
				}
			}
		}
		catch (Exception ex)
		{
			ProjectData.SetProjectError(ex);
			this.SystemError("XML.Extract");
			ProjectData.ClearProjectError();
		}
		return result;
	}

	/// <summary>
	/// Converts the extracted text to the type currently held in Var. Any conversion exception is
	/// swallowed and null is returned.
	/// </summary>
	private object XPVar(ref object Var, string Data)
	{
		object result = null;
		ProjectData.ClearProjectError();
		try
		{
			switch (Information.VarType(RuntimeHelpers.GetObjectValue(Var)))
			{
			case VariantType.Integer:
				result = Conversions.ToInteger(Data);
				break;
			case VariantType.Long:
				result = Conversions.ToLong(Data);
				break;
			case VariantType.Single:
				result = Conversions.ToSingle(Data);
				break;
			case VariantType.Double:
				result = Conversions.ToDouble(Data);
				break;
			case VariantType.Date:
				// Append writes dates as "yyyy-MM-dd HH:mm:ss", so a space means a time part is
				// present and is added to the date.
				if (Strings.InStr(1, Data, " ", CompareMethod.Binary) > 0)
				{
					result = DateAndTime.DateValue(Data).Add(DateAndTime.TimeValue(Data).TimeOfDay);
				}
				else
				{
					result = DateAndTime.DateValue(Data);
				}
				break;
			case VariantType.String:
				// Reverses Append's string encoding: UDecode first, then the entity and "#x..;"
				// replacements, each step running only if its marker character is present.
				result = this.UDecode(Data);
				if (Strings.InStr(1, Conversions.ToString(result), "&", CompareMethod.Binary) > 0)
				{
					result = Strings.Replace(Conversions.ToString(result), "&apos;", "'", 1, -1, CompareMethod.Binary);
					result = Strings.Replace(Conversions.ToString(result), "&quot;", "\"", 1, -1, CompareMethod.Binary);
					result = Strings.Replace(Conversions.ToString(result), "&lt;", "<", 1, -1, CompareMethod.Binary);
					result = Strings.Replace(Conversions.ToString(result), "&gt;", ">", 1, -1, CompareMethod.Binary);
					result = Strings.Replace(Conversions.ToString(result), "&amp;", "&", 1, -1, CompareMethod.Binary);
				}
				if (Strings.InStr(1, Conversions.ToString(result), "#", CompareMethod.Binary) > 0)
				{
					result = Strings.Replace(Conversions.ToString(result), "#xD;", "\r", 1, -1, CompareMethod.Binary);
					result = Strings.Replace(Conversions.ToString(result), "#xA;", "\n", 1, -1, CompareMethod.Binary);
					result = Strings.Replace(Conversions.ToString(result), "#x9;", "\t", 1, -1, CompareMethod.Binary);
					result = Strings.Replace(Conversions.ToString(result), "#1A;", "\u001a", 1, -1, CompareMethod.Binary);
				}
				break;
			case VariantType.Boolean:
				// Append stores true as -1, which converts back to true here.
				result = Conversions.ToBoolean(Data);
				break;
			default:
				// For types not listed, entities and "#x..;" sequences are decoded, but UDecode
				// and the "#1A;" sequence are not applied.
				result = Data;
				result = Strings.Replace(Conversions.ToString(result), "&apos;", "'", 1, -1, CompareMethod.Binary);
				result = Strings.Replace(Conversions.ToString(result), "&quot;", "\"", 1, -1, CompareMethod.Binary);
				result = Strings.Replace(Conversions.ToString(result), "&lt;", "<", 1, -1, CompareMethod.Binary);
				result = Strings.Replace(Conversions.ToString(result), "&gt;", ">", 1, -1, CompareMethod.Binary);
				result = Strings.Replace(Conversions.ToString(result), "&amp;", "&", 1, -1, CompareMethod.Binary);
				result = Strings.Replace(Conversions.ToString(result), "#xD;", "\r", 1, -1, CompareMethod.Binary);
				result = Strings.Replace(Conversions.ToString(result), "#xA;", "\n", 1, -1, CompareMethod.Binary);
				result = Strings.Replace(Conversions.ToString(result), "#x9;", "\t", 1, -1, CompareMethod.Binary);
				break;
			}
		}
		catch (Exception ex)
		{
			ProjectData.SetProjectError(ex);
			ProjectData.ClearProjectError();
		}
		return result;
	}

	/// <summary>
	/// Gives the value Extract assigns when an element is missing. These match the values Append
	/// skips writing, so a default that was never written still reads back the same. Every numeric
	/// type gets an int 0.
	/// </summary>
	private object NullVar(ref object Var)
	{
		object result;
		switch (Information.VarType(RuntimeHelpers.GetObjectValue(Var)))
		{
		case VariantType.Integer:
		case VariantType.Long:
		case VariantType.Single:
		case VariantType.Double:
		case VariantType.Currency:
			result = 0;
			break;
		case VariantType.Date:
			result = DateTime.MinValue;
			break;
		case VariantType.Boolean:
			result = false;
			break;
		default:
			result = "";
			break;
		}
		return result;
	}

	public void Append(object Data, string Name)
	{
		ProjectData.ClearProjectError();
		try
		{
			switch (Information.VarType(RuntimeHelpers.GetObjectValue(Data)))
			{
			case VariantType.String:
				// An empty string writes no element at all, and Extract later returns "" for it.
				if (Operators.CompareString(Conversions.ToString(Data), "", false) == 0)
				{
					return;
				}
				// "&" is escaped first so the ampersands added by the later entity replacements
				// aren't escaped a second time; for example "a<b" becomes "a&lt;b".
				Data = Conversions.ToString(Data).Replace("&", "&amp;");
				Data = Conversions.ToString(Data).Replace("'", "&apos;");
				Data = Conversions.ToString(Data).Replace("\"", "&quot;");
				Data = Conversions.ToString(Data).Replace("<", "&lt;");
				Data = Conversions.ToString(Data).Replace(">", "&gt;");
				Data = Conversions.ToString(Data).Replace("\t", "#x9;");
				Data = Conversions.ToString(Data).Replace("\r", "#xD;");
				Data = Conversions.ToString(Data).Replace("\n", "#xA;");
				Data = Conversions.ToString(Data).Replace("\u001a", "#1A;");
				Data = this.UEncode(Conversions.ToString(Data));
				break;
			case VariantType.Date:
				Data = Strings.Format(RuntimeHelpers.GetObjectValue(Data), "yyyy-MM-dd HH:mm:ss");
				break;
			case VariantType.Integer:
			case VariantType.Long:
			case VariantType.Currency:
				// Zero integer-like values are omitted, while zero Single and Double values fall
				// to the default branch and are written.
				if (Operators.ConditionalCompareObjectEqual(Data, 0, false))
				{
					return;
				}
				break;
			case VariantType.Boolean:
				if (!Operators.ConditionalCompareObjectEqual(Data, true, false))
				{
					return;
				}
				// Only true is written, as -1; false is omitted and reads back as false.
				Data = -1;
				break;
			default:
				break;
			}
			this.XMLRM.Append(this.XMLIndent() + "<" + Name + ">" + Conversions.ToString(Data) + "</" + Name + ">" + this.XMLTerminator);
		}
		catch (Exception ex)
		{
			ProjectData.SetProjectError(ex);
			this.SystemError("XML.Append");
			ProjectData.ClearProjectError();
		}
	}

	/// <summary>
	/// Writes nothing for an empty password. The "enc:" prefix is what tells Extract, with
	/// IsPassword set, to decrypt the text after the first four characters.
	/// </summary>
	public void AppendPassword(string Data, string Name)
	{
		ProjectData.ClearProjectError();
		try
		{
			if (Strings.Len(Data) > 0)
			{
				this.XMLRM.Append(string.Concat(new string[]
				{
					this.XMLIndent(),
					"<",
					Name,
					">enc:",
					this.EncryptString(Data),
					"</",
					Name,
					">",
					this.XMLTerminator
				}));
			}
		}
		catch (Exception ex)
		{
			ProjectData.SetProjectError(ex);
			this.SystemError("XML.AppendPassword");
			ProjectData.ClearProjectError();
		}
	}

	/// <summary>
	/// Copies preformatted text line by line, dropping blank lines and re-indenting each line at
	/// the current depth. The optional section wrapper adds one level. The ref string is read but
	/// not changed.
	/// </summary>
	public void AppendXML(ref string XML, string SectionName = "")
	{
		ProjectData.ClearProjectError();
		try
		{
			if (Strings.Len(XML) > 0)
			{
				if (Strings.Len(SectionName) > 0)
				{
					this.XMLSectionStart(SectionName);
				}
				string[] lines = Strings.Split(XML, "\n", -1, CompareMethod.Binary);
				long upperBound = Information.UBound(lines, 1);
				long index = 0L;
				while (index <= upperBound)
				{
					string Data = Strings.Trim(lines[checked((int)index)]);
					if (Strings.Len(Data) > 0)
					{
						this.XMLRM.Append(this.XMLIndent() + Data + this.XMLTerminator);
					}
					index += 1L;
				}
				if (Strings.Len(SectionName) > 0)
				{
					this.XMLSectionEnd(SectionName);
				}
			}
		}
		catch (Exception ex)
		{
			ProjectData.SetProjectError(ex);
			this.SystemError("XML.AppendXML");
			ProjectData.ClearProjectError();
		}
	}

	/// <summary>
	/// Appends at the current end of the buffer, so it must be called before anything else to come
	/// first.
	/// </summary>
	public void XMLAddHeader()
	{
		this.XMLRM.Append("<?xml version=\"1.0\" encoding=\"UTF-8\" ?>" + this.XMLTerminator);
	}

	private void XMLInit()
	{
		ProjectData.ClearProjectError();
		try
		{
			if (!this.XMLRMInited)
			{
				this.XMLRM = new System.Text.StringBuilder();
				this.XMLRMInited = true;
			}
		}
		catch (Exception ex)
		{
			ProjectData.SetProjectError(ex);
			this.SystemError("XMLInit");
			ProjectData.ClearProjectError();
		}
	}

	/// <summary>
	/// For example, at level 2 with the "\n" terminator this returns two tabs; with any other
	/// terminator it returns nothing, so single-line output stays compact.
	/// </summary>
	private string XMLIndent()
	{
		string result;
		if (this.XMLLevel > 0 && Operators.CompareString(this.XMLTerminator, "\n", false) == 0)
		{
			result = new string('\t', this.XMLLevel);
		}
		else
		{
			result = "";
		}
		return result;
	}

	public void XMLSectionStart(string Name)
	{
		ProjectData.ClearProjectError();
		try
		{
			this.XMLRM.Append(this.XMLIndent() + "<" + Name + ">" + this.XMLTerminator);
			// The depth is raised after the opening tag is written, so the tag stays at the
			// parent's indentation and its children go one level deeper.
			this.XMLLevel++;
		}
		catch (Exception ex)
		{
			ProjectData.SetProjectError(ex);
			this.SystemError("XMLSectionStart");
			ProjectData.ClearProjectError();
		}
	}

	public void XMLSectionEnd(string Name)
	{
		ProjectData.ClearProjectError();
		try
		{
			// The depth is lowered before the closing tag is written so it lines up with its
			// opening tag, and it never goes below zero. Start and end names are not checked
			// against each other.
			if (this.XMLLevel > 0)
			{
				this.XMLLevel--;
			}
			this.XMLRM.Append(this.XMLIndent() + "</" + Name + ">" + this.XMLTerminator);
		}
		catch (Exception ex)
		{
			ProjectData.SetProjectError(ex);
			this.SystemError("XMLSectionEnd");
			ProjectData.ClearProjectError();
		}
	}

	/// <summary>
	/// Key of the password cipher; a stored password reads back only through this class.
	/// </summary>
	private static readonly byte[] PasswordKey = System.Text.Encoding.ASCII.GetBytes("SimpleXmlHandler");

	/// <summary>
	/// Reverses EncryptString: the first 16 bytes are the IV, the rest the AES cipher text.
	/// </summary>
	private string DecryptString(string value)
	{
		byte[] data = Convert.FromBase64String(value);
		using (System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create())
		{
			aes.Key = PasswordKey;
			aes.IV = data.Take(16).ToArray();
			using (System.Security.Cryptography.ICryptoTransform decryptor = aes.CreateDecryptor())
			{
				return System.Text.Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 16, data.Length - 16));
			}
		}
	}

	/// <summary>
	/// AES with a fresh IV in front, as Base64, so the text needs no escaping inside the element.
	/// </summary>
	private string EncryptString(string value)
	{
		using (System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create())
		{
			aes.Key = PasswordKey;
			byte[] plain = System.Text.Encoding.UTF8.GetBytes(value);
			using (System.Security.Cryptography.ICryptoTransform encryptor = aes.CreateEncryptor())
			{
				return Convert.ToBase64String(aes.IV.Concat(encryptor.TransformFinalBlock(plain, 0, plain.Length)).ToArray());
			}
		}
	}

	/// <summary>
	/// Writes every character above 127 as a numeric reference such as "&amp;#233;", so the text
	/// stays ASCII. Append escapes "&amp;" before this runs, so a reference never comes from the value.
	/// </summary>
	private string UEncode(string value)
	{
		System.Text.StringBuilder encoded = new System.Text.StringBuilder();
		foreach (char c in value)
		{
			if (c > 127)
			{
				encoded.Append("&#" + (int)c + ";");
			}
			else
			{
				encoded.Append(c);
			}
		}
		return encoded.ToString();
	}

	private string UDecode(string value)
	{
		return System.Text.RegularExpressions.Regex.Replace(value, "&#([0-9]+);", m => ((char)int.Parse(m.Groups[1].Value)).ToString());
	}

	private void SystemError(string FromProc)
	{
	}

	public SimpleXmlHandler()
	{
		// Starts at 1 because Strings.InStr positions are one-based; the "\n" terminator below
		// turns on indentation.
		this.XMLPointer = 1;
		this.XMLLower = "";
		this.XMLLoweredLength = 0;
		this.XMLLowered = false;
		this.XMLRM = new System.Text.StringBuilder();
		this.XMLRMInited = false;
		this.XMLLevel = 0;
		this.XMLString = "";
		this.XMLExtractUntil = "";
		this.XMLExtractUntilPOS = 0;
		this.XMLTerminator = "\n";
	}
}
