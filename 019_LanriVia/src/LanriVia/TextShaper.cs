using System;
using System.Collections;
using System.Drawing;
namespace LanriVia
{
	internal class TextShaper
	{
		static object lockObj = new object();

		private const ushort C2_LEFTTORIGHT = 1;
		private const ushort C2_RIGHTTOLEFT = 2;
		private const ushort C2_EUROPENUMBER = 3;
		private const ushort C2_EUROPESEPARATOR = 4;
		private const ushort C2_EUROPETERMINATOR = 5;
		private const ushort C2_ARABICNUMBER = 6;
		private const ushort C2_WHITESPACE = 10;

		public static string[] WrapTextLines( string text, FontHandle font, RenderContext context, bool keepLogicalOrder )
		{
			if( text == null )
				return new string[] { text };

			if( text.Length == 0 )
				return new string[] { text };

			if( font == null )
				throw new Exception( DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString( "", 4 ) );

			TextElement element = ( font as CanvasProxy ).GetPageMetrics() as TextElement;
			bool hasSourceFont = element != null && element.SourceFont != null;
			bool rightToLeft = context != null && context.GetIsEditable();

			string[] result = null;
			string line = null;

			if( hasSourceFont )
			{
				if( context == null || context.GetOffset() == 0f )
				{
					line = EncodeTextForFont( text, element, rightToLeft );
				}
				else
				{
					// each word is encoded separately so the word spacing can be applied
					string[] words = text.Split( (char[])null );
					if( rightToLeft )
						words = ReverseWordOrder( words );

					for( int i = 0; i < words.Length; i++ )
						words[ i ] = EncodeTextForFont( words[ i ], element, rightToLeft );

					result = words;
				}
			}
			else
			{
				line = keepLogicalOrder ? text : ReorderText( text, rightToLeft );

				if( element != null )
				{
					if( context == null || context.GetOffset() == 0f )
					{
						line = RegisterText( element, line );
					}
					else
					{
						string[] words = line.Split( (char[])null );
						for( int i = 0; i < words.Length; i++ )
							words[ i ] = RegisterText( element, words[ i ] );

						line = null;
						result = words;
					}
				}
			}

			if( line != null )
				result = new string[] { line };

			return result;
		}

		internal static string[] ReverseWordOrder( string[] words )
		{
			int count = words.Length;
			string[] result = new string[ count ];
			bool inLatinRun = false;
			int runLength = 0;
			int index = 0;
			int target = count - 1;

			while( index < count )
			{
				if( !inLatinRun )
				{
					string word = words[ index ];
					if( IsLatinWord( word ) )
					{
						runLength = 0;
						inLatinRun = true;
					}
					else
					{
						result[ target ] = word;
						index++;
						target--;
					}
				}
				else
				{
					// a run of latin words keeps its own order
					runLength++;
					index++;
					if( index >= count || !IsLatinWord( words[ index ] ) )
					{
						CopyRun( words, index - runLength, runLength, result, target );
						target -= runLength;
						inLatinRun = false;
					}
				}
			}

			return result;
		}

		private static bool IsLatinWord( string word )
		{
			char firstChar = word.Length > 0 ? word[ 0 ] : '\0';
			return firstChar < 255;
		}

		private static void CopyRun( string[] source, int sourceIndex, int length, string[] destination, int lastIndex )
		{
			for( int i = 0, j = lastIndex - length + 1; i < length; i++, j++ )
				destination[ j ] = source[ i + sourceIndex ];
		}

		public static string EncodeTextForFont( string text, TextElement element, bool rightToLeft )
		{
			if( text == null )
				throw new Exception( DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString( "", 11 ) );

			if( element == null )
				throw new Exception( DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString( "", 11 ) );

			ushort[] glyphs = null;
			string result = null;

			if( TryShapeText( text, element, rightToLeft, out glyphs ) && glyphs != null && glyphs.Length > 0 )
			{
				result = DecodeGlyphs( element, glyphs );
			}
			else
			{
				result = ReorderText( text, rightToLeft );
				result = RegisterText( element, result );
			}

			return result;
		}

