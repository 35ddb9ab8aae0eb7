using System;
using System.Collections;
using DradaVexPdf;

namespace LanriVia
{
	/// <summary>
	/// Strongly typed collection of RepeatingCanvas2.
	/// </summary>
	/// <seealso cref='System.Collections.CollectionBase'/>
	internal class CanvasCollection: System.Collections.CollectionBase
	{
		/// <summary>
		/// Default indexer for the collection.
		/// </summary>
		/// <param name="index">The requested index.</param>
		/// <returns>The item at the specified index.</returns>
		/// <exception cref="ArgumentOutOfRangeException">If <c>index</c> is out of range.</exception>
		public RepeatingCanvas2 this[int index] { get { return (RepeatingCanvas2)(this.List[index]); } }

		/// <summary>
		/// Add an element of type RepeatingCanvas2 to the end of the collection.
		/// </summary>
		/// <param name="value">The object to be added.</param>
		/// <returns>The zero-based index of the element added.</returns>
		public int Add(RepeatingCanvas2 value)
		{
			if (value == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));

			return this.List.Add(value);
		}

		/// <summary>
		/// Remove the given item from the collection.
		/// </summary>
		/// <param name="value">The item to be removed.</param>
		/// <exception cref="ArgumentException">If <c>value</c> does not exist in the collection.</exception>
		public void Remove(RepeatingCanvas2 value)
		{
			if (value == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));

			this.List.Remove(value);
		}

		/// <summary>
		/// Checks whether the given item is in the collection.
		/// </summary>
		/// <param name="value">The item to be checked.</param>
		/// <returns>True if the item is in the collection, false otherwise.</returns>
		public bool Contains (RepeatingCanvas2 value)
		{
			if (value == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));

			return this.List.Contains(value);
		}
	}
}
