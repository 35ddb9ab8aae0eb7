using LanriVia;

namespace DradaVexPdf
{
	/// <summary>
	/// This class holds the settings for AutoPdfForms.
	/// </summary>
	public class AutoPdfForm
	{
		/// <summary>
		/// Gets or sets a flag that specifies if the Pdf forms are automatically created from HTML forms.
		/// </summary>
		public bool AutoCreatePdfForm
		{
			get { return _autoCreatePdfForm; }
			set { _autoCreatePdfForm = value; }
		}
		/// <summary>
		/// Stays false until a caller sets it, so no form fields are created from HTML forms by
		/// default, whatever the per-field settings below hold.
		/// </summary>
		private bool _autoCreatePdfForm = false;

		/// <summary>
		/// Gets the settings for submit buttons.
		/// </summary>
		public AutoPdfFormField SubmitButtons
		{
			// The setter is absent, so callers change the returned object in place rather than
			// replacing it.
			get { return _submitButtons; }
		}
		/// <summary>
		/// Each field kind gets its own instance, created with the owner, so none of the getters
		/// ever returns null and changing one kind never affects another.
		/// </summary>
		private AutoPdfFormField _submitButtons = new AutoPdfFormField();

		/// <summary>
		/// Gets the settings for text boxes.
		/// </summary>
		public AutoPdfFormField TextBoxes
		{
			get { return _textBoxes; }
		}
		private AutoPdfFormField _textBoxes = new AutoPdfFormField();

		/// <summary>
		/// Gets the settings for text areas.
		/// </summary>
		public AutoPdfFormField TextAreas
		{
			get { return _textAreas; }
		}
		private AutoPdfFormField _textAreas = new AutoPdfFormField();

		/// <summary>
		/// Gets the settings for password boxes.
		/// </summary>
		public AutoPdfFormField PasswordBoxes
		{
			get { return _passwordBoxes; }
		}
		private AutoPdfFormField _passwordBoxes = new AutoPdfFormField();

		/// <summary>
		/// Gets the settings for combo boxes.
		/// </summary>
		public AutoPdfFormField ComboBoxes
		{
			get { return _comboBoxes; }
		}
		private AutoPdfFormField _comboBoxes = new AutoPdfFormField();

		/// <summary>
		/// Gets the settings for list boxes.
		/// </summary>
		public AutoPdfFormField ListBoxes
		{
			get { return _listBoxes; }
		}
		private AutoPdfFormField _listBoxes = new AutoPdfFormField();

		/// <summary>
		/// Gets the settings for check boxes.
		/// </summary>
		public AutoPdfFormField CheckBoxes
		{
			get { return _checkBoxes; }
		}
		private AutoPdfFormField _checkBoxes = new AutoPdfFormField();

		/// <summary>
		/// Gets the settings for radio button groups.
		/// </summary>
		public AutoPdfFormField RadioButtonsGroups
		{
			get { return _radioButtonsGroups; }
		}
		private AutoPdfFormField _radioButtonsGroups = new AutoPdfFormField();
	}
}
