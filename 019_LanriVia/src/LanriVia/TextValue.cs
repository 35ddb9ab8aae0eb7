namespace LanriVia
{
    [System.Serializable]
    internal class TextValue : IPdfElement, System.IComparable

    {
        private static readonly char[] EscapedChars;
        private ColorMode owner;
        private ColorSpaceKind reference;

        public ColorMode Owner
        {
            get
            {
                return this.owner;
            }
            set
            {
                this.owner = value;
            }
        }

        public ColorSpaceKind Reference
        {
            get
            {
                return this.reference;
            }
            set
            {
                this.reference = value;
            }
        }

        public bool IsEnabled
        {
            get
            {
                return this.isEnabled;
            }
            set
            {
                this.isEnabled = value;
            }
        }

        public string Text
        {
            get
            {
                return this.text;
            }
            set
            {
                if (value != this.text)
                {
                    if (value == null)
                    {
                        this.text = value;
                    }
                    else
                    {
                        if (value.Length <= 0)
                            this.text = value;
                        else
                        {
                            if (value.Substring(0, 1) == "\uE000")
                                this.text = TextValue.Escape(value.Substring(1));
                            else
                                this.text = TextValue.Escape(value);
                        }
                    }
                }
            }
        }

        private string text = string.Empty;
        private bool isEnabled = true;

        public TextValue()

        {
        }

        public TextValue(string value)

        {
            if (value == null)
                throw new System.Exception("[ ] Expression cannot be null");
            this.text = TextValue.Escape(value);
        }

        private static string Escape(string value)

        {
            string result = value;
            char[] chArray = TextValue.EscapedChars;
            for (int index = 0; index < chArray.Length; ++index)
            {
                char ch = chArray[index];
                result = TextValue.EscapeChar(result, ch);
            }

            return result;
        }

        private static string EscapeChar(string value, char ch)

        {
            return value.Replace(ch.ToString(), string.Format("\uE000{0}", (object) (int) ch));
        }

        public override string ToString()

        {
            return "\uE000" + this.Text;
        }

        public override bool Equals(object obj)

        {
            TextValue other = obj as TextValue;
            if (!TextValue.ValueEquals(other, (object) null))
                return other.Text == this.Text;
            return false;
        }

        public override int GetHashCode()

        {
            return this.Text.GetHashCode();
        }

        public static bool ValueEquals(TextValue left, object right)

        {
            bool flag = default;
            {
                if ((object) left == right)
                {
                    flag = true;
                }
                else if ((object) left == null)
                {
                    flag = false;
                }
                else
                {
                    if (right == null)
                        flag = false;
                    else
                    {
                        TextValue other = right as TextValue;
                        if (TextValue.SameValue(other, (TextValue) null))
                            flag = false;
                        else
                            flag = left.Text == other.Text;
                    }
                }

                return flag;
            }
        }

        public static bool SameValue(TextValue left, TextValue right)

        {
            bool flag = default;
            {
                if ((object) left == (object) right)
                    flag = true;
                else if ((object) left == null || (object) right == null)
                    flag = false;
                else
                    flag = left.Text == right.Text;
                return flag;
            }
        }

        public static bool NotSameValue(TextValue left, TextValue right)

        {
            return !TextValue.SameValue(left, right);
        }

        public void WriteTo(PdfStreamWriter writer)
        {
            if (writer == null)
                throw new System.Exception("[ ] Expression cannot be null");
            if (this.Text == null || this.Text == string.Empty)
                this.Text = writer.Owner.GenerateId();
            writer.WriteString(this.ToString());
        }

        public int CompareTo(object obj)

        {
            if (obj == null)
                throw new System.Exception("[ ] Expression cannot be null");
            TextValue other = obj as TextValue;
            if (!TextValue.SameValue(other, (TextValue) null))
                return this.Text.CompareTo(other.Text);
            throw new System.Exception("Right argument is empty");
        }

        static TextValue()

        {
            TextValue.EscapedChars = new char[4]{ ' ', '\t', '\n', '\r' };
        }
    }
}
