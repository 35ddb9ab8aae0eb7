/*
 * Reserves space in a PDF dictionary for a signature while the document is written, then fills
 * that space in once writing finishes. The constructor registers OnDocumentWritten as a write
 * callback. jx writes the base entries, then a zero-filled placeholder and a reserved text region,
 * and records their offsets in the three int fields. The callback writes four offsets and lengths
 * into the reserved region, signs the bytes on either side of the placeholder, and writes the
 * result over the placeholder.
 */
using System;
namespace LanriVia
{
	internal class DocumentSerializer : PdfDictionary
	{
		private PageInfo signatureInfo;

		/// <summary>
		/// These offsets are set by jx and read by OnDocumentWritten, so jx must run before the
		/// callback fires.
		/// </summary>
		private int contentsStart;

		private int contentsEnd;

		private int byteRangePosition;

		public DocumentSerializer(PdfDocument2 document, PageInfo info)
		{
			PdfDictionary permissions;
			if (document == null)
			{
				throw new Exception("");
			}
			if (info != null)
			{
				signatureInfo = info;
				// When ᝋ() is true, the document also gets a dictionary holding this object, and
				// AddRequiredEntries adds the list built by AddReference.
				if (info.ᝋ())
				{
					permissions = new PdfDictionary();
					permissions.Add("", new ContentElement(this));
					document.mr().jp("", permissions);
				}
				document.mf(new WriteCallback(this.OnDocumentWritten));
				return;
			}
			throw new Exception("");
		}

		public override void WriteObject(FilteredStreamWriter writer)
		{
			if (writer == null)
			{
				throw new Exception("");
			}
			// Entries are added at write time, so the signing date is the local time when
			// WriteObject runs.
			this.AddRequiredEntries();
			this.AddOptionalEntries();
			base.WriteObject(writer);
		}

		internal override void jx(FilteredStreamWriter writer)
		{
			if (writer == null)
			{
				throw new Exception("");
			}
			base.jx(writer);
			// The placeholders follow the base entries and their offsets are measured from the
			// output at this point, so reordering these calls shifts what OnDocumentWritten
			// patches.
			this.WriteContentsPlaceholder(writer);
			this.WriteByteRangePlaceholder(writer);
		}

		private void AddRequiredEntries()
		{
			if (signatureInfo.ᝋ())
			{
				this.AddReference();
			}
			AddTypeEntry();
			AddFilterEntry();
			AddSignerName();
			AddSigningDate();
			AddSubFilterEntry();
			this.AddExtraNameEntry();
		}

		private void AddOptionalEntries()
		{
			AddReason();
			this.AddLocation();
			AddContactInfo();
		}

		private void AddLocation()
		{
			PdfString value;
			// Each optional entry, here and in AddContactInfo and AddReason, is skipped when its
			// source is null.
			if (signatureInfo.ᝂ() != null)
			{
				value = new PdfString(signatureInfo.ᝂ());
				jp("", value);
			}
		}

		private void AddContactInfo()
		{
			PdfString value;
			if (signatureInfo.ᝄ() != null)
			{
				value = new PdfString(signatureInfo.ᝄ());
				jp("", value);
			}
		}

		private void AddTypeEntry()
		{
			TextElement key;
			TextElement value;
			key = jy("");
			value = jy("");
			this.ᜰ(key, value);
		}

		private void AddSignerName()
		{
			PdfString value;
			value = new PdfString(signatureInfo.ᝈ().ke());
			jp("", value);
		}

		private void AddSigningDate()
		{
			DateValue value;
			value = new DateValue(System.DateTime.Now);
			jp("", value);
		}

		private void AddReason()
		{
			PdfString value;
			if (signatureInfo.ᝆ() != null)
			{
				value = new PdfString(signatureInfo.ᝆ());
				jp("", value);
			}
		}

		private void AddFilterEntry()
		{
			TextElement key;
			TextElement value;
			key = jy("");
			value = jy("");
			this.ᜰ(key, value);
		}

		private void AddSubFilterEntry()
		{
			TextElement key;
			TextElement value;
			key = jy("");
			value = jy("");
			this.ᜰ(key, value);
		}

		private void AddExtraNameEntry()
		{
			TextElement key;
			TextElement value;
			key = jy("");
			value = jy("");
			this.ᜰ(key, value);
		}

