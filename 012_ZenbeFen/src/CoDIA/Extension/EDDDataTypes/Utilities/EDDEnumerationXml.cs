/*
 * Renders enumeration values through an XML template instead of as plain text, using the document
 * builder given at construction. A value is matched against the items, and the matching item's
 * value, localized description and help fill the template. List renders all valid items into an
 * array of documents. Unsigned inputs of every width are funneled into one comparison on long.
 */
using System.Collections;
using CoDIA.BasicDataTypes;
using CoDIA.Extension.EDDDataTypes.List;
using CoDIA.Extension.EDDDataTypes.ListItem;
using CoDIA.Infrastructure.Localization;
using CoDIA.Infrastructure.Text.xml.TemplateBasedXmlBuilder;

namespace CoDIA.Extension.EDDDataTypes.Utilities
{
	#region enumeration 
	
	public class EDDEnumerationXml : EDDEnumeration
	{
		#region members
		
		protected XMLDocumentBuilder _Builder;
		
		#endregion
		#region constructor
		
		public EDDEnumerationXml(IEnumItemsList list, IResourceManager store, XMLDocumentBuilder builder)
			: base(list, store)
		{
			_Builder = builder;
		}
		
		#endregion
		#region methods
		
		public string Evaluate(int argument, string template)
		{
			return Evaluate((long)argument, template);
		}
		
		private string Evaluate(long argument, string template)
		{
			// Unlike the base class, this scans every item, valid or not, and renders the first
			// one with an equal value; a null document gives a null string.
			foreach (IEnumListItem item in _List)
			{
				if ((long)item.Value == argument)
				{
					return Evaluate(item, template)?.ToString();
				}
			}
			
			// No match returns the value plus "?", so 9 gives "9?", and nothing is logged.
			return argument + "?";
		}
		
		public string Evaluate(IU32DataType argument, string template)
		{
			// The value is widened to long so that values above int.MaxValue stay unsigned.
			return Evaluate((long)argument.Value, template);
		}
		
		public string Evaluate(IU16DataType argument, string template)
		{
			// 16-bit and 8-bit values fit in an int, so they go through the public int overload
			// and are widened to long there.
			return Evaluate((int)argument.Value, template);
		}
		
		public string Evaluate(IU8DataType argument, string template)
		{
			return Evaluate((int)argument.Value, template);
		}
		
		public string Evaluate(CoDIAValue argument, string template)
		{	
			if (argument is IU8DataType) 	return Evaluate(argument as IU8DataType, template);
			if (argument is IU16DataType) 	return Evaluate(argument as IU16DataType, template);
			if (argument is IU32DataType) 	return Evaluate(argument as IU32DataType, template);
			
			return argument + "?";
		}
		
		/// <summary>
		/// Collects a document for each item whose Validity is set, in list order. Empty input
		/// gives an empty array, and one null document makes the whole result null.
		/// </summary>
		public XMLDocument[] List(XMLDocumentBuilder builder, string template)
		{
			ArrayList list = new ArrayList();
			
			foreach (IEnumListItem item in _List)
			{
				if (item.Validity)
				{
					XMLDocument result = Evaluate(item, template);
					if (result == null) return null;
					list.Add(result);
				}
			}
			
			return list.ToArray(typeof(XMLDocument)) as XMLDocument[];
		}
		
		/// <summary>
		/// Passes the item's value as text, together with its description and help looked up in the
		/// resource store, to the template.
		/// </summary>
		public XMLDocument Evaluate(IEnumListItem item, string template)
		{
			return _Builder.GetDocument(	template,
											new XMLListParameters(
												item.Value.ToString(),
												_Store.GetString(item.Description),
												_Store.GetString(item.Help)
											)
										);									
		}
		
		#endregion
	}

	#endregion
}
