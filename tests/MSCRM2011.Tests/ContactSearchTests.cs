/*
 * Looks up a visitor who has no CRM id but has an email address, and passes only if the NewError
 * event reports no error during GetContactAsync.
 */
using System.Collections.Generic;
using WOClientPlugin;
using Xunit;

namespace MSCRM2011.Tests
{
    /// <summary>The lookups the chat client asks for when a visitor arrives.</summary>
    public class ContactSearchTests
    {
        [Fact]
        public void GetContactAsync_SearchesByEmailForAVisitorWithoutCrmId()
        {
            MSD2011 CRM = new MSD2011();
            List<string> Errors = new List<string>();
            // Each error text raised during the call goes into this list, so an empty list means
            // the lookup reported nothing.
            CRM.NewError += (Code, Text) => Errors.Add(Text);
            tpVisitorContact V = CRM.BlankVisitor();
            V.CRMID = null;
            V.Email = "jane.roe@mail.example";

            CRM.GetContactAsync(V);

            Assert.Empty(Errors);
        }
    }
}
