/*
 * Turns each entry in a section's collection into an interactive PDF form field, placed on the
 * page and in the box the entry names. CreateFormFields reads each entry's tag and attributes into
 * local values. It then picks a font size, either from an attribute or from the box height, and
 * dispatches by tag and input type to one Add helper per field kind. Each helper builds its field
 * through document.Form and hands the field's Style (when that member's ᜁ() is true) and then the
 * field itself to the matching AutoPdfForm member. Each helper then names the field, using the
 * given name or one from UniqueName. Two tables created per call share check box names and radio
 * groups among all entries of one section.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using DradaVexPdf;

namespace LanriVia
{
	class FormFieldBuilder
	{
		/// <summary>
		/// Passed as the second argument to every DecodeString call in this class.
		/// </summary>
		private const int StringKey = 15;

		/// <summary>
		/// scale only multiplies font sizes read from attributes; the field rectangle is used
		/// exactly as stored on the entry.
		/// </summary>
		internal static void CreateFormFields(PdfDocument document, ByteBuffer section, AutoPdfForm autoForm, float scale)
		{
			if (section.bgf() == null)
				return;

			// These tables live for one call only, so radio grouping and check box name clashes
			// are detected only within the same section.
			Hashtable radioGroups = new Hashtable();
			Hashtable checkBoxes = new Hashtable();

			for (int i = 0; i < section.bgf().Count; i++)
			{
				CanvasItem item = (CanvasItem)section.bgf().GetByIndex(i);
				// An entry with no Items has no page index and produces no field.
				if (item.Items().Count == 0)
					continue;

				// The first element of Items() is used as a zero-based index into document.Pages,
				// and the first element of Subitems() as the field box.
				PdfPage page = document.Pages[(int)item.Items()[0]];
				RectangleF rectangle = (RectangleF)item.Subitems()[0];
				string tagName = item.Prefix().ToLower();
				item.Href();
				string innerText = TextFormatter.ᜁ(item.Key());
				string inputType = string.Empty;
				string name = string.Empty;
				string value = string.Empty;
				string actionUrl = string.Empty;
				string method = string.Empty;
				// These defaults stay when the attribute is absent; visibleItems of 1 leads
				// AddSelect to build a combo box.
				bool isChecked = false;
				float fontSize = 0f;
				ArrayList options = new ArrayList();
				string selectedValue = string.Empty;
				int visibleItems = 1;
				string caption = string.Empty;

				// Keys are lowercased before comparison, so a key repeated later overwrites the
				// earlier value, while option keys append in attribute order.
				for (int j = 0; j < item.Attributes().Count; j++)
				{
					string key = item.Attributes().Keys[j].ToLower();
					string attributeValue = item.Attributes()[j];

					if (key == RepeatingCanvasInPdfPageEventParams.DecodeString("", StringKey))
					{
						// The mere presence of this key marks the field checked, whatever its
						// value.
						isChecked = true;
					}
					else if (key == RepeatingCanvasInPdfPageEventParams.DecodeString("", StringKey))
					{
						// The visible item count is read only for the tag decoded here; a value
						// that fails to parse leaves it at 1.
						if (tagName == RepeatingCanvasInPdfPageEventParams.DecodeString("", StringKey))
						{
							try
							{
								visibleItems = int.Parse(attributeValue);
							}
							catch
							{
							}
						}
					}
					else if (key == RepeatingCanvasInPdfPageEventParams.DecodeString("", StringKey))
					{
						value = attributeValue;
					}
					else if (key == RepeatingCanvasInPdfPageEventParams.DecodeString("", StringKey))
					{
						inputType = attributeValue.ToLower();
					}
					else if (key == RepeatingCanvasInPdfPageEventParams.DecodeString("", StringKey))
					{
						if (tagName == RepeatingCanvasInPdfPageEventParams.DecodeString("", StringKey))
							caption = attributeValue;
					}
					else if (key == RepeatingCanvasInPdfPageEventParams.DecodeString("", StringKey))
					{
						selectedValue = attributeValue;
					}
					else if (key == RepeatingCanvasInPdfPageEventParams.DecodeString("", StringKey))
					{
						actionUrl = attributeValue;
					}
					else if (key == RepeatingCanvasInPdfPageEventParams.DecodeString("", StringKey))
					{
						name = attributeValue;
					}
					else if (key == RepeatingCanvasInPdfPageEventParams.DecodeString("", StringKey))
					{
						// Only two suffixes are understood. The first is converted by 72/96 and
						// scale, so "16" with scale 1 gives 12 and then 10 after AdjustFontSize.
						// The second is multiplied by scale only. A value with neither suffix, or
						// one that fails to parse, leaves fontSize at 0, which the height rule
						// below then replaces.
						string sizeText = attributeValue.ToLower();
						if (sizeText.EndsWith(RepeatingCanvasInPdfPageEventParams.DecodeString("", StringKey)))
						{
							string number = sizeText.Substring(0, sizeText.Length - RepeatingCanvasInPdfPageEventParams.DecodeString("", StringKey).Length).Trim();
							try
							{
								fontSize = AdjustFontSize(float.Parse(number, CultureInfo.InvariantCulture) * 72f / 96f * scale);
							}
							catch
							{
							}
						}
						else if (sizeText.EndsWith(RepeatingCanvasInPdfPageEventParams.DecodeString("", StringKey)))
						{
							string number = sizeText.Substring(0, sizeText.Length - RepeatingCanvasInPdfPageEventParams.DecodeString("", StringKey).Length).Trim();
							try
							{
								fontSize = AdjustFontSize(float.Parse(number, CultureInfo.InvariantCulture) * scale);
							}
							catch
							{
							}
						}
					}
					else if (key == RepeatingCanvasInPdfPageEventParams.DecodeString("", StringKey))
					{
						method = attributeValue.ToLower();
					}
					else if (key.StartsWith(RepeatingCanvasInPdfPageEventParams.DecodeString("", StringKey)))
					{
						options.Add(attributeValue);
					}
				}

				// With no usable size, the size comes from the box height minus a margin. For
				// example, height 20 gives 14, or 12 with the 8 margin. A height of 5 is not above
				// the margin and is used unchanged.
				if (fontSize <= 0f)
				{
					float margin = 6f;
					if (tagName == RepeatingCanvasInPdfPageEventParams.DecodeString("", StringKey) &&
						inputType == RepeatingCanvasInPdfPageEventParams.DecodeString("", StringKey))
						margin = 8f;
					fontSize = rectangle.Height > margin ? rectangle.Height - margin : rectangle.Height;
				}

				// A tag or input type that matches none of these branches produces no field.
				if (tagName == RepeatingCanvasInPdfPageEventParams.DecodeString("", StringKey))
				{
					if (inputType == RepeatingCanvasInPdfPageEventParams.DecodeString("", StringKey) ||
						inputType == RepeatingCanvasInPdfPageEventParams.DecodeString("", StringKey) ||
						inputType == RepeatingCanvasInPdfPageEventParams.DecodeString("", StringKey) ||
						inputType == RepeatingCanvasInPdfPageEventParams.DecodeString("", StringKey) ||
						inputType == RepeatingCanvasInPdfPageEventParams.DecodeString("", StringKey) ||
						inputType == RepeatingCanvasInPdfPageEventParams.DecodeString("", StringKey))
					{
						AddTextBox(document, autoForm, page, rectangle, name, value, fontSize, i);
					}
					else if (inputType == RepeatingCanvasInPdfPageEventParams.DecodeString("", StringKey))
					{
						AddPasswordBox(document, autoForm, page, rectangle, name, fontSize, i);
					}
					else if (inputType == RepeatingCanvasInPdfPageEventParams.DecodeString("", StringKey))
					{
						AddCheckBox(document, autoForm, checkBoxes, page, rectangle, name, isChecked, i);
					}
					else if (inputType == RepeatingCanvasInPdfPageEventParams.DecodeString("", StringKey))
					{
						AddRadioButton(document, autoForm, radioGroups, page, rectangle, name, value, isChecked, i);
					}
					else if (inputType == RepeatingCanvasInPdfPageEventParams.DecodeString("", StringKey))
					{
						AddButton(document, autoForm, page, rectangle, name, value, actionUrl, method, fontSize, i);
					}
				}
				else if (tagName == RepeatingCanvasInPdfPageEventParams.DecodeString("", StringKey))
				{
					AddTextArea(document, autoForm, page, rectangle, name, innerText, fontSize, i);
				}
				else if (tagName == RepeatingCanvasInPdfPageEventParams.DecodeString("", StringKey))
				{
					AddSelect(document, autoForm, page, rectangle, name, options, selectedValue, visibleItems, fontSize, i);
				}
				else if (tagName == RepeatingCanvasInPdfPageEventParams.DecodeString("", StringKey))
				{
					AddButton(document, autoForm, page, rectangle, name, caption, actionUrl, method, fontSize, i);
				}
			}
		}

		/// <summary>
		/// Values above 2 lose 2 and are truncated, and a result of 0 or less becomes 1. For
		/// example, 12.7 gives 10, 2.5 gives 0 and then 1, and 1.5 is returned unchanged because it
		/// is not above 2.
		/// </summary>
		private static float AdjustFontSize(float size)
		{
			if (size > 2f)
				size = (int)(size - 2f);
			if (size <= 0f)
				size = 1f;
			return size;
		}

		private static string UniqueName(string prefix, int index)
		{
			// The appended GUID makes every call return a different name, even for the same prefix
			// and index.
			return string.Concat(prefix, index.ToString(), Guid.NewGuid().ToString());
		}

		private static void AddTextBox(PdfDocument document, AutoPdfForm autoForm, PdfPage page, RectangleF rectangle,
			string name, string value, float fontSize, int index)
		{
			// The font comes from TextBoxes when its ᜀ() is true, otherwise Helvetica; either way
			// its size is then overwritten with fontSize.
			PdfFont font = autoForm.TextBoxes.ᜀ()
				? autoForm.TextBoxes.ᜀ(document)
				: document.CreateStandardFont(PdfStandardFont.Helvetica);
			font.Size = fontSize;
			// The box is created with empty text; the value is assigned only after the name is
			// set.
			PdfFormTextBox textBox = document.Form.AddTextBox(page, rectangle, string.Empty, font);
			if (autoForm.TextBoxes.ᜁ())
				autoForm.TextBoxes.ᜀ(textBox.Style);
			autoForm.TextBoxes.ᜀ(textBox);
			textBox.Name = name.Length > 0
				? name
				: UniqueName(RepeatingCanvasInPdfPageEventParams.DecodeString("", StringKey), index);
			textBox.Text = value;
		}

		private static void AddPasswordBox(PdfDocument document, AutoPdfForm autoForm, PdfPage page, RectangleF rectangle,
			string name, float fontSize, int index)
		{
			PdfFont font = autoForm.PasswordBoxes.ᜀ()
				? autoForm.PasswordBoxes.ᜀ(document)
				: document.CreateStandardFont(PdfStandardFont.Helvetica);
			font.Size = fontSize;
			PdfFormTextBox passwordBox = document.Form.AddTextBox(page, rectangle, string.Empty, font);
			if (autoForm.PasswordBoxes.ᜁ())
				autoForm.PasswordBoxes.ᜀ(passwordBox.Style);
			autoForm.PasswordBoxes.ᜀ(passwordBox);
			passwordBox.Name = name.Length > 0
				? name
				: UniqueName(RepeatingCanvasInPdfPageEventParams.DecodeString("", StringKey), index);
			// No value is passed in, so a password box always starts empty.
			passwordBox.IsPassword = true;
		}

		private static void AddCheckBox(PdfDocument document, AutoPdfForm autoForm, Hashtable checkBoxes, PdfPage page,
			RectangleF rectangle, string name, bool isChecked, int index)
		{
			PdfFormCheckBox checkBox = document.Form.AddCheckBox(page, rectangle);
			if (autoForm.CheckBoxes.ᜁ())
				autoForm.CheckBoxes.ᜀ(checkBox.Style);
			autoForm.CheckBoxes.ᜀ(checkBox);
			// Only the first check box with a given name keeps it. For two boxes named "a", the
			// second gets "a" plus the decoded suffix, its index and a GUID. Unnamed boxes always
			// get a generated name.
			if (name.Length > 0 && !checkBoxes.Contains(name))
			{
				checkBox.Name = name;
				checkBoxes.Add(name, checkBox);
			}
			else
			{
				string prefix = name.Length > 0
					? string.Concat(name, RepeatingCanvasInPdfPageEventParams.DecodeString("", StringKey))
					: RepeatingCanvasInPdfPageEventParams.DecodeString("", StringKey);
				checkBox.Name = UniqueName(prefix, index);
			}
			checkBox.Checked = isChecked;
		}

		private static void AddRadioButton(PdfDocument document, AutoPdfForm autoForm, Hashtable radioGroups, PdfPage page,
			RectangleF rectangle, string name, string value, bool isChecked, int index)
		{
			PdfFormRadioButtonsGroup group;
			// An empty name is never stored in the table, so each unnamed radio button gets a
			// group of its own.
			if (radioGroups.Contains(name))
			{
				group = (PdfFormRadioButtonsGroup)radioGroups[name];
			}
			else
			{
				// A new group is created with the page of its first button; later buttons in the
				// group pass their own page to AddRadioButton.
				group = document.Form.AddRadioButtonsGroup(page);
				if (autoForm.RadioButtonsGroups.ᜁ())
					autoForm.RadioButtonsGroups.ᜀ(group.Style);
				autoForm.RadioButtonsGroups.ᜀ(group);
				if (name.Length > 0)
				{
					group.Name = name;
					radioGroups.Add(name, group);
				}
				else
				{
					group.Name = UniqueName(RepeatingCanvasInPdfPageEventParams.DecodeString("", StringKey), index);
				}
			}

			PdfFormRadioButton radioButton = group.AddRadioButton(rectangle, value, page);
			if (isChecked)
				group.SetCheckedRadioButton(radioButton);
		}

		private static void AddButton(PdfDocument document, AutoPdfForm autoForm, PdfPage page, RectangleF rectangle,
			string name, string text, string actionUrl, string method, float fontSize, int index)
		{
			PdfFont font;
			if (autoForm.SubmitButtons.ᜀ())
			{
				font = autoForm.SubmitButtons.ᜀ(document);
			}
			else
			{
				// When SubmitButtons supplies no font, a System.Drawing font of the decoded family
				// is built at fontSize points and converted by CreateFont.
				Font systemFont = new Font(RepeatingCanvasInPdfPageEventParams.DecodeString("", StringKey), fontSize, GraphicsUnit.Point);
				font = document.CreateFont(systemFont, true);
			}
			font.Size = fontSize;
			PdfFormButton button = document.Form.AddButton(page, rectangle, text, font);
			if (autoForm.SubmitButtons.ᜁ())
				autoForm.SubmitButtons.ᜀ(button.Style);
			autoForm.SubmitButtons.ᜀ(button);
			button.Name = name.Length > 0
				? name
				: UniqueName(RepeatingCanvasInPdfPageEventParams.DecodeString("", StringKey), index);

			// Without an action URL the button gets no action at all.
			if (actionUrl.Length > 0)
			{
				PdfSubmitFormAction submitAction = new PdfSubmitFormAction(actionUrl);
				// ExportFormat is always set; GetMethod is added only when the lowercased method
				// equals the decoded name.
				submitAction.Flags |= PdfFormSubmitFlags.ExportFormat;
				if (method == RepeatingCanvasInPdfPageEventParams.DecodeString("", StringKey))
					submitAction.Flags |= PdfFormSubmitFlags.GetMethod;
				button.Action = submitAction;
			}
		}

		private static void AddTextArea(PdfDocument document, AutoPdfForm autoForm, PdfPage page, RectangleF rectangle,
			string name, string text, float fontSize, int index)
		{
			PdfFont font = autoForm.TextAreas.ᜀ()
				? autoForm.TextAreas.ᜀ(document)
				: document.CreateStandardFont(PdfStandardFont.Helvetica);
			font.Size = fontSize;
			// This is built the same way as a text box, except that it takes the entry's converted
			// inner text and is made multi-line.
			PdfFormTextBox textArea = document.Form.AddTextBox(page, rectangle, string.Empty, font);
			if (autoForm.TextAreas.ᜁ())
				autoForm.TextAreas.ᜀ(textArea.Style);
			autoForm.TextAreas.ᜀ(textArea);
			textArea.Name = name.Length > 0
				? name
				: UniqueName(RepeatingCanvasInPdfPageEventParams.DecodeString("", StringKey), index);
			textArea.Text = text;
			textArea.IsMultiLine = true;
		}

		private static void AddSelect(PdfDocument document, AutoPdfForm autoForm, PdfPage page, RectangleF rectangle,
			string name, ArrayList options, string selectedValue, int visibleItems, float fontSize, int index)
		{
			// Options are copied into a plain array in the order their attributes appeared.
			string[] items = new string[options.Count];
			options.CopyTo(items);

			// Only a visible item count above 1 yields a list box; 1, 0 or a negative count yields
			// a combo box.
			if (visibleItems > 1)
			{
				PdfFont font = autoForm.ListBoxes.ᜀ()
					? autoForm.ListBoxes.ᜀ(document)
					: document.CreateStandardFont(PdfStandardFont.Helvetica);
				font.Size = fontSize;
				PdfFormListBox listBox = document.Form.AddListBox(page, rectangle, items, font);
				if (autoForm.ListBoxes.ᜁ())
					autoForm.ListBoxes.ᜀ(listBox.Style);
				autoForm.ListBoxes.ᜀ(listBox);
				listBox.Name = name.Length > 0
					? name
					: UniqueName(RepeatingCanvasInPdfPageEventParams.DecodeString("", StringKey), index);
				// An empty selected value leaves the list box's Value untouched.
				if (selectedValue.Length > 0)
					listBox.Value = selectedValue;
			}
			else
			{
				PdfFont font = autoForm.ComboBoxes.ᜀ()
					? autoForm.ComboBoxes.ᜀ(document)
					: document.CreateStandardFont(PdfStandardFont.Helvetica);
				font.Size = fontSize;
				PdfFormComboBox comboBox = document.Form.AddComboBox(page, rectangle, items, font);
				if (autoForm.ComboBoxes.ᜁ())
					autoForm.ComboBoxes.ᜀ(comboBox.Style);
				autoForm.ComboBoxes.ᜀ(comboBox);
				comboBox.Name = name.Length > 0
					? name
					: UniqueName(RepeatingCanvasInPdfPageEventParams.DecodeString("", StringKey), index);
				if (selectedValue.Length > 0)
					comboBox.Value = selectedValue;
			}
		}
	}
}
