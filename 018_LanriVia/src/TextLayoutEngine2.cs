using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using DradaVexPdf;

namespace LanriVia
{
    /// <summary>
    /// Creates the PDF form fields for the HTML form elements
    /// </summary>
    internal class TextLayoutEngine2
    {
        /// <summary>
        /// Creates a PDF form field for each HTML form element of the conversion
        /// </summary>
        /// <param name="context">The PDF context</param>
        /// <param name="conversionInfo">The conversion info holding the form elements</param>
        /// <param name="formOptions">The form fields options</param>
        /// <param name="fontScale">The factor applied to the font sizes</param>
        internal static void LayoutParagraph(PdfContext context, ConversionInfo conversionInfo, AutoPdfFormOptions formOptions, float fontScale)
        {
            int stringKey = 11;

            if (conversionInfo.GetFormElements() == null)
            {
                return;
            }

            Hashtable radioGroups = new Hashtable();
            Hashtable checkBoxes = new Hashtable();

            for (int elementIndex = 0; elementIndex < conversionInfo.GetFormElements().Count; elementIndex++)
            {
                ColumnBlock element = (ColumnBlock)conversionInfo.GetFormElements().GetByIndex(elementIndex);
                if (element.GetSourceIds().Count == 0)
                {
                    continue;
                }

                HtmlSource source = context.GetSources().GetSource((int)element.GetSourceIds()[0]);
                RectangleF bounds = (RectangleF)element.GetBounds()[0];
                string tagName = element.GetTagName().ToLower();
                element.Prepare();
                string innerText = TextUtil.DecodeText(element.GetInnerHtml());

                string inputType = string.Empty;
                string fieldName = string.Empty;
                string fieldValue = string.Empty;
                string actionUrl = string.Empty;
                string submitMethod = string.Empty;
                bool isChecked = false;
                float fontSize = 0f;
                ArrayList items = new ArrayList();
                string selectedValue = string.Empty;
                int size = 1;
                string buttonText = string.Empty;

                // read the element attributes
                for (int attributeIndex = 0; attributeIndex < element.GetAttributes().Count; attributeIndex++)
                {
                    string attributeName = element.GetAttributes().Keys[attributeIndex].ToLower();
                    string attributeValue = element.GetAttributes()[attributeIndex];

                    if (attributeName == PdfDocumentControl.DecryptString("", stringKey))
                    {
                        inputType = attributeValue.ToLower();
                    }
                    else if (attributeName == PdfDocumentControl.DecryptString("", stringKey))
                    {
                        fieldName = attributeValue;
                    }
                    else if (attributeName == PdfDocumentControl.DecryptString("", stringKey))
                    {
                        fieldValue = attributeValue;
                    }
                    else if (attributeName == PdfDocumentControl.DecryptString("", stringKey))
                    {
                        isChecked = true;
                    }
                    else if (attributeName == PdfDocumentControl.DecryptString("", stringKey))
                    {
                        actionUrl = attributeValue;
                    }
                    else if (attributeName == PdfDocumentControl.DecryptString("", stringKey))
                    {
                        submitMethod = attributeValue.ToLower();
                    }
                    else if (attributeName == PdfDocumentControl.DecryptString("", stringKey))
                    {
                        // the font size with its unit
                        string fontSizeText = attributeValue.ToLower();
                        if (fontSizeText.EndsWith(PdfDocumentControl.DecryptString("", stringKey)))
                        {
                            string fontSizeNumber = fontSizeText.Substring(0, fontSizeText.Length - PdfDocumentControl.DecryptString("", stringKey).Length).Trim();
                            try
                            {
                                fontSize = float.Parse(fontSizeNumber, CultureInfo.InvariantCulture) * 72f / 96f * fontScale;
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
                        else if (fontSizeText.EndsWith(PdfDocumentControl.DecryptString("", stringKey)))
                        {
                            string fontSizeNumber = fontSizeText.Substring(0, fontSizeText.Length - PdfDocumentControl.DecryptString("", stringKey).Length).Trim();
                            try
                            {
                                fontSize = float.Parse(fontSizeNumber, CultureInfo.InvariantCulture) * fontScale;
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
                    else if (attributeName == PdfDocumentControl.DecryptString("", stringKey))
                    {
                        selectedValue = attributeValue;
                    }
                    else if (attributeName == PdfDocumentControl.DecryptString("", stringKey))
                    {
                        if (tagName == PdfDocumentControl.DecryptString("", stringKey))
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
                    else if (attributeName == PdfDocumentControl.DecryptString("", stringKey))
                    {
                        if (tagName == PdfDocumentControl.DecryptString("", stringKey))
                        {
                            buttonText = attributeValue;
                        }
                    }
                    else if (attributeName.StartsWith(PdfDocumentControl.DecryptString("", stringKey)))
                    {
                        items.Add(attributeValue);
                    }
                }

                // when no font size was given, derive it from the element height
                if (!(fontSize > 0f))
                {
                    if (tagName == PdfDocumentControl.DecryptString("", stringKey) && inputType == PdfDocumentControl.DecryptString("", stringKey))
                    {
                        fontSize = bounds.Height > 8f ? bounds.Height - 8f : bounds.Height;
                    }
                    else
                    {
                        fontSize = bounds.Height > 6f ? bounds.Height - 6f : bounds.Height;
                    }
                }

                if (tagName == PdfDocumentControl.DecryptString("", stringKey))
                {
                    if (inputType == PdfDocumentControl.DecryptString("", stringKey) ||
                        inputType == PdfDocumentControl.DecryptString("", stringKey) ||
                        inputType == PdfDocumentControl.DecryptString("", stringKey) ||
                        inputType == PdfDocumentControl.DecryptString("", stringKey) ||
                        inputType == PdfDocumentControl.DecryptString("", stringKey) ||
                        inputType == PdfDocumentControl.DecryptString("", stringKey))
                    {
                        // text box
                        DocumentHandle textFont = null;
                        if (formOptions.GetTextBoxOptions().HasFont())
                        {
                            textFont = formOptions.GetTextBoxOptions().CreateFont(context);
                        }
                        else
                        {
                            textFont = context.CreateFont(FontKind.Default);
                        }
                        textFont.SetScale(fontSize);

                        OptionsWrapper textField = context.GetFormBuilder().CreateTextField(source, bounds, string.Empty, textFont);
                        if (formOptions.GetTextBoxOptions().UseFieldStyle())
                        {
                            formOptions.GetTextBoxOptions().SetStyle(textField.GetStyle());
                        }
                        formOptions.GetTextBoxOptions().Apply(textField);

                        if (fieldName.Length > 0)
                        {
                            textField.SetText(fieldName);
                        }
                        else
                        {
                            textField.SetText(string.Concat(PdfDocumentControl.DecryptString("", stringKey), elementIndex.ToString(), Guid.NewGuid().ToString()));
                        }
                        textField.SetString(fieldValue);
                    }
                    else if (inputType == PdfDocumentControl.DecryptString("", stringKey))
                    {
                        // password box
                        DocumentHandle passwordFont = null;
                        if (formOptions.GetPasswordOptions().HasFont())
                        {
                            passwordFont = formOptions.GetPasswordOptions().CreateFont(context);
                        }
                        else
                        {
                            passwordFont = context.CreateFont(FontKind.Default);
                        }
                        passwordFont.SetScale(fontSize);

                        OptionsWrapper passwordField = context.GetFormBuilder().CreateTextField(source, bounds, string.Empty, passwordFont);
                        if (formOptions.GetPasswordOptions().UseFieldStyle())
                        {
                            formOptions.GetPasswordOptions().SetStyle(passwordField.GetStyle());
                        }
                        formOptions.GetPasswordOptions().Apply(passwordField);

                        if (fieldName.Length > 0)
                        {
                            passwordField.SetText(fieldName);
                        }
                        else
                        {
                            passwordField.SetText(string.Concat(PdfDocumentControl.DecryptString("", stringKey), elementIndex.ToString(), Guid.NewGuid().ToString()));
                        }
                        passwordField.SetFlag(true);
                    }
                    else if (inputType == PdfDocumentControl.DecryptString("", stringKey))
                    {
                        // radio button, grouped by name
                        PageWrapper radioGroup = null;
                        if (radioGroups.Contains(fieldName))
                        {
                            radioGroup = (PageWrapper)radioGroups[fieldName];
                        }
                        else
                        {
                            radioGroup = context.GetFormBuilder().CreateRadioGroup(source);
                            if (formOptions.GetRadioButtonOptions().UseFieldStyle())
                            {
                                formOptions.GetRadioButtonOptions().SetStyle(radioGroup.GetStyle());
                            }
                            formOptions.GetRadioButtonOptions().Apply(radioGroup);

                            if (fieldName.Length > 0)
                            {
                                radioGroup.SetText(fieldName);
                                radioGroups.Add(fieldName, radioGroup);
                            }
                            else
                            {
                                radioGroup.SetText(string.Concat(PdfDocumentControl.DecryptString("", stringKey), elementIndex.ToString(), Guid.NewGuid().ToString()));
                            }
                        }

                        WrappedResult radioButton = radioGroup.AddPage(bounds, fieldValue, source);
                        if (isChecked)
                        {
                            radioGroup.RemovePage(radioButton);
                        }
                    }
                    else if (inputType == PdfDocumentControl.DecryptString("", stringKey))
                    {
                        // check box
                        FlagWrapper checkBox = context.GetFormBuilder().CreateCheckBox(source, bounds);
                        if (formOptions.GetCheckBoxOptions().UseFieldStyle())
                        {
                            formOptions.GetCheckBoxOptions().SetStyle(checkBox.GetStyle());
                        }
                        formOptions.GetCheckBoxOptions().Apply(checkBox);

                        if (fieldName.Length > 0 && !checkBoxes.Contains(fieldName))
                        {
                            checkBox.SetText(fieldName);
                            checkBoxes.Add(fieldName, checkBox);
                        }
                        else
                        {
                            string namePrefix;
                            if (fieldName.Length > 0)
                            {
                                namePrefix = string.Concat(fieldName, PdfDocumentControl.DecryptString("", stringKey));
                            }
                            else
                            {
                                namePrefix = PdfDocumentControl.DecryptString("", stringKey);
                            }
                            checkBox.SetText(string.Concat(namePrefix, elementIndex.ToString(), Guid.NewGuid().ToString()));
                        }
                        checkBox.SetMarked(isChecked);
                    }
                    else if (inputType == PdfDocumentControl.DecryptString("", stringKey))
                    {
                        // push button
                        DocumentHandle buttonFont = null;
                        if (formOptions.GetButtonOptions().HasFont())
                        {
                            buttonFont = formOptions.GetButtonOptions().CreateFont(context);
                        }
                        else
                        {
                            Font font = new Font(PdfDocumentControl.DecryptString("", stringKey), fontSize, GraphicsUnit.Point);
                            buttonFont = context.CreateFont(font, true);
                        }
                        buttonFont.SetScale(fontSize);

                        TextWrapper button = context.GetFormBuilder().CreateButton(source, bounds, fieldValue, buttonFont);
                        if (formOptions.GetButtonOptions().UseFieldStyle())
                        {
                            formOptions.GetButtonOptions().SetStyle(button.GetStyle());
                        }
                        formOptions.GetButtonOptions().Apply(button);

                        if (fieldName.Length > 0)
                        {
                            button.SetText(fieldName);
                        }
                        else
                        {
                            button.SetText(string.Concat(PdfDocumentControl.DecryptString("", stringKey), elementIndex.ToString(), Guid.NewGuid().ToString()));
                        }

                        if (actionUrl.Length > 0)
                        {
                            HtmlConverter submitAction = new HtmlConverter(actionUrl);
                            submitAction.Document = submitAction.Document | PdfDocument.SubmitForm;
                            if (submitMethod == PdfDocumentControl.DecryptString("", stringKey))
                            {
                                submitAction.Document = submitAction.Document | PdfDocument.GetMethod;
                            }
                            button.SetSource(submitAction);
                        }
                    }
                }
                else if (tagName == PdfDocumentControl.DecryptString("", stringKey))
                {
                    // multiline text box
                    DocumentHandle textAreaFont = null;
                    if (formOptions.GetTextAreaOptions().HasFont())
                    {
                        textAreaFont = formOptions.GetTextAreaOptions().CreateFont(context);
                    }
                    else
                    {
                        textAreaFont = context.CreateFont(FontKind.Default);
                    }
                    textAreaFont.SetScale(fontSize);

                    OptionsWrapper textArea = context.GetFormBuilder().CreateTextField(source, bounds, string.Empty, textAreaFont);
                    if (formOptions.GetTextAreaOptions().UseFieldStyle())
                    {
                        formOptions.GetTextAreaOptions().SetStyle(textArea.GetStyle());
                    }
                    formOptions.GetTextAreaOptions().Apply(textArea);

                    if (fieldName.Length > 0)
                    {
                        textArea.SetText(fieldName);
                    }
                    else
                    {
                        textArea.SetText(string.Concat(PdfDocumentControl.DecryptString("", stringKey), elementIndex.ToString(), Guid.NewGuid().ToString()));
                    }
                    textArea.SetString(innerText);
                    textArea.SetBool(true);
                }
                else if (tagName == PdfDocumentControl.DecryptString("", stringKey))
                {
                    string[] listItems = new string[items.Count];
                    items.CopyTo(listItems);

                    if (size > 1)
                    {
                        // list box
                        DocumentHandle listFont = null;
                        if (formOptions.GetListBoxOptions().HasFont())
                        {
                            listFont = formOptions.GetListBoxOptions().CreateFont(context);
                        }
                        else
                        {
                            listFont = context.CreateFont(FontKind.Default);
                        }
                        listFont.SetScale(fontSize);

                        BitmapResult listBox = context.GetFormBuilder().CreateListBox(source, bounds, listItems, listFont);
                        if (formOptions.GetListBoxOptions().UseFieldStyle())
                        {
                            formOptions.GetListBoxOptions().SetStyle(listBox.GetStyle());
                        }
                        formOptions.GetListBoxOptions().Apply(listBox);

                        if (fieldName.Length > 0)
                        {
                            listBox.SetText(fieldName);
                        }
                        else
                        {
                            listBox.SetText(string.Concat(PdfDocumentControl.DecryptString("", stringKey), elementIndex.ToString(), Guid.NewGuid().ToString()));
                        }

                        if (selectedValue.Length > 0)
                        {
                            listBox.SetValue(selectedValue);
                        }
                    }
                    else
                    {
                        // combo box
                        DocumentHandle comboFont = null;
                        if (formOptions.GetComboBoxOptions().HasFont())
                        {
                            comboFont = formOptions.GetComboBoxOptions().CreateFont(context);
                        }
                        else
                        {
                            comboFont = context.CreateFont(FontKind.Default);
                        }
                        comboFont.SetScale(fontSize);

                        ObjectWrapper comboBox = context.GetFormBuilder().CreateComboBox(source, bounds, listItems, comboFont);
                        if (formOptions.GetComboBoxOptions().UseFieldStyle())
                        {
                            formOptions.GetComboBoxOptions().SetStyle(comboBox.GetStyle());
                        }
                        formOptions.GetComboBoxOptions().Apply(comboBox);

                        if (fieldName.Length > 0)
                        {
                            comboBox.SetText(fieldName);
                        }
                        else
                        {
                            comboBox.SetText(string.Concat(PdfDocumentControl.DecryptString("", stringKey), elementIndex.ToString(), Guid.NewGuid().ToString()));
                        }

                        if (selectedValue.Length > 0)
                        {
                            comboBox.SetValue(selectedValue);
                        }
                    }
                }
                else if (tagName == PdfDocumentControl.DecryptString("", stringKey))
                {
                    // button element
                    DocumentHandle buttonFont = null;
                    if (formOptions.GetButtonOptions().HasFont())
                    {
                        buttonFont = formOptions.GetButtonOptions().CreateFont(context);
                    }
                    else
                    {
                        Font font = new Font(PdfDocumentControl.DecryptString("", stringKey), fontSize, GraphicsUnit.Point);
                        buttonFont = context.CreateFont(font, true);
                    }
                    buttonFont.SetScale(fontSize);

                    TextWrapper button = context.GetFormBuilder().CreateButton(source, bounds, buttonText, buttonFont);
                    if (formOptions.GetButtonOptions().UseFieldStyle())
                    {
                        formOptions.GetButtonOptions().SetStyle(button.GetStyle());
                    }
                    formOptions.GetButtonOptions().Apply(button);

                    if (fieldName.Length > 0)
                    {
                        button.SetText(fieldName);
                    }
                    else
                    {
                        button.SetText(string.Concat(PdfDocumentControl.DecryptString("", stringKey), elementIndex.ToString(), Guid.NewGuid().ToString()));
                    }

                    if (actionUrl.Length > 0)
                    {
                        HtmlConverter submitAction = new HtmlConverter(actionUrl);
                        submitAction.Document = submitAction.Document | PdfDocument.SubmitForm;
                        if (submitMethod == PdfDocumentControl.DecryptString("", stringKey))
                        {
                            submitAction.Document = submitAction.Document | PdfDocument.GetMethod;
                        }
                        button.SetSource(submitAction);
                    }
                }
            }
        }
    }
}
