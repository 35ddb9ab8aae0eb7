/*
 * Extends the bit-mask formatting so that each named bit is rendered through an XML template
 * instead of as plain text. Each matching item's value, localized description and localized help
 * go to the document builder given at construction. The resulting documents are either
 * concatenated into one string or, for all valid items, returned as an array.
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
	
	public class EDDBitEnumerationXml : EDDBitEnumeration
	{
		#region members
		
		protected XMLDocumentBuilder _Builder;
		
		#endregion
		#region constructor
		
		public EDDBitEnumerationXml(IBitEnumItemsList list, IResourceManager store, XMLDocumentBuilder builder)
			: base(list, store)
		{
			_Builder = builder;
		}
		
		#endregion
		#region methods
		
		public string Evaluate(int argument, string template)
		{
			string result = "";
			uint mask = 1;
		
		    while (mask != 0)
		    {
		        // The argument is widened to long, so a negative int keeps bit 31 set after sign
		        // extension and the mask 0x80000000 still matches it.
		        if (((long)mask & argument) > 0)
				{
					if (result != string.Empty) result += '|';
					
					bool found = true;
					
					foreach (IBitEnumListItem item in _List)
					{
						if (item.Value == mask)
						{
							XMLDocument document = Evaluate(item, template);
							// A single item that the builder fails to render makes the whole
							// result null rather than a partial string.
							if (document == null) return null;
							result += document.ToString();
							found = false;
							break;
						}
					}
					
					if (found)
					{
						result += mask + "?";
					}
				}
				
				mask <<= 1;
		    }
		    
		    return result;
		}
		
		public string Evaluate(IU32DataType argument, string template)
		{
			// In the default unchecked context the cast to int keeps the bit pattern, so values
			// above int.MaxValue turn negative but the loop still sees bit 31.
			return Evaluate((int)argument.Value, template);
		}
		
		public string Evaluate(IU16DataType argument, string template)
		{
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
		/// Renders every item whose Validity is set, in list order. An empty or all-invalid list
		/// gives an empty array, and any null document makes the result null.
		/// </summary>
		public XMLDocument[] List(XMLDocumentBuilder builder, string template)
		{
			ArrayList list = new ArrayList();
			
			foreach (IBitEnumListItem item in _List)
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
		/// Builds one document from the template, with the item's numeric value as text and its
		/// description and help looked up in the resource store.
		/// </summary>
		public XMLDocument Evaluate(IBitEnumListItem item, string template)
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