		private static string ReorderText( string text, bool rightToLeft )
		{
			if( text == null )
				throw new Exception( DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString( "", 17 ) );

			string result = null;
			if( rightToLeft )
				result = ReorderForRightToLeft( text );
			else
				result = ReorderForLeftToRight( text );

			return result;
		}

		internal static bool TryShapeText( string text, TextElement element, bool rightToLeft, out ushort[] glyphs )
		{
			if( text == null )
				throw new Exception( DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString( "", 11 ) );

			if( element == null )
				throw new Exception( DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString( "", 11 ) );

			glyphs = null;
			UniscribeNative.ScriptItem[] items = null;
			int itemCount = 0;
			bool retVal = false;

			lock( lockObj )
			{
				retVal = ItemizeText( text, rightToLeft, out items, out itemCount );

				if( retVal )
				{
					int[] visualToLogical = null;
					int[] logicalToVisual = null;
					retVal = LayoutItems( GetBidiLevels( items, itemCount ), itemCount, out visualToLogical, out logicalToVisual );

					if( retVal )
						retVal = ShapeItems( text, items, element.SourceFont, itemCount, visualToLogical, out glyphs );
				}
			}

			return retVal;
		}

		private static bool ItemizeText( string text, bool rightToLeft, out UniscribeNative.ScriptItem[] items, out int itemCount )
		{
			if( text == null || text.Length == 0 )
			{
				items = null;
				itemCount = 0;
				return false;
			}

			int maxRetries = 10;
			uint ret = S_OK;
			int retryCount = 0;
			int cMaxItems = text.Length + 1;
			itemCount = 0;

			while( true )
			{
				UniscribeNative.ScriptState scriptState = default( UniscribeNative.ScriptState );
				UniscribeNative.ScriptControl scriptControl = default( UniscribeNative.ScriptControl );

				cMaxItems = Math.Max( 16, cMaxItems );
				items = new UniscribeNative.ScriptItem[ cMaxItems ];

				if( rightToLeft )
					scriptControl.Value |= 1;

				ret = UniscribeNative.ScriptItemize( text, text.Length, cMaxItems, ref scriptControl, ref scriptState, items, ref itemCount );

				if( ret != S_OK && ( ret != E_OUTOFMEMORY || retryCount >= maxRetries ) )
				{
					items = null;
					itemCount = 0;
					return false;
				}

				retryCount++;
				cMaxItems *= 2;

				if( ret == S_OK )
					return true;
			}
		}

		private static bool ShapeItems( string text, UniscribeNative.ScriptItem[] items, Font font, int itemCount, int[] visualToLogical, out ushort[] glyphs )
		{
			if( text == null || text.Length == 0 || items == null || items.Length < itemCount + 1 ||
				font == null || visualToLogical == null || visualToLogical.Length != itemCount )
			{
				glyphs = null;
				return false;
			}

			using( Bitmap bitmap = new Bitmap( 1, 1 ) )
			{
				IntPtr newFont = font.ToHfont();
				Graphics gr = Graphics.FromImage( bitmap );
				IntPtr hDc = gr.GetHdc();
				IntPtr hOldFont = GdiNative.SelectObject( hDc, newFont );
				IntPtr scriptCache = IntPtr.Zero;
				int maxRetries = 10;
				ArrayList alItem = new ArrayList();

				try
				{
					for( int i = 0; i < itemCount; i++ )
					{
						int itemIndex = visualToLogical[ i ];
						int nextCharPos = items[ itemIndex + 1 ].CharPos;
						string sLine = text.Substring( items[ itemIndex ].CharPos, nextCharPos - items[ itemIndex ].CharPos );

						int retryCount = 0;
						uint ret = S_OK;
						int cMaxGlyph = 0;
						ushort[] glyphsBuff = null;
						int glyphCount = 0;

						while( true )
						{
							cMaxGlyph += sLine.Length * 3 / 2;
							glyphsBuff = new ushort[ cMaxGlyph ];
							ushort[] clusters = new ushort[ cMaxGlyph ];
							UniscribeNative.ScriptVisAttr[] visAttrs = new UniscribeNative.ScriptVisAttr[ cMaxGlyph ];
							glyphCount = 0;

							ret = UniscribeNative.ScriptShape( hDc, ref scriptCache, sLine, sLine.Length, cMaxGlyph, ref items[ itemIndex ].Analysis, glyphsBuff, clusters, visAttrs, ref glyphCount );

							if( ret == USP_E_SCRIPT_NOT_IN_FONT )
							{
								// shape again without the script specific processing
								items[ itemIndex ].Analysis.Flags &= 64512;
							}
							else if( ret != S_OK && ( ret != E_OUTOFMEMORY || retryCount >= maxRetries ) )
							{
								glyphs = null;
								return false;
							}

							retryCount++;

							if( ret == S_OK )
								break;
						}

						AddGlyphs( alItem, glyphsBuff, glyphCount );
					}
				}
				finally
				{
					GdiNative.SelectObject( hDc, hOldFont );
					gr.ReleaseHdc( hDc );
					gr.Dispose();
					gr = null;
					GdiNative.DeleteObject( newFont );
				}

				glyphs = (ushort[])alItem.ToArray( typeof( ushort ) );
			}

			return true;
		}

