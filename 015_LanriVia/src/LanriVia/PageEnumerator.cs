using System.Collections;
using System.Collections.Generic;

namespace LanriVia
{
    /// <summary>
    /// This class enumerates the pages of a page source.
    /// </summary>
    internal class PageEnumerator : EnumeratorBase, ElementEnumerator, IEnumerator
    {
        #region Public members

        #region IEnumerator interface implementation

        /// <summary>
        /// Gets current object
        /// </summary>
        public CanvasOwner ToPage()
        {
            return (CanvasOwner)(object)GetCurrent();
        }

        #endregion

        #endregion  // end of public members

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pageSource"></param>
        public PageEnumerator(PageSource pageSource)
            : base(pageSource)
        {
        }

        #endregion
    }
}
