using System;
using System.Collections.Generic;

namespace LanriVia
{
	internal class RepeatingCanvasEvent2 : LanriVia.PdfAnnotation, LanriVia.IActionHolder
	{
		private LanriVia.PageEventBase actionDictionary;
		private LanriVia.CanvasSourceFile target;
		internal RepeatingCanvasEvent2(System.Drawing.RectangleF rectangle, LanriVia.IElementKey key, LanriVia.CanvasSourceFile target) : 
				base(key, rectangle)
		{
			this.target = target;
		}

		public override LanriVia.PdfAnnotationKind Action()
		{
		    return LanriVia.PdfAnnotationKind.Link;
		}

		public override void OnBeginPage(LanriVia.IVisitor visitor)
		{
		    if (visitor == null)
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("RepeatingCanvasInPdfPageEventParams", 19));
			this.EnsureAction();
			base.OnBeginPage(visitor);
		}

		private void EnsureAction()
		{
		    if (this.actionDictionary == null)
			{
				this.actionDictionary = new LanriVia.PageEventBase();
				Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("Type", 4), this.actionDictionary);
				LanriVia.ContentTemplate actionType = new LanriVia.ContentTemplate(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("Action", 4));
				this.actionDictionary.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("S", 4), actionType);
			}
			LanriVia.ArrayElement destination = new LanriVia.ArrayElement(this.target);
			this.actionDictionary.SetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("D", 4), destination);
		}
	}

	internal class CanvasSourceFile : LanriVia.PageEventBase
	{
		public string ResolvedPath = string.Empty;
		private LanriVia.PdfResource resource;
		private string label;
		public CanvasSourceFile(string filePath, LanriVia.PdfResource resource)
		{
		    if (filePath == null)
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("RepeatingCanvasInPdfPageEventParams", 13));
			if (resource == null)
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("RepeatingCanvasInPdfPageEventParams", 13));
			this.SetFilePath(filePath);
			this.resource = resource;
		}

		public CanvasSourceFile(string filePath)
		{
		    if (filePath == null)
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("RepeatingCanvasInPdfPageEventParams", 14));
			this.SetFilePath(filePath);
		}

		public string GetFilePath()
		{
		    return this.ResolvedPath;
		}
		public void SetFilePath(string filePath)
		{
			if (filePath == null)
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("RepeatingCanvasInPdfPageEventParams", 19));
			if (this.ResolvedPath != filePath)
			{
				string path = filePath;
				if (System.IO.File.Exists(path))
					path = System.IO.Path.GetFullPath(path);
				this.ResolvedPath = path;
			}
		}

		public string GetLabel()
		{
		    return this.label;
		}
		public void SetLabel(string label)
		{
		    this.label = label;
		}
		public override void OnBeginPage(LanriVia.IVisitor visitor)
		{
			if (visitor == null)
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("RepeatingCanvasInPdfPageEventParams", 1));
			this.WriteEntries();
			base.OnBeginPage(visitor);
		}

		private void WriteEntries()
		{
			int key = 11;
			if (!ContainsKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("Parent", key)))
			{
				LanriVia.ContentTemplate fileSpecType = new LanriVia.ContentTemplate(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("FileSpec", key));
				SetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("Type", key), fileSpecType);
			}
			string path = this.ToPdfPath(this.GetFilePath());
			LanriVia.ContentTemplate pathKey = new LanriVia.ContentTemplate(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("Type", key));
			LanriVia.PdfString pathValue = new LanriVia.PdfString(path);
			this.SetEntry(pathKey, pathValue);
			if (!this.IsLatin1(path))
			{
				LanriVia.ContentTemplate unicodeKey = new LanriVia.ContentTemplate(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("Rect", key));
				LanriVia.PdfString unicodeValue = new LanriVia.PdfString(path);
				this.SetEntry(unicodeKey, unicodeValue);
			}
			if (this.GetLabel() != null)
			{
				LanriVia.ContentTemplate labelKey = new LanriVia.ContentTemplate(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("F", key));
				LanriVia.PdfString labelValue = new LanriVia.PdfString(this.GetLabel());
				Add(labelKey, labelValue);
			}
			if (this.resource != null)
			{
				LanriVia.PageEventBase dictionary = null;
				if (ContainsKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("Parent", key)))
				{
					dictionary = GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("Parent", key)) as LanriVia.PageEventBase;
				}
				else
				{
					dictionary = new LanriVia.PageEventBase();
					LanriVia.ContentTemplate dictionaryKey = new LanriVia.ContentTemplate(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("Type", key));
					Add(dictionaryKey, dictionary);
				}
				LanriVia.ArrayElement resourceReference = new LanriVia.ArrayElement(this.resource);
				dictionary.SetEntry(pathKey, resourceReference);
			}
		}

		private bool IsLatin1(string text)
		{
			if (text == null)
				return true;
			bool result = true;
			int index = 0;
			int length = text.Length;
			while (index < length)
			{
				if (text[index] > 255)
				{
					result = false;
					break;
				}
				index++;
			}
			return result;
		}

		private string ToPdfPath(string filePath)
		{
			int key = 11;
			if (filePath == null)
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("RepeatingCanvasInPdfPageEventParams", key));
			if (filePath.Length == 0)
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("RepeatingCanvasInPdfPageEventParams", key));
			string path = filePath.Replace(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b(@"\", key), DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("/", key));
			if (path.Contains(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("/", key)))
				path = DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("/", key) + path;
			path = path.Replace(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b(":", key), string.Empty);
			if (path.Substring(0, 2) == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("file:", key))
				path = path.Remove(1, 1);
			return path;
		}
	}

	internal class PdfFileStreamObject : LanriVia.PdfResource
	{
		private string filePath;
		private System.IO.Stream contentStream;
		public PdfFileStreamObject()
		{
		}

		public PdfFileStreamObject(string filePath) : this()
		{
		    if (filePath == null)
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("RepeatingCanvasInPdfPageEventParams", 0));
			if (filePath.Length == 0)
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("RepeatingCanvasInPdfPageEventParams", 0));
			this.filePath = filePath;
		}

		internal PdfFileStreamObject(System.IO.Stream contentStream) : this()
		{
		    if (contentStream == null)
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("RepeatingCanvasInPdfPageEventParams", 2));
			this.contentStream = contentStream;
		}
		public string FilePath()
		{
		    return this.filePath;
		}
		protected System.IO.Stream ContentStream()
		{
		    return this.contentStream;
		}

		public override void OnBeginPage(LanriVia.IVisitor visitor)
		{
		    if (visitor == null)
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("RepeatingCanvasInPdfPageEventParams", 1));
			this.WriteContent();
			base.OnBeginPage(visitor);
			base.SetData((byte[])null);
		}

		protected virtual void WriteContent()
		{
		    int idx = 10;
			if (!ContainsKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("Subtype", idx)))
			{
				LanriVia.ContentTemplate subtype = new LanriVia.ContentTemplate(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("Params", idx));
				Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("Subtype", idx), subtype);
			}
			if (this.FilePath() != null)
			{
				if (System.IO.File.Exists(this.FilePath()))
				{
					using (System.IO.FileStream fileStream = System.IO.File.OpenRead(this.FilePath()))
					{
						this.SetData(LanriVia.EnumHelper.ReadAllBytes(fileStream));
					}
				}
			}
			else if (this.ContentStream() != null)
			{
				this.SetData(LanriVia.EnumHelper.ReadAllBytes(this.ContentStream()));
				this.ContentStream().Close();
			}
			if (!ContainsKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("Params", idx)))
			{
				LanriVia.PageEventBase parameters = new LanriVia.PageEventBase();
				parameters.AddEntry(new LanriVia.ContentTemplate(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("Size", idx)), new LanriVia.IntegerElement((long)this.GetData().Length));
				parameters.AddEntry(new LanriVia.ContentTemplate(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("CreationDate", idx)), new LanriVia.TimestampValue(System.DateTime.Now));
				parameters.AddEntry(new LanriVia.ContentTemplate(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("ModDate", idx)), new LanriVia.TimestampValue(System.DateTime.Now));
				Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("Params", idx), parameters);
			}
		}
	}
}
