/*
 * Models PDF actions that either jump to a page or run a script, along with a slot for one action,
 * event arguments that carry a stream writer, and a locked array of values. Both action classes
 * reject a null constructor argument. On every write, each action rebuilds its type entry and then
 * its page or script entry before passing the writer to the base class. The event-argument classes
 * and ObjectReference reject a null argument in their constructors, and ParameterSet rejects a
 * null array.
 */
using System;
using DradaVexPdf;

namespace LanriVia
{
	internal class ActionHolder {
		private IAction action;

		public IAction GetAction() {
			return this.action;
		}

		public void SetAction(IAction value) {
			this.action = value;
		}

		public ActionHolder() {
		}
	}

	internal class GoToPageAction : PdfElementBase, IActionTarget, IAction {
		private IViewport page;

		public IViewport GetPage() {
			return this.page;
		}

		public void SetPage(IViewport value) {
			this.page = value;
		}

		public override ActionType Content() {
			return ActionType.GoTo;
		}

		/// <summary>
		/// A null page is refused here, but SetPage accepts null without any check.
		/// </summary>
		public GoToPageAction(IViewport page) {
			if (page == null) {
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			}
			this.page = page;
		}

		public override void WriteObject(FilteredStreamWriter writer) {
			if (writer == null) {
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
			}
			// The entries are rebuilt from the current page on every write, just before the base
			// class writes, so a page swapped in through SetPage after construction is the one
			// that gets used.
			UpdateEntries();
			base.WriteObject(writer);
		}

		private void UpdateEntries() {
			this.WriteTypeEntry();
			this.WritePageEntry();
		}

		private void WritePageEntry() {
			TextElement key = jy(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
			// The as cast yields null for any IViewport that is not a Page, so only Page instances
			// reach this call as a non-null value.
			this.ᜰ(key, this.GetPage() as Page);
		}

		private void WriteTypeEntry() {
			TextElement key = jy(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
			// The type value is ActionType.GoTo, converted to text by PdfUtilities.EnumToString
			// and wrapped in a TextElement.
			TextElement value = new TextElement(PdfUtilities.EnumToString(this.Content()));
			this.ᜰ(key, value);
		}
	}

	internal class JavaScriptAction : PdfElementBase, IScriptable, IAction {
		private string script;

		public override ActionType Content() {
			return ActionType.JavaScript;
		}

		public string GetScript() {
			return this.script;
		}

		public void SetScript(string value) {
			this.script = value;
		}

		public JavaScriptAction(string script) {
			if (script == null) {
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			}
			this.script = script;
		}

		public override void WriteObject(FilteredStreamWriter writer) {
			if (writer == null) {
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			}
			UpdateEntries();
			base.WriteObject(writer);
		}

		private void UpdateEntries() {
			this.WriteTypeEntry();
			this.WriteScriptEntry();
		}

		private void WriteScriptEntry() {
			TextElement key = jy(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
			// The script is stored as a PdfString, while the type entry below uses a TextElement.
			PdfString value = new PdfString(this.script);
			this.ᜰ(key, value);
		}

		private void WriteTypeEntry() {
			TextElement key = jy(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			TextElement value = new TextElement(PdfUtilities.EnumToString(this.Content()));
			this.ᜰ(key, value);
		}
	}

	/// <summary>
	/// Pairs a source, which must not be null, with a number that is stored as given, including
	/// zero or negative values.
	/// </summary>
	internal class ObjectReference {
		private IContentSource source;
		private int number;

		public ObjectReference(IContentSource source, int number) {
			if (source == null) {
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			}
			this.source = source;
			this.number = number;
		}
	}

	internal class ActionEventArgs : EventArgs {
		private bool handled;
		private FilteredStreamWriter action;

		public bool GetHandled() {
			return this.handled;
		}

		internal FilteredStreamWriter GetAction() {
			return action;
		}

		/// <summary>
		/// The writer is set only in this constructor and is checked for null, so GetAction never
		/// returns null.
		/// </summary>
		internal ActionEventArgs(FilteredStreamWriter action) {
			if (action == null) {
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
			}
			this.action = action;
		}
	}

	internal class ActionCompletedEventArgs : EventArgs {
		private FilteredStreamWriter action;

		internal FilteredStreamWriter GetAction() {
			return action;
		}

		internal ActionCompletedEventArgs(FilteredStreamWriter action) {
			if (action == null) {
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
			}
			this.action = action;
		}
	}

	internal class ParameterSet {
		private object[] values;
		/// <summary>
		/// Starts false, and SetIsLocked assigns only when the new value differs.
		/// </summary>
		private bool isLocked;
		private Invoker owner;

		public object[] GetValues() {
			return this.values;
		}

		public Invoker GetOwner() {
			return this.owner;
		}

		public bool GetIsLocked() {
			return this.isLocked;
		}

		public void SetIsLocked(bool value) {
			if (this.isLocked != value) {
				this.isLocked = value;
			}
		}

		/// <summary>
		/// The array is stored by reference rather than copied, so later changes by the caller show
		/// through GetValues, and owner may be null.
		/// </summary>
		public ParameterSet(object[] values, Invoker owner) {
			if (values == null) {
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
			}
			this.values = values;
			this.owner = owner;
		}
	}
}
