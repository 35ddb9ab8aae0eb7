/*
 * Holds one ConverterCore reference that callers read and replace through Target, with no checks
 * on the assigned value.
 */
namespace LanriVia
{
    internal class TargetHolder
    {
        /// <summary>
        /// Gets and sets the target converter
        /// </summary>
        public ConverterCore Target
        {
            get
            {
                return target;
            }
            set
            {
                target = value;
            }
        }

        #region Fields
        /// <summary>
        /// Backing field for Target; it is null until first set, and setting null again is allowed.
        /// </summary>
        private ConverterCore target;
        #endregion
    }
}