		private static bool LayoutItems( byte[] levels, int itemCount, out int[] visualToLogical, out int[] logicalToVisual )
		{
			visualToLogical = null;
			logicalToVisual = null;

			if( levels == null || levels.Length != itemCount || itemCount <= 0 )
				return false;

			visualToLogical = new int[ itemCount ];
			logicalToVisual = new int[ itemCount ];

			if( UniscribeNative.ScriptLayout( itemCount, levels, visualToLogical, logicalToVisual ) == S_OK )
				return true;

			visualToLogical = null;
			logicalToVisual = null;
			return false;
		}

		private static void AddGlyphs( ArrayList glyphList, ushort[] glyphs, int glyphCount )
		{
			if( glyphList == null )
				return;

			// not enough glyphs
			if( glyphs == null || glyphs.Length < glyphCount )
				return;

			ushort gi;
			for( int i = 0; i < glyphCount; i++ )
			{
				gi = glyphs[ i ];
				glyphList.Add( gi );
			}
		}

		private static byte[] GetBidiLevels( UniscribeNative.ScriptItem[] items, int itemCount )
		{
			if( items == null || items.Length < itemCount )
				return null;

			byte[] result = new byte[ itemCount ];
			for( int i = 0; i < itemCount; i++ )
				result[ i ] = (byte)UniscribeNative.CountBits( items[ i ].Analysis.State.Bits, 0, 5 );

			return result;
		}

		public static string DecodeGlyphs( TextElement element, ushort[] glyphs )
		{
			if( element == null )
				throw new Exception( DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString( "", 6 ) );

			if( glyphs == null )
				throw new Exception( DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString( "", 6 ) );

			element.RegisterGlyphs( glyphs );

			char[] ch = new char[ glyphs.Length ];
			for( int i = 0; i < glyphs.Length; i++ )
				ch[ i ] = (char)glyphs[ i ];

			return PdfHelper.BytesToString( PdfHelper.EncodeUnicodeBigEndian( new string( ch ), false ) );
		}

		private static string RegisterText( TextElement element, string text )
		{
			if( element == null )
				throw new Exception( DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString( "", 19 ) );

			if( text == null )
				throw new Exception( DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString( "", 19 ) );

			string resStr = text;
			element.RegisterGlyphChars( resStr );
			resStr = ElementLayouter.StripPattern( resStr );
			resStr = element.Program.MapCharacters( resStr );
			resStr = PdfHelper.BytesToString( PdfHelper.EncodeUnicodeBigEndian( resStr, false ) );

			return resStr;
		}

