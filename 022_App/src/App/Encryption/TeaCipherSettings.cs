/*
 * Holds a mode number that SetMode updates; each change calls F, y and then ApplyMode, which
 * passes a per-mode number to u.
 */
namespace App.Encryption
{
	internal sealed class TeaCipherSettings : CipherSettingsBase
	{
		public TeaCipherSettings(object aobj, object vdelegate) : base(aobj, vdelegate, 0)
		{
		}

		public void SetMode(int value)
		{
			// Setting the current mode again does nothing.
			if (D() != value)
			{
				F(value);
				y();
				ApplyMode();
			}
		}

		public int GetMode()
		{
			return D();
		}

		protected internal override string DescribeAlgorithm(RequestOption listItem)
		{
			// For "TeaAlgorithm" it returns o() when P() holds; otherwise it passes g() to KH and
			// returns an empty string.
			if (listItem.X("TeaAlgorithm"))
			{
				if (listItem.P())
				{
					return "" + o();
				}
				KH(listItem.g());
			}
			else
			{
				return base.DescribeAlgorithm(listItem);
			}
			return "";
		}

		public void ApplyMode()
		{
			int algorithm = GetMode();
			switch (algorithm)
			{
				case 1:
					u(448);
					break;
				case 5:
					u(128);
					break;
				case 6:
					u(2048);
					break;
				case 8:
					u(192);
					break;
				// Mode 7 and unlisted modes skip u.
				case 7:
					break;
				default:
					break;
			}
		}
	}
}
