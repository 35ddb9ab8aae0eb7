using System.Collections;

namespace LanriVia
{
	internal class DictionaryEnumeratorWrapper : IEnumerator
	{
		public DictionaryEnumeratorWrapper(IDictionaryEnumerator A_0)
		{
			this.enumerator = A_0;
		}

		public DictionaryEntryWrapper GetEntry()
		{
			return new DictionaryEntryWrapper(this.enumerator.Entry);
		}

		public void Reset()
		{
			this.enumerator.Reset();
		}

		public object Current
		{
			get
			{
				return this.GetEntry();
			}
		}

		public bool MoveNext()
		{
			return this.enumerator.MoveNext();
		}

		private IDictionaryEnumerator enumerator;
	}
}
