// Example host for the Exchange folder picker: does the automation tool's part, which sets the
// dialog's fields, shows it and reads the chosen folders back.
// Usage: ExchangePickerHost <EWSUrl> <UserName> <Password> [SelectedFoldersXML] [--single] [--other=<mailbox>]
using System;
using System.Linq;
using System.Windows.Forms;
using ThinkAutomationExchange;

namespace ExchangePickerHost
{
	public static class Program
	{
		[STAThread]
		public static int Main(string[] args)
		{
			string selected = Pick(args);
			if (selected == null)
			{
				return 1;
			}
			Console.WriteLine(selected);
			return 0;
		}

		/// <summary>
		/// Returns SelectedFoldersXML after OK, or null when the dialog was cancelled.
		/// </summary>
		public static string Pick(string[] args)
		{
			string[] values = args.Where(a => !a.StartsWith("--")).ToArray();
			using (frmThinkAutomationExchange form = new frmThinkAutomationExchange())
			{
				form.EWSUrl = values[0];
				form.UserName = values[1];
				form.Password = values[2];
				form.SelectedFoldersXML = values.Length > 3 ? values[3] : "";
				form.SingleSelect = args.Contains("--single");
				form.OtherMailbox = args.Where(a => a.StartsWith("--other=")).Select(a => a.Substring(8)).FirstOrDefault() ?? "";
				return form.ShowDialog() == DialogResult.OK ? form.SelectedFoldersXML : null;
			}
		}
	}
}
