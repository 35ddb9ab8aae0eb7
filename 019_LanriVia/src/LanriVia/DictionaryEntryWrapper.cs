using System;
using System.Collections;

namespace LanriVia
{
	internal class DictionaryEntryWrapper
	{
		public TextValue GetKey()
		{
			return this.entry.Key as TextValue;
		}

		public IPdfElement GetValue()
		{
			return this.entry.Value as IPdfElement;
		}

		public DictionaryEntryWrapper(DictionaryEntry A_0)
		{
			this.entry = A_0;
		}

		public override bool Equals(object obj)
		{
			return this.entry.Equals(obj);
		}

		public override int GetHashCode()
		{
			return this.entry.GetHashCode();
		}

		private DictionaryEntry entry;
	}
}
