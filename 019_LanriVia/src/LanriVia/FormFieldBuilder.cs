using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using DradaVexPdf;

namespace LanriVia
{
    internal class FormFieldBuilder
    {
        private const int StringKey = 13;

        private static string DecodedString()
        {
            return RepeatingCanvasInPdfPageEventParams.DecodeString("", StringKey);
        }

        private static string GenerateName(string prefix, int index)
        {
            return prefix + index.ToString() + Guid.NewGuid().ToString();
        }

        internal static void CreateFormFields(PdfDocument document, PdfCanvas2 canvas, AutoPdfForm autoForm, float scale)
        {
            if (canvas.Annotations == null)
                return;

            Hashtable radioGroups = new Hashtable();
            Hashtable checkBoxes = new Hashtable();

            for (int i = 0; i < canvas.Annotations.Count; i++)
            {
                LayoutElement element = (LayoutElement)canvas.Annotations.GetByIndex(i);
                if (element.Children.Count == 0)
                    continue;

                PdfPage page = document.Pages[(int)element.Children[0]];
                RectangleF rect = (RectangleF)element.Fragments[0];
                string tagName = element.Title.ToLower();
                string elementText = TextNormalizer.Normalize(element.Style);
                string inputType = string.Empty;
                string name = string.Empty;
                string value = string.Empty;
                string actionUrl = string.Empty;
                string method = string.Empty;
                bool isChecked = false;
                float fontSize = 0f;
                ArrayList options = new ArrayList();
                string selectedValue = string.Empty;
                int size = 1;
                string buttonText = string.Empty;

                for (int k = 0; k < element.Attributes.Count; k++)
                {
                    string key = element.Attributes.Keys[k].ToLower();
                    string attributeValue = element.Attributes[k];

                    if (key == DecodedString())
                    {
                        isChecked = true;
                    }
                    else if (key == DecodedString())
                    {
                        if (tagName == DecodedString())
                        {
                            try
                            {
                                size = int.Parse(attributeValue);
                            }
                            catch
                            {
                            }
                        }
                    }
                    else if (key == DecodedString())
                    {
                        value = attributeValue;
                    }
                    else if (key == DecodedString())
                    {
                        inputType = attributeValue.ToLower();
                    }
                    else if (key == DecodedString())
                    {
                        if (tagName == DecodedString())
                            buttonText = attributeValue;
                    }
                    else if (key == DecodedString())
                    {
                        selectedValue = attributeValue;
                    }
                    else if (key == DecodedString())
                    {
                        actionUrl = attributeValue;
                    }
                    else if (key == DecodedString())
                    {
                        name = attributeValue;
                    }
                    else if (key == DecodedString())
                    {
                        string style = attributeValue.ToLower();
                        if (style.EndsWith(DecodedString()))
                        {
                            string sizeText = style.Substring(0, style.Length - DecodedString().Length).Trim();
                            try
                            {
                                fontSize = float.Parse(sizeText, CultureInfo.InvariantCulture) * 72f / 96f * scale;
                                if (fontSize > 2f)
                                    fontSize = (int)(fontSize - 2f);
                                if (fontSize <= 0f)
                                    fontSize = 1f;
                            }
                            catch
                            {
                            }
                        }
                        else if (style.EndsWith(DecodedString()))
                        {
                            string sizeText = style.Substring(0, style.Length - DecodedString().Length).Trim();
                            try
                            {
                                fontSize = float.Parse(sizeText, CultureInfo.InvariantCulture) * scale;
                                if (fontSize > 2f)
                                    fontSize = (int)(fontSize - 2f);
                                if (fontSize <= 0f)
                                    fontSize = 1f;
                            }
                            catch
                            {
                            }
                        }
                    }
                    else if (key == DecodedString())
                    {
                        method = attributeValue.ToLower();
                    }
                    else if (key.StartsWith(DecodedString()))
                    {
                        options.Add(attributeValue);
                    }
                }

                if (fontSize <= 0f)
                {
                    if (tagName == DecodedString() && inputType == DecodedString())
                        fontSize = rect.Height > 8f ? rect.Height - 8f : rect.Height;
                    else
                        fontSize = rect.Height > 6f ? rect.Height - 6f : rect.Height;
                }

                if (tagName == DecodedString())
                {
                    if (inputType == DecodedString() || inputType == DecodedString() || inputType == DecodedString() ||
                        inputType == DecodedString() || inputType == DecodedString() || inputType == DecodedString())
                    {
                        PdfFont font;
                        if (autoForm.TextBoxes.HasFont())
                            font = autoForm.TextBoxes.ResolveFont(document);
                        else
                            font = document.CreateStandardFont(PdfStandardFont.Helvetica);
                        font.Size = fontSize;

                        PdfFormTextBox textBox = document.Form.AddTextBox(page, rect, string.Empty, font);
                        if (autoForm.TextBoxes.HasCustomStyle())
                            autoForm.TextBoxes.ApplyStyle(textBox.Style);
                        autoForm.TextBoxes.ApplyFlags(textBox);

                        if (name.Length > 0)
                            textBox.Name = name;
                        else
                            textBox.Name = GenerateName(DecodedString(), i);
                        textBox.Text = value;
                    }
                    else if (inputType == DecodedString())
                    {
                        PdfFont font;
                        if (autoForm.PasswordBoxes.HasFont())
                            font = autoForm.PasswordBoxes.ResolveFont(document);
                        else
                            font = document.CreateStandardFont(PdfStandardFont.Helvetica);
                        font.Size = fontSize;

                        PdfFormTextBox passwordBox = document.Form.AddTextBox(page, rect, string.Empty, font);
                        if (autoForm.PasswordBoxes.HasCustomStyle())
                            autoForm.PasswordBoxes.ApplyStyle(passwordBox.Style);
                        autoForm.PasswordBoxes.ApplyFlags(passwordBox);

                        if (name.Length > 0)
                            passwordBox.Name = name;
                        else
                            passwordBox.Name = GenerateName(DecodedString(), i);
                        passwordBox.IsPassword = true;
                    }
                    else if (inputType == DecodedString())
                    {
                        PdfFormCheckBox checkBox = document.Form.AddCheckBox(page, rect);
                        if (autoForm.CheckBoxes.HasCustomStyle())
                            autoForm.CheckBoxes.ApplyStyle(checkBox.Style);
                        autoForm.CheckBoxes.ApplyFlags(checkBox);

                        if (name.Length > 0 && !checkBoxes.Contains(name))
                        {
                            checkBox.Name = name;
                            checkBoxes.Add(name, checkBox);
                        }
                        else
                        {
                            string prefix = name.Length > 0 ? name + DecodedString() : DecodedString();
                            checkBox.Name = GenerateName(prefix, i);
                        }
                        checkBox.Checked = isChecked;
                    }
                    else if (inputType == DecodedString())
                    {
                        PdfFormRadioButtonsGroup group;
                        if (radioGroups.Contains(name))
                        {
                            group = (PdfFormRadioButtonsGroup)radioGroups[name];
                        }
                        else
                        {
                            group = document.Form.AddRadioButtonsGroup(page);
                            if (autoForm.RadioButtonsGroups.HasCustomStyle())
                                autoForm.RadioButtonsGroups.ApplyStyle(group.Style);
                            autoForm.RadioButtonsGroups.ApplyFlags(group);

                            if (name.Length > 0)
                            {
                                group.Name = name;
                                radioGroups.Add(name, group);
                            }
                            else
                            {
                                group.Name = GenerateName(DecodedString(), i);
                            }
                        }

                        PdfFormRadioButton radioButton = group.AddRadioButton(rect, value, page);
                        if (isChecked)
                            group.SetCheckedRadioButton(radioButton);
                    }
                    else if (inputType == DecodedString())
                    {
                        PdfFont font;
                        if (autoForm.SubmitButtons.HasFont())
                        {
                            font = autoForm.SubmitButtons.ResolveFont(document);
                        }
                        else
                        {
                            Font systemFont = new Font(DecodedString(), fontSize, GraphicsUnit.Point);
                            font = document.CreateFont(systemFont, true);
                        }
                        font.Size = fontSize;

                        PdfFormButton button = document.Form.AddButton(page, rect, value, font);
                        if (autoForm.SubmitButtons.HasCustomStyle())
                            autoForm.SubmitButtons.ApplyStyle(button.Style);
                        autoForm.SubmitButtons.ApplyFlags(button);

                        if (name.Length > 0)
                            button.Name = name;
                        else
                            button.Name = GenerateName(DecodedString(), i);

                        if (actionUrl.Length > 0)
                        {
                            PdfSubmitFormAction action = new PdfSubmitFormAction(actionUrl);
                            action.Flags |= PdfFormSubmitFlags.ExportFormat;
                            if (method == DecodedString())
                                action.Flags |= PdfFormSubmitFlags.GetMethod;
                            button.Action = action;
                        }
                    }
                }
                else if (tagName == DecodedString())
                {
                    PdfFont font;
                    if (autoForm.TextAreas.HasFont())
                        font = autoForm.TextAreas.ResolveFont(document);
                    else
                        font = document.CreateStandardFont(PdfStandardFont.Helvetica);
                    font.Size = fontSize;

                    PdfFormTextBox textArea = document.Form.AddTextBox(page, rect, string.Empty, font);
                    if (autoForm.TextAreas.HasCustomStyle())
                        autoForm.TextAreas.ApplyStyle(textArea.Style);
                    autoForm.TextAreas.ApplyFlags(textArea);

                    if (name.Length > 0)
                        textArea.Name = name;
                    else
                        textArea.Name = GenerateName(DecodedString(), i);
                    textArea.Text = elementText;
                    textArea.IsMultiLine = true;
                }
                else if (tagName == DecodedString())
                {
                    string[] items = new string[options.Count];
                    options.CopyTo(items);

                    if (size <= 1)
                    {
                        PdfFont font;
                        if (autoForm.ComboBoxes.HasFont())
                            font = autoForm.ComboBoxes.ResolveFont(document);
                        else
                            font = document.CreateStandardFont(PdfStandardFont.Helvetica);
                        font.Size = fontSize;

                        PdfFormComboBox comboBox = document.Form.AddComboBox(page, rect, items, font);
                        if (autoForm.ComboBoxes.HasCustomStyle())
                            autoForm.ComboBoxes.ApplyStyle(comboBox.Style);
                        autoForm.ComboBoxes.ApplyFlags(comboBox);

                        if (name.Length > 0)
                            comboBox.Name = name;
                        else
                            comboBox.Name = GenerateName(DecodedString(), i);

                        if (selectedValue.Length > 0)
                            comboBox.Value = selectedValue;
                    }
                    else
                    {
                        PdfFont font;
                        if (autoForm.ListBoxes.HasFont())
                            font = autoForm.ListBoxes.ResolveFont(document);
                        else
                            font = document.CreateStandardFont(PdfStandardFont.Helvetica);
                        font.Size = fontSize;

                        PdfFormListBox listBox = document.Form.AddListBox(page, rect, items, font);
                        if (autoForm.ListBoxes.HasCustomStyle())
                            autoForm.ListBoxes.ApplyStyle(listBox.Style);
                        autoForm.ListBoxes.ApplyFlags(listBox);

                        if (name.Length > 0)
                            listBox.Name = name;
                        else
                            listBox.Name = GenerateName(DecodedString(), i);

                        if (selectedValue.Length > 0)
                            listBox.Value = selectedValue;
                    }
                }
                else if (tagName == DecodedString())
                {
                    PdfFont font;
                    if (autoForm.SubmitButtons.HasFont())
                    {
                        font = autoForm.SubmitButtons.ResolveFont(document);
                    }
                    else
                    {
                        Font systemFont = new Font(DecodedString(), fontSize, GraphicsUnit.Point);
                        font = document.CreateFont(systemFont, true);
                    }
                    font.Size = fontSize;

                    PdfFormButton button = document.Form.AddButton(page, rect, buttonText, font);
                    if (autoForm.SubmitButtons.HasCustomStyle())
                        autoForm.SubmitButtons.ApplyStyle(button.Style);
                    autoForm.SubmitButtons.ApplyFlags(button);

                    if (name.Length > 0)
                        button.Name = name;
                    else
                        button.Name = GenerateName(DecodedString(), i);

                    if (actionUrl.Length > 0)
                    {
                        PdfSubmitFormAction action = new PdfSubmitFormAction(actionUrl);
                        action.Flags |= PdfFormSubmitFlags.ExportFormat;
                        if (method == DecodedString())
                            action.Flags |= PdfFormSubmitFlags.GetMethod;
                        button.Action = action;
                    }
                }
            }
        }
    }
}