		private void WriteContentsPlaceholder(FilteredStreamWriter writer)
		{
			byte[] placeholder;
			writer.WriteText("");
			contentsStart = (int)writer.ᜊ().Length;
			// The size is twice the ᜇ() value plus two, so a ᜇ() of 100 reserves 202 zero bytes
			// between contentsStart and contentsEnd.
			placeholder = new byte[(int)((CertificateHandle)signatureInfo.ᝈ()).ᜇ() * 2 + 2];
			writer.WriteBytes(placeholder);
			contentsEnd = (int)writer.ᜊ().Length;
			writer.WriteText("");
		}

		private void WriteByteRangePlaceholder(FilteredStreamWriter writer)
		{
			writer.WriteText("");
			// The 32 pieces of text written below hold space that OnDocumentWritten later
			// overwrites in place, starting here.
			byteRangePosition = (int)writer.ᜋ();
			for (int i = 0; i < 32; i++)
			{
				writer.WriteText("");
			}
			writer.WriteText("");
		}

		private void OnDocumentWritten(object sender, ActionCompletedEventArgs e)
		{
			if (sender == null)
			{
				throw new Exception("");
			}
			if (e != null)
			{
				byte[] firstPart = new byte[contentsStart];
				// With ᜋ() at 5000 and contentsEnd at 1702, the second part is 3298 bytes.
				int secondLength = (int)e.GetAction().ᜋ() - contentsEnd;
				byte[] secondPart = new byte[secondLength];
				string firstOffsetText = "";
				string firstLengthText = contentsStart.ToString() + "";
				string secondOffsetText = contentsEnd.ToString() + "";
				string secondLengthText = secondLength.ToString();
				// Each WriteAt returns the position just after its text, so the four values are
				// written one after another.
				int position = this.WriteAt(e.GetAction(), firstOffsetText, byteRangePosition);
				position = this.WriteAt(e.GetAction(), firstLengthText, position);
				position = this.WriteAt(e.GetAction(), secondOffsetText, position);
				this.WriteAt(e.GetAction(), secondLengthText, position);
				e.GetAction().MoveTo(0L);
				// The reads happen after the offsets are patched, so the signed bytes include the
				// final values but not the placeholder.
				e.GetAction().ᜊ().Read(firstPart, 0, firstPart.Length);
				e.GetAction().MoveTo(contentsEnd);
				e.GetAction().ᜊ().Read(secondPart, 0, secondPart.Length);
				byte[][] parts = new byte[][]
				{
					firstPart,
					secondPart
				};
				byte[] signature = ((CertificateHandle)signatureInfo.ᝈ()).ᜆ(parts);
				// A null or empty result throws instead of leaving the placeholder zero-filled.
				if (signature == null || signature.Length == 0)
				{
					throw new Exception("");
				}
				PdfString contents = new PdfString(signature);
				contents.IsParsed = false;
				e.GetAction().MoveTo(contentsStart);
				e.GetAction().WriteBytes(contents.Serialize(e.GetAction().ᜇ()));
				return;
			}
			throw new Exception("");
		}

		private int WriteAt(FilteredStreamWriter writer, string text, int position)
		{
			byte[] bytes = System.Text.Encoding.ASCII.GetBytes(text);
			writer.MoveTo((long)position);
			writer.ᜊ().Write(bytes, 0, bytes.Length);
			// The position advances by the character count, which equals the byte count because
			// ASCII encodes one byte per character.
			return position + text.Length;
		}

		private void AddReference()
		{
			PdfDictionary transformParams = new PdfDictionary();
			PdfDictionary reference = new PdfDictionary();
			ElementList references = new ElementList();
			transformParams.Add(jy(""), jy(""));
			// The ᝍ() value is stored as an integer inside the transform parameters of the single
			// reference dictionary.
			int permission = (int)signatureInfo.ᝍ();
			transformParams.Add(jy(""), new IntegerElement((long)permission));
			transformParams.Add("", jy(""));
			reference.Add(jy(""), jy(""));
			reference.Add("", jy(""));
			reference.Add(jy(""), transformParams);
			references.Add(reference);
			this.ᜰ(jy(""), references);
		}
	}
}