		private static string ReorderForRightToLeft( string text )
		{
			if( text == null )
				throw new Exception( DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString( "", 19 ) );

			string source = text;
			char[] oChars = source.ToCharArray();
			bool lastWasRightToLeft = true;
			bool nextIsRightToLeft = true;
			ushort[] types = new ushort[ text.Length ];
			CharTypeNative.GetStringTypeExW( 2048u, CharTypeFlags.CType2, text, text.Length, types );
			int position = types.Length - 1;
			int pending = 0;

			if( !ContainsRightToLeft( types ) )
				return new string( oChars );

			for( int i = 0; i < types.Length; i++ )
			{
				char ch = source[ i ];
				ushort type = types[ i ];

				if( IsLeftToRight( type ) )
				{
					InsertIntoRun( oChars, ch, true, ref position, ref pending );
					lastWasRightToLeft = false;
				}
				else if( IsRightToLeft( type ) )
				{
					PlaceStrongChar( oChars, ch, true, ref position, ref pending );
					lastWasRightToLeft = true;
				}
				else if( IsNumberOrSeparator( type ) ||
					( IsNumberTerminator( type ) && PreviousIsEuropeanNumber( types, i ) && lastWasRightToLeft ) )
				{
					InsertIntoRun( oChars, ch, true, ref position, ref pending );
				}
				else if( IsParenthesis( ch ) )
				{
					PlaceMirroredParenthesis( oChars, ch, ref position, ref pending );
				}
				else
				{
					// a neutral character takes the direction of the next strong character
					for( int j = i; j < types.Length; j++ )
					{
						if( IsLeftToRight( types[ j ] ) || ( !lastWasRightToLeft && IsEuropeanNumber( types[ j ] ) ) )
						{
							nextIsRightToLeft = false;
							break;
						}

						if( IsRightToLeft( types[ j ] ) || ( lastWasRightToLeft && IsEuropeanNumber( types[ j ] ) ) )
						{
							nextIsRightToLeft = true;
							break;
						}
					}

					if( lastWasRightToLeft || nextIsRightToLeft )
						PlaceStrongChar( oChars, ch, true, ref position, ref pending );
					else
						InsertIntoRun( oChars, ch, true, ref position, ref pending );
				}
			}

			return new string( oChars );
		}

		private static string ReorderForLeftToRight( string text )
		{
			if( text == null )
				throw new Exception( DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString( "", 1 ) );

			string source = text;
			char[] oChars = source.ToCharArray();
			bool lastWasLeftToRight = true;
			bool nextIsLeftToRight = true;
			ushort[] types = new ushort[ text.Length ];
			CharTypeNative.GetStringTypeExW( 2048u, CharTypeFlags.CType2, text, text.Length, types );
			int position = 0;
			int pending = 0;

			if( !ContainsRightToLeft( types ) )
				return new string( oChars );

			for( int i = 0; i < types.Length; i++ )
			{
				char ch = source[ i ];
				ushort type = types[ i ];

				if( IsRightToLeft( type ) )
				{
					InsertIntoRun( oChars, ch, false, ref position, ref pending );
					lastWasLeftToRight = false;
				}
				else if( IsLeftToRight( type ) )
				{
					PlaceStrongChar( oChars, ch, false, ref position, ref pending );
					lastWasLeftToRight = true;
				}
				else if( IsNumberOrSeparator( type ) ||
					( IsNumberTerminator( type ) && NextIsEuropeanNumber( types, i ) ) )
				{
					if( lastWasLeftToRight )
					{
						PlaceStrongChar( oChars, ch, false, ref position, ref pending );
						lastWasLeftToRight = true;
					}
					else
					{
						// numbers keep their own order inside a right to left run
						InsertIntoRun( oChars, ch, false, ref position, ref pending );
						position++;
						pending--;
						lastWasLeftToRight = false;
					}
				}
				else if( IsWhiteSpace( type ) && PreviousIsEuropeanNumber( types, i ) && !lastWasLeftToRight )
				{
					int runEnd = pending + position;
					while( IsEuropeanNumber( types[ runEnd - 1 ] ) )
					{
						pending++;
						position--;
						runEnd--;
					}

					InsertIntoRun( oChars, ch, false, ref position, ref pending );
					lastWasLeftToRight = false;
				}
				else
				{
					// a neutral character takes the direction of the next strong character
					for( int j = i; j < types.Length; j++ )
					{
						if( IsStrongRightToLeft( types[ j ] ) || ( !lastWasLeftToRight && IsEuropeanNumber( types[ j ] ) ) )
						{
							nextIsLeftToRight = false;
							break;
						}

						if( IsLeftToRight( types[ j ] ) || ( lastWasLeftToRight && IsEuropeanNumber( types[ j ] ) ) )
						{
							nextIsLeftToRight = true;
							break;
						}
					}

					if( lastWasLeftToRight || nextIsLeftToRight )
						PlaceStrongChar( oChars, ch, false, ref position, ref pending );
					else
						InsertIntoRun( oChars, ch, false, ref position, ref pending );
				}
			}

			return new string( oChars );
		}

