/*
 * Named paper sizes stored as SizeF width and height, all set once in the static constructor
 * before any field can be read. Each Poster entry is the two numbers in its name times 72; for
 * example, Poster36x48 is 2592 by 3456.
 */
using System.Drawing;

namespace LanriVia
{
	internal sealed class PageSizes
	{
		static PageSizes()
		{
			Letter = new SizeF(612f, 792f);
			Executive = new SizeF(540f, 720f);
			Legal = new SizeF(612f, 1008f);
			// Each A size after A0 takes the previous size's short side as its long side and about
			// half the previous long side as its short side; for example, A1 at 1684 by 2380 gives
			// A2 at 1190 by 1684.
			A0 = new SizeF(2380f, 3368f);
			A1 = new SizeF(1684f, 2380f);
			A2 = new SizeF(1190f, 1684f);
			A3 = new SizeF(842f, 1190f);
			A4 = new SizeF(595f, 842f);
			A5 = new SizeF(421f, 595f);
			A6 = new SizeF(297f, 421f);
			A7 = new SizeF(210f, 297f);
			A8 = new SizeF(148f, 210f);
			A9 = new SizeF(105f, 148f);
			A10 = new SizeF(74f, 105f);
			// The B sizes halve in the same way; for example, B1's long side of 2004 is half of
			// B0's 4008.
			B0 = new SizeF(2836f, 4008f);
			B1 = new SizeF(2004f, 2836f);
			B2 = new SizeF(1418f, 2004f);
			B3 = new SizeF(1002f, 1418f);
			B4 = new SizeF(709f, 1002f);
			B5 = new SizeF(501f, 709f);
			Poster36x48 = new SizeF(2592f, 3456f);
			Poster24x36 = new SizeF(1728f, 2592f);
			Poster18x24 = new SizeF(1296f, 1728f);
			Poster12x18 = new SizeF(864f, 1296f);
			Poster9x12 = new SizeF(648f, 864f);
			Foolscap = new SizeF(612f, 936f);
			HalfLetter = new SizeF(396f, 612f);
			Tabloid = new SizeF(792f, 1224f);
			// Ledger is Tabloid with its two values swapped, and it is the only entry whose width
			// is greater than its height.
			Ledger = new SizeF(1224f, 792f);
		}

		public static readonly SizeF Letter;

		public static readonly SizeF Executive;

		public static readonly SizeF Legal;

		public static readonly SizeF A0;

		public static readonly SizeF A1;

		public static readonly SizeF A2;

		public static readonly SizeF A3;

		public static readonly SizeF A4;

		public static readonly SizeF A5;

		public static readonly SizeF A6;

		public static readonly SizeF A7;

		public static readonly SizeF A8;

		public static readonly SizeF A9;

		public static readonly SizeF A10;

		public static readonly SizeF B0;

		public static readonly SizeF B1;

		public static readonly SizeF B2;

		public static readonly SizeF B3;

		public static readonly SizeF B4;

		public static readonly SizeF B5;

		public static readonly SizeF Poster36x48;

		public static readonly SizeF Poster24x36;

		public static readonly SizeF Poster18x24;

		public static readonly SizeF Poster12x18;

		public static readonly SizeF Poster9x12;

		public static readonly SizeF Foolscap;

		public static readonly SizeF HalfLetter;

		public static readonly SizeF Tabloid;

		public static readonly SizeF Ledger;
	}
}
