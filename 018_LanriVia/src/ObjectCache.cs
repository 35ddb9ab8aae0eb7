using System.Runtime.CompilerServices;

namespace LanriVia{
	internal class ObjectCache{
		private Outlines cache;

		private DocumentContext document;

		public ObjectCache(DocumentContext document){
			this.document = document;
		}

		[SpecialName]
		public Outlines Cache(){
			return this.cache;
		}
	}
}
