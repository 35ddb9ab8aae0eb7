using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using DradaVexPdf;

namespace LanriVia
{
	// creates the PDF form fields for the HTML form elements collected from the converted page
	internal class FormFieldImporter
	{
		// adds a PDF form field for each collected HTML form element
		internal static void ImportFormFields(PdfDocument document, FormFieldGroups formFields, AutoPdfForm autoForm, float scale)
		{
			int textKey = 6;
			if (formFields.bgf() == null)
			{
				return;
			}

			Hashtable radioGroups = new Hashtable();
			Hashtable checkBoxes = new Hashtable();

			for (int fieldIndex = 0; fieldIndex < formFields.bgf().Count; fieldIndex++)
			{
				FieldEntry entry = (FieldEntry)formFields.bgf().GetByIndex(fieldIndex);
				if (entry.ᜎ().Count == 0)
				{
					continue;
				}

				PdfPage page = document.Pages[(int)entry.ᜎ()[0]];
				RectangleF bounds = (RectangleF)entry.ᜏ()[0];
				string tagName = entry.bfz().ToLower();
				entry.ᜐ();
				string text = FieldValueFormatter.ᜁ(entry.bfy());
				string type = string.Empty;
				string name = string.Empty;
				string value = string.Empty;
				string action = string.Empty;
				string method = string.Empty;
				bool isChecked = false;
				float fontSize = 0f;
				ArrayList options = new ArrayList();
				string selectedValue = string.Empty;
				int visibleRows = 1;
				string caption = string.Empty;

				for (int attributeIndex = 0; attributeIndex < entry.bgb().Count; attributeIndex++)
				{
					string attributeName = entry.bgb().Keys[attributeIndex].ToLower();
					string attributeValue = entry.bgb()[attributeIndex];

					if (attributeName == RepeatingCanvasInPdfPageEventParams.b("", textKey))
					{
						isChecked = true;
					}
					else if (attributeName == RepeatingCanvasInPdfPageEventParams.b("", textKey))
					{
						if (tagName == RepeatingCanvasInPdfPageEventParams.b("", textKey))
						{
							try
							{
								visibleRows = int.Parse(attributeValue);
							}
							catch
							{
							}
						}
					}
					else if (attributeName == RepeatingCanvasInPdfPageEventParams.b("", textKey))
					{
						value = attributeValue;
					}
					else if (attributeName == RepeatingCanvasInPdfPageEventParams.b("", textKey))
					{
						type = attributeValue.ToLower();
					}
					else if (attributeName == RepeatingCanvasInPdfPageEventParams.b("", textKey))
					{
						if (tagName == RepeatingCanvasInPdfPageEventParams.b("", textKey))
						{
							caption = attributeValue;
						}
					}
					else if (attributeName == RepeatingCanvasInPdfPageEventParams.b("", textKey))
					{
						selectedValue = attributeValue;
					}
					else if (attributeName == RepeatingCanvasInPdfPageEventParams.b("", textKey))
					{
						action = attributeValue;
					}
					else if (attributeName == RepeatingCanvasInPdfPageEventParams.b("", textKey))
					{
						name = attributeValue;
					}
					else if (attributeName == RepeatingCanvasInPdfPageEventParams.b("", textKey))
					{
						string sizeText = attributeValue.ToLower();
						if (sizeText.EndsWith(RepeatingCanvasInPdfPageEventParams.b("", textKey)))
						{
							string number = sizeText.Substring(0, sizeText.Length - RepeatingCanvasInPdfPageEventParams.b("", textKey).Length).Trim();
							try
							{
								fontSize = float.Parse(number, CultureInfo.InvariantCulture) * 72f / 96f * scale;
								if (fontSize > 2f)
								{
									fontSize = (int)(fontSize - 2f);
								}
								if (!(fontSize > 0f))
								{
									fontSize = 1f;
								}
							}
							catch
							{
							}
						}
						else if (sizeText.EndsWith(RepeatingCanvasInPdfPageEventParams.b("", textKey)))
						{
							string number = sizeText.Substring(0, sizeText.Length - RepeatingCanvasInPdfPageEventParams.b("", textKey).Length).Trim();
							try
							{
								fontSize = float.Parse(number, CultureInfo.InvariantCulture) * scale;
								if (fontSize > 2f)
								{
									fontSize = (int)(fontSize - 2f);
								}
								if (!(fontSize > 0f))
								{
									fontSize = 1f;
								}
							}
							catch
							{
							}
						}
					}
					else if (attributeName == RepeatingCanvasInPdfPageEventParams.b("", textKey))
					{
						method = attributeValue.ToLower();
					}
					else if (attributeName.StartsWith(RepeatingCanvasInPdfPageEventParams.b("", textKey)))
					{
						options.Add(attributeValue);
					}
				}

				if (!(fontSize > 0f))
				{
					if (tagName == RepeatingCanvasInPdfPageEventParams.b("", textKey) && type == RepeatingCanvasInPdfPageEventParams.b("", textKey))
					{
						fontSize = (bounds.Height > 8f) ? (bounds.Height - 8f) : bounds.Height;
					}
					else
					{
						fontSize = (bounds.Height > 6f) ? (bounds.Height - 6f) : bounds.Height;
					}
				}

				if (tagName == "input")
				{
					if (type == "text" ||
						type == RepeatingCanvasInPdfPageEventParams.b("", textKey) ||
						type == RepeatingCanvasInPdfPageEventParams.b("", textKey) ||
						type == RepeatingCanvasInPdfPageEventParams.b("", textKey) ||
						type == RepeatingCanvasInPdfPageEventParams.b("", textKey) ||
						type == RepeatingCanvasInPdfPageEventParams.b("", textKey))
					{
						PdfFont textBoxFont = null;
						if (autoForm.TextBoxes.ᜀ())
						{
							textBoxFont = autoForm.TextBoxes.ᜀ(document);
						}
						else
						{
							textBoxFont = document.CreateStandardFont(PdfStandardFont.Helvetica);
						}
						textBoxFont.Size = fontSize;
						PdfFormTextBox textBox = document.Form.AddTextBox(page, bounds, string.Empty, textBoxFont);
						if (autoForm.TextBoxes.ᜁ())
						{
							autoForm.TextBoxes.ᜀ(textBox.Style);
						}
						autoForm.TextBoxes.ᜀ(textBox);
						if (name.Length > 0)
						{
							textBox.Name = name;
						}
						else
						{
							textBox.Name = string.Concat(RepeatingCanvasInPdfPageEventParams.b("", textKey), fieldIndex.ToString(), Guid.NewGuid().ToString());
						}
						textBox.Text = value;
					}
					else if (type == "checkbox")
					{
						PdfFormCheckBox checkBox = document.Form.AddCheckBox(page, bounds);
						if (autoForm.CheckBoxes.ᜁ())
						{
							autoForm.CheckBoxes.ᜀ(checkBox.Style);
						}
						autoForm.CheckBoxes.ᜀ(checkBox);
						if (name.Length > 0 && !checkBoxes.Contains(name))
						{
							checkBox.Name = name;
							checkBoxes.Add(name, checkBox);
						}
						else
						{
							string namePrefix = (name.Length > 0) ? string.Concat(name, RepeatingCanvasInPdfPageEventParams.b("", textKey)) : RepeatingCanvasInPdfPageEventParams.b("", textKey);
							checkBox.Name = string.Concat(namePrefix, fieldIndex.ToString(), Guid.NewGuid().ToString());
						}
						checkBox.Checked = isChecked;
					}
					else if (type == "password")
					{
						PdfFont passwordFont = null;
						if (autoForm.PasswordBoxes.ᜀ())
						{
							passwordFont = autoForm.PasswordBoxes.ᜀ(document);
						}
						else
						{
							passwordFont = document.CreateStandardFont(PdfStandardFont.Helvetica);
						}
						passwordFont.Size = fontSize;
						PdfFormTextBox passwordBox = document.Form.AddTextBox(page, bounds, string.Empty, passwordFont);
						if (autoForm.PasswordBoxes.ᜁ())
						{
							autoForm.PasswordBoxes.ᜀ(passwordBox.Style);
						}
						autoForm.PasswordBoxes.ᜀ(passwordBox);
						if (name.Length > 0)
						{
							passwordBox.Name = name;
						}
						else
						{
							passwordBox.Name = string.Concat(RepeatingCanvasInPdfPageEventParams.b("", textKey), fieldIndex.ToString(), Guid.NewGuid().ToString());
						}
						passwordBox.IsPassword = true;
					}
					else if (type == RepeatingCanvasInPdfPageEventParams.b("", textKey))
					{
						PdfFormRadioButtonsGroup radioGroup = null;
						if (radioGroups.Contains(name))
						{
							radioGroup = (PdfFormRadioButtonsGroup)radioGroups[name];
						}
						else
						{
							radioGroup = document.Form.AddRadioButtonsGroup(page);
							if (autoForm.RadioButtonsGroups.ᜁ())
							{
								autoForm.RadioButtonsGroups.ᜀ(radioGroup.Style);
							}
							autoForm.RadioButtonsGroups.ᜀ(radioGroup);
							if (name.Length > 0)
							{
								radioGroup.Name = name;
								radioGroups.Add(name, radioGroup);
							}
							else
							{
								radioGroup.Name = string.Concat(RepeatingCanvasInPdfPageEventParams.b("", textKey), fieldIndex.ToString(), Guid.NewGuid().ToString());
							}
						}
						PdfFormRadioButton radioButton = radioGroup.AddRadioButton(bounds, value, page);
						if (isChecked)
						{
							radioGroup.SetCheckedRadioButton(radioButton);
						}
					}
					else if (type == "submit")
					{
						PdfFont submitFont = null;
						if (autoForm.SubmitButtons.ᜀ())
						{
							submitFont = autoForm.SubmitButtons.ᜀ(document);
						}
						else
						{
							Font systemFont = new Font(RepeatingCanvasInPdfPageEventParams.b("", textKey), fontSize, GraphicsUnit.Point);
							submitFont = document.CreateFont(systemFont, true);
						}
						submitFont.Size = fontSize;
						PdfFormButton submitButton = document.Form.AddButton(page, bounds, value, submitFont);
						if (autoForm.SubmitButtons.ᜁ())
						{
							autoForm.SubmitButtons.ᜀ(submitButton.Style);
						}
						autoForm.SubmitButtons.ᜀ(submitButton);
						if (name.Length > 0)
						{
							submitButton.Name = name;
						}
						else
						{
							submitButton.Name = string.Concat(RepeatingCanvasInPdfPageEventParams.b("", textKey), fieldIndex.ToString(), Guid.NewGuid().ToString());
						}
						if (action.Length > 0)
						{
							PdfSubmitFormAction submitAction = new PdfSubmitFormAction(action);
							submitAction.Flags |= PdfFormSubmitFlags.ExportFormat;
							if (method == RepeatingCanvasInPdfPageEventParams.b("", textKey))
							{
								submitAction.Flags |= PdfFormSubmitFlags.GetMethod;
							}
							submitButton.Action = submitAction;
						}
					}
				}
				else if (tagName == "textarea")
				{
					PdfFont textAreaFont = null;
					if (autoForm.TextAreas.ᜀ())
					{
						textAreaFont = autoForm.TextAreas.ᜀ(document);
					}
					else
					{
						textAreaFont = document.CreateStandardFont(PdfStandardFont.Helvetica);
					}
					textAreaFont.Size = fontSize;
					PdfFormTextBox textArea = document.Form.AddTextBox(page, bounds, string.Empty, textAreaFont);
					if (autoForm.TextAreas.ᜁ())
					{
						autoForm.TextAreas.ᜀ(textArea.Style);
					}
					autoForm.TextAreas.ᜀ(textArea);
					if (name.Length > 0)
					{
						textArea.Name = name;
					}
					else
					{
						textArea.Name = string.Concat(RepeatingCanvasInPdfPageEventParams.b("", textKey), fieldIndex.ToString(), Guid.NewGuid().ToString());
					}
					textArea.Text = text;
					textArea.IsMultiLine = true;
				}
				else if (tagName == "select")
				{
					string[] items = new string[options.Count];
					options.CopyTo(items);
					if (visibleRows > 1)
					{
						PdfFont listBoxFont = null;
						if (autoForm.ListBoxes.ᜀ())
						{
							listBoxFont = autoForm.ListBoxes.ᜀ(document);
						}
						else
						{
							listBoxFont = document.CreateStandardFont(PdfStandardFont.Helvetica);
						}
						listBoxFont.Size = fontSize;
						PdfFormListBox listBox = document.Form.AddListBox(page, bounds, items, listBoxFont);
						if (autoForm.ListBoxes.ᜁ())
						{
							autoForm.ListBoxes.ᜀ(listBox.Style);
						}
						autoForm.ListBoxes.ᜀ(listBox);
						if (name.Length > 0)
						{
							listBox.Name = name;
						}
						else
						{
							listBox.Name = string.Concat(RepeatingCanvasInPdfPageEventParams.b("", textKey), fieldIndex.ToString(), Guid.NewGuid().ToString());
						}
						if (selectedValue.Length > 0)
						{
							listBox.Value = selectedValue;
						}
					}
					else
					{
						PdfFont comboBoxFont = null;
						if (autoForm.ComboBoxes.ᜀ())
						{
							comboBoxFont = autoForm.ComboBoxes.ᜀ(document);
						}
						else
						{
							comboBoxFont = document.CreateStandardFont(PdfStandardFont.Helvetica);
						}
						comboBoxFont.Size = fontSize;
						PdfFormComboBox comboBox = document.Form.AddComboBox(page, bounds, items, comboBoxFont);
						if (autoForm.ComboBoxes.ᜁ())
						{
							autoForm.ComboBoxes.ᜀ(comboBox.Style);
						}
						autoForm.ComboBoxes.ᜀ(comboBox);
						if (name.Length > 0)
						{
							comboBox.Name = name;
						}
						else
						{
							comboBox.Name = string.Concat(RepeatingCanvasInPdfPageEventParams.b("", textKey), fieldIndex.ToString(), Guid.NewGuid().ToString());
						}
						if (selectedValue.Length > 0)
						{
							comboBox.Value = selectedValue;
						}
					}
				}
				else if (tagName == RepeatingCanvasInPdfPageEventParams.b("", textKey))
				{
					PdfFont buttonFont = null;
					if (autoForm.SubmitButtons.ᜀ())
					{
						buttonFont = autoForm.SubmitButtons.ᜀ(document);
					}
					else
					{
						Font systemFont = new Font(RepeatingCanvasInPdfPageEventParams.b("", textKey), fontSize, GraphicsUnit.Point);
						buttonFont = document.CreateFont(systemFont, true);
					}
					buttonFont.Size = fontSize;
					PdfFormButton button = document.Form.AddButton(page, bounds, caption, buttonFont);
					if (autoForm.SubmitButtons.ᜁ())
					{
						autoForm.SubmitButtons.ᜀ(button.Style);
					}
					autoForm.SubmitButtons.ᜀ(button);
					if (name.Length > 0)
					{
						button.Name = name;
					}
					else
					{
						button.Name = string.Concat(RepeatingCanvasInPdfPageEventParams.b("", textKey), fieldIndex.ToString(), Guid.NewGuid().ToString());
					}
					if (action.Length > 0)
					{
						PdfSubmitFormAction buttonAction = new PdfSubmitFormAction(action);
						buttonAction.Flags |= PdfFormSubmitFlags.ExportFormat;
						if (method == RepeatingCanvasInPdfPageEventParams.b("", textKey))
						{
							buttonAction.Flags |= PdfFormSubmitFlags.GetMethod;
						}
						button.Action = buttonAction;
					}
				}
			}
		}
	}
}