		private static bool NextIsEuropeanNumber( ushort[] types, int index )
		{
			if( types == null )
				throw new Exception( DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString( "", 4 ) );

			if( index + 1 > types.Length )
				return false;

			if( index >= types.Length - 1 || index < 0 )
				return false;

			return types[ index + 1 ] == C2_EUROPENUMBER;
		}

		private static bool PreviousIsEuropeanNumber( ushort[] types, int index )
		{
			if( types == null )
				throw new Exception( DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString( "", 2 ) );

			if( index - 1 < 0 )
				return false;

			if( index >= types.Length - 1 || index < 0 )
				return false;

			return types[ index - 1 ] == C2_EUROPENUMBER;
		}

		private static void PlaceStrongChar( char[] oChars, char ch, bool rightToLeft, ref int position, ref int pending )
		{
			if( oChars == null )
				throw new Exception( DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString( "", 7 ) );

			position = rightToLeft ? position - pending : position + pending;
			pending = 0;
			oChars[ position ] = ch;
			position = rightToLeft ? position - 1 : position + 1;
		}

		private static bool ContainsRightToLeft( ushort[] types )
		{
			if( types == null )
				throw new Exception( DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString( "", 3 ) );

			for( int i = 0; i < types.Length; i++ )
			{
				if( types[ i ] == C2_RIGHTTOLEFT || types[ i ] == C2_ARABICNUMBER )
					return true;
			}

			return false;
		}

		private static void InsertIntoRun( char[] oChars, char ch, bool rightToLeft, ref int position, ref int pending )
		{
			if( oChars == null )
				throw new Exception( DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString( "", 0 ) );

			if( rightToLeft )
			{
				for( int i = pending; i > 0; i-- )
					oChars[ position - i ] = oChars[ position - i + 1 ];
			}
			else
			{
				for( int i = pending; i > 0; i-- )
					oChars[ i + position ] = oChars[ i + position - 1 ];
			}

			oChars[ position ] = ch;
			pending = pending + 1;
		}

		private static void PlaceMirroredParenthesis( char[] oChars, char ch, ref int position, ref int pending )
		{
			if( oChars == null )
				throw new Exception( DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString( "", 4 ) );

			position = position - pending;
			pending = 0;
			oChars[ position ] = ch == '(' ? ')' : '(';
			position = position - 1;
		}

		private static bool IsLeftToRight( ushort type )
		{
			return type == C2_LEFTTORIGHT;
		}

		private static bool IsRightToLeft( ushort type )
		{
			return type == C2_RIGHTTOLEFT || type == C2_ARABICNUMBER;
		}

		private static bool IsStrongRightToLeft( ushort type )
		{
			return type == C2_RIGHTTOLEFT;
		}

		private static bool IsNumberOrSeparator( ushort type )
		{
			return type == C2_EUROPENUMBER || type == C2_EUROPESEPARATOR;
		}

		private static bool IsEuropeanNumber( ushort type )
		{
			return type == C2_EUROPENUMBER;
		}

		private static bool IsNumberTerminator( ushort type )
		{
			return type == C2_EUROPETERMINATOR;
		}

		private static bool IsWhiteSpace( ushort type )
		{
			return type == C2_WHITESPACE;
		}

		private static bool IsParenthesis( char ch )
		{
			return ch == '(' || ch == ')';
		}

		private const uint E_OUTOFMEMORY = 0x8007000E;
		private const uint S_OK = 0;
		private const uint USP_E_SCRIPT_NOT_IN_FONT = 0x80040200;
	}
}
